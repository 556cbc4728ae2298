/*
 * Result codes for friend calls, numbered up from Success at 0, so FacebookNeedsReuath is 8.
 */
namespace Velvetra.Device.Engine.Friend
{
    public enum FriendReturnCode
    {
        Success = 0,
        InvalidParameter,
        InvalidProductGuid,
        ProductNotFound,
        InvalidDeviceTypeCode,
        InvalidDeviceString,
        InvalidVelvetraId,
        AuthTokenExpired,
        FacebookNeedsReuath,
    }
}
