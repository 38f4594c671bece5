/*
 * Static pass-through that exposes SocketServer.Instance both as a property and as a method.
 */
using UnityEngine;

public class SocketServerLink : MonoBehaviour {
	
	public static SocketServer Instance{
		get{
			return SocketServer.Instance;
		}
	}
	
	public static SocketServer GetServer(){
		return SocketServer.Instance;
	}
}
