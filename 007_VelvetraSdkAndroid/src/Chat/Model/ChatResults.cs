/*
 * Declares empty EventArgs types for chat results; none holds data, so each only marks which event
 * fired.
 */
using System;

namespace Velvetra.Device.Engine.Chat.Model
{
    public class SendMessageResult : EventArgs { }
    public class GetGroupHistoryResult : EventArgs { }
    public class GetMessagesResult : EventArgs { }
    public class GetChatGroupResult : EventArgs { }
    public class GetUsersResult : EventArgs { }
    public class ChatMessage : EventArgs { }
}
