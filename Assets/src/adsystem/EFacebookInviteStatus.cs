/*
 * Invite result codes: STATUS_OK is 0, and the other four take 1 to 4.
 */
namespace adsystem
{
    public enum EFacebookInviteStatus
    {
        STATUS_OK = 0,
        STATUS_ALREADY_INVITED,
        STATUS_SELF,
        STATUS_DUPLICATE,
        STATUS_UNKNOWN_ERROR
    };
}
