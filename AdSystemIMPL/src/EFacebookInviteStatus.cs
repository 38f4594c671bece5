/*
 * Per-key invite results sent to OnFriendsInviteResponseReceived, numbered 0 to 4.
 */
namespace adsystem.impl
{
    public enum EFacebookInviteStatus
    {
        STATUS_OK,
        STATUS_ALREADY_INVITED,
        STATUS_SELF,
        STATUS_DUPLICATE,
        STATUS_UNKNOWN_ERROR
    }
}
