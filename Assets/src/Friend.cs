// A friend of the player's list (SocketServer.OnFriendListDgt); no code reads one yet
public class Friend
{
}
