/*
 * Holds one server's id, name, country list, and web, file, socket and game addresses.
 */
using UnityEngine;
using System.Xml.Serialization;

public class ServerConnectionData
{
	public int id;
	public string name;
	public string web_addr;
	public string file_addr;
	public string socket_addr;
	public string game_addr;
	public string countries;
}
