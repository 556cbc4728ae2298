/*
 * Declares the chat client. A connection is opened with a user key and auth token, requests return
 * nothing and report through paired completed and error events, and incoming messages arrive
 * through OnReceiveMessageCompleted. Every request error, and connection open and close, reuse the
 * network layer's GetStringError and GetStringCompleted signatures, so those handlers receive
 * GetStringArgs.
 */
using Velvetra.Device.Engine.Chat.Model;
using Velvetra.Device.Engine.Network;

namespace Velvetra.Device.Engine.Shared.Chat
{
    public interface IChatManager
    {
        event SendMessageHandler OnSendMessageCompleted;
        event GetStringError OnSendMessageError;

        event GetMessagesHandler OnGetMessagesCompleted;
        event GetStringError OnGetMessagesError;

        event GetChatGroupHandler OnGetChatGroupCompleted;
        event GetStringError OnGetChatGroupError;

        event GetGroupHistoryHandler OnGetChatGroupsHistoryCompleted;
        event GetStringError OnGetChatGroupsHistoryError;

        event GetUsersHandler OnGetUsersByGroupCompleted;
        event GetStringError OnGetUsersByGroupError;

        event ChatMessageHandler OnReceiveMessageCompleted;

        event GetStringCompleted OnConnectionClose;
        event GetStringCompleted OnConnectionOpen;
        event GetStringError OnConnectionError;

        event GetUsersHandler OnGetUsersCompleted;
        event GetStringError OnGetUsersError;

        /// <summary>
        /// A method rather than a property, returning one of None, Connecting, Open, Closing or
        /// Closed.
        /// </summary>
        ChatStatus ChatStatus();
     
        void OpenConnection(string senderVelvetraIdKey, string authToken);

        void CloseConnection();

        /// <summary>
        /// Like the other requests, this takes the sender key and auth token again, even after
        /// OpenConnection has received them.
        /// </summary>
        void SendMessage(string fromEvritroIdKey, string authToken, string toChatGroupKey, string text, string imageUrl);

        void GetMessages(string evritroIdKey, string authToken, string fromEvritroIdKey, string fromChatGroupKey);

        void GetChatGroup(string velvetraIdKey, string authToken, string recipientVelvetraIdKey);

        void GetChatGroupsHistory(string velvetraIdKey, string authToken);

        void GetUsersByGroup(string companyGroupId, string velvetraIdKey, string authToken);

        void GetUsers(string velvetraIdKey, string authToken);

	}
}
