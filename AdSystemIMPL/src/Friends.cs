/*
 * Friend invites and progress sharing: InviteFriends and RequestFriendsProgress return -1, and
 * SetId, UnsetId, SetProgress and Release are empty.
 */
namespace adsystem.impl
{
	public class Friends
	{
		public Friends(Communicator communicator, IFriends iFriends) {}
		public void Release() {}

	    public void SetId(int type, string id) {}
	    public void UnsetId(int type) {}
	    public int InviteFriends(int type, string[] ids, int pointsType) { return -1; }
	    public void SetProgress(byte[] data) {}
	    public int RequestFriendsProgress(string[] friendIds) { return -1; }
	}
}
