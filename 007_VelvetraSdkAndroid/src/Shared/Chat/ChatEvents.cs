/*
 * Declares the chat callback signatures. Each request kind has its own result type, while an
 * incoming message is passed as the ChatMessage itself.
 */
using Velvetra.Device.Engine.Chat.Model;

namespace Velvetra.Device.Engine.Shared.Chat
{
    public delegate void SendMessageHandler(object sender, SendMessageResult e);

    public delegate void GetGroupHistoryHandler(object sender, GetGroupHistoryResult e);

    public delegate void GetMessagesHandler(object sender, GetMessagesResult e);

    public delegate void GetChatGroupHandler(object sender, GetChatGroupResult e);

    public delegate void GetUsersHandler(object sender, GetUsersResult e);

    public delegate void ChatMessageHandler(object sender, ChatMessage e);
}
