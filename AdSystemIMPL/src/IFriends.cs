/*
 * Friends listener: invite results give an EFacebookInviteStatus per string key, progress results
 * give raw bytes per key, each tagged with an int index.
 */
using System.Collections.Generic;

namespace adsystem.impl
{
	public interface IFriends
	{
		void OnFriendsInviteFailed(int index);
		void OnFriendsInviteResponseReceived(int index, IDictionary<string, EFacebookInviteStatus> data);
		void OnFriendsProgressFailed(int index);
		void OnFriendsProgressReceived(int index, IDictionary<string, byte[]> progress);
	}
}
