/*
 * Friends callbacks in three failure and success pairs keyed by an int index. A failure sends only
 * the index, while a success adds invite statuses or byte-array progress by string key, or
 * challenger names.
 */
using System.Collections.Generic;
namespace adsystem
{
    public interface IFriends
    {
        void OnFriendsInviteFailed(int index);
        void OnFriendsInviteResponseReceived(int index, IDictionary<string, EFacebookInviteStatus> data);
        void OnFriendsProgressFailed(int index);
        void OnFriendsProgressReceived(int index, IDictionary<string, byte[]> progress);
        void OnFriendsChallengersFailed(int index);
        void OnFriendsChallengersReceived(int index, string[] challengers);
    }
}
