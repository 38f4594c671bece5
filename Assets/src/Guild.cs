/*
 * Holds the guild name as one shared static string, empty until assigned.
 */
using UnityEngine;

public static class Guild {
	public static string GUILD_NAME = string.Empty;
}
