/*
 * Implements IChatManager for the Unity engine layer, and every method here throws
 * NotImplementedException when called. The twelve chat events the interface declares are
 * implemented explicitly, so they can be reached only through an IChatManager reference. Their add
 * and remove accessors throw as well, so attaching a handler fails at subscription time. Only the
 * four user-lookup events near the end are ordinary field-like events that accept subscribers. The
 * class holds no fields or other state, so no call depends on the order of earlier calls.
 */
using System;
using Velvetra.Device.Engine.Chat.Model;
using Velvetra.Device.Engine.Network;
using Velvetra.Device.Engine.Shared.Chat;

namespace Velvetra.Device.Engine.Unity.Chat {
	/// <summary>
	/// The only members that can be used without an exception are the add and remove accessors of
	/// the four public events declared near the end.
	/// </summary>
	public class ChatManager : IChatManager {
		#region IChatManager

		/// <summary>
		/// The return type promises a ChatStatus, but the call throws before any value is produced,
		/// so callers get no status from this class.
		/// </summary>
		public ChatStatus ChatStatus() {
			throw new NotImplementedException();
		}

		public void OpenConnection(string senderVelvetraIdKey, string authToken) {
			throw new NotImplementedException();
		}

		public void CloseConnection() {
			throw new NotImplementedException();
		}

		public void SendMessage(string fromEvritroIDKey, string authToken, string toChatGroupKey, string text, string imageUrl) {
			throw new NotImplementedException();
		}

		public void GetMessages(string evritroIdKey, string authToken, string fromEvritroIDKey, string fromChatGroupKey) {
			throw new NotImplementedException();
		}

		public void GetChatGroup(string velvetraIdKey, string authToken, string recipientVelvetraIdKey) {
			throw new NotImplementedException();
		}

		public void GetChatGroupsHistory(string velvetraIdKey, string authToken) {
			throw new NotImplementedException();
		}

		public void GetVelvetraIdsByGroup(string companyGroupId, string velvetraIdKey, string authToken) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Because add throws, a line such as chat.OnSendMessageCompleted += handler on an
		/// IChatManager reference raises NotImplementedException right there, not later when a
		/// message would be sent; the other eleven explicit events behave the same way.
		/// </summary>
		event SendMessageHandler IChatManager.OnSendMessageCompleted {
			add { throw new NotImplementedException(); }
			remove { throw new NotImplementedException(); }
		}
		
		event GetStringError IChatManager.OnSendMessageError {
			add { throw new NotImplementedException(); }
			remove { throw new NotImplementedException(); }
		}

		event GetMessagesHandler IChatManager.OnGetMessagesCompleted {
			add { throw new NotImplementedException(); }
			remove { throw new NotImplementedException(); }
		}

		event GetStringError IChatManager.OnGetMessagesError {
			add { throw new NotImplementedException(); }
			remove { throw new NotImplementedException(); }
		}

		event GetChatGroupHandler IChatManager.OnGetChatGroupCompleted {
			add { throw new NotImplementedException(); }
			remove { throw new NotImplementedException(); }
		}
		
		event GetStringError IChatManager.OnGetChatGroupError {
			add { throw new NotImplementedException(); }
			remove { throw new NotImplementedException(); }
		}

		event GetGroupHistoryHandler IChatManager.OnGetChatGroupsHistoryCompleted {
			add { throw new NotImplementedException(); }
			remove { throw new NotImplementedException(); }
		}

		event GetStringError IChatManager.OnGetChatGroupsHistoryError {
			add { throw new NotImplementedException(); }
			remove { throw new NotImplementedException(); }
		}

		event ChatMessageHandler IChatManager.OnReceiveMessageCompleted {
			add { throw new NotImplementedException(); }
			remove { throw new NotImplementedException(); }
		}

		event GetStringCompleted IChatManager.OnConnectionClose {
			add { throw new NotImplementedException(); }
			remove { throw new NotImplementedException(); }
		}
		
		event GetStringCompleted IChatManager.OnConnectionOpen {
			add { throw new NotImplementedException(); }
			remove { throw new NotImplementedException(); }
		}
		
		event GetStringError IChatManager.OnConnectionError {
			add { throw new NotImplementedException(); }
			remove { throw new NotImplementedException(); }
		}

		/// <summary>
		/// Field-like events with default accessors, so handlers can be attached and removed here,
		/// unlike the explicit IChatManager events above.
		/// </summary>
		public event GetUsersHandler OnGetUsersByGroupCompleted;
		public event GetStringError OnGetUsersByGroupError;
		public event GetUsersHandler OnGetUsersCompleted;
		public event GetStringError OnGetUsersError;

		/// <summary>
		/// Throws on call like the other methods; companyGroupId comes first in the parameter list,
		/// in the same order as GetVelvetraIdsByGroup.
		/// </summary>
		public void GetUsersByGroup(string companyGroupId, string velvetraIdKey, string authToken) {
			throw new NotImplementedException();
		}
		public void GetUsers(string velvetraIdKey, string authToken) {
			throw new NotImplementedException();
		}
		#endregion IChatManager
	}
}
