/*
 * Result codes for chat calls. Success is 0 and each later member counts up by one, so RecordError
 * is 8 and ChatUserNotFound is 9.
 */
namespace Velvetra.Device.Engine.Chat.Model
{
    public enum ChatReturnCode
    {
        Success = 0,
        AuthTokenExpired,
        InvalidParameter,
        InvalidVelvetraId,
        ProductKeyNotFound,
        InvalidDeviceTypeCode,
        InvalidClientVersion,
        ChatGroupNotFound,
        RecordError,
        ChatUserNotFound
    }
}
