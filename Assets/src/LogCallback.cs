/*
 * Sends logged exceptions, with user and device IDs, to the web server's exception log. Awake
 * registers the handler and keeps the object alive across scene loads.
 */
using UnityEngine;


public class LogCallback : MonoBehaviour
{
	public static LogCallback Instance;
	
	void Awake()
	{
		Instance = this;
		Application.RegisterLogCallback(Handler);
		DontDestroyOnLoad(this);
	}
	
	static string prev_st;
	void Handler(string message, string stackTrace, LogType type)
	{
		if (type == LogType.Exception)
		{
			// Only consecutive repeats are dropped: traces A, A, B, A send A, B and A.
			if (stackTrace == prev_st)
				return;
			
			if (stackTrace.Contains("Google.JarResolver"))
				return;
			
			prev_st = stackTrace;
			
			var form = new WWWForm();
			var url = SniperArena.WEBSERVERADRESS+"/exceptions/log";
			
			form.AddField("version", "0.8.4.109");
			form.AddField("user_id", SAUser.USER_DB_ID.ToString());
			form.AddField("device_id", SAUser.DEVICE_ID.ToString());
			form.AddField("message", message);
			form.AddField("stack_trace", stackTrace + StackTraceUtility.ExtractStackTrace());
			
			var www = new WWW(url, form);
			
			// Debug.Log logs at LogType.Log, which this handler ignores, so this line does not
			// recurse.
			Debug.Log(message);
		}
	}
	
	/// <summary>
	/// Sends a manual message through the same path as an exception.
	/// </summary>
	public void Trace(string message, string stack = "")
	{
		Handler(message, stack, LogType.Exception);
	}
}
