/*
 * Fills its text mesh once at Start with a localized player ID label and SAUser.USER_DB_ID. When
 * ConnectionControl returns a server, the localized short server name is added, and each part is
 * preceded by tk2d colour tags.
 */
using UnityEngine;

public class DbIdPrinter : MonoBehaviour 
{
    private tk2dTextMesh mesh;
	// Use this for initialization
	void Start () 
    {
        mesh = GetComponent<tk2dTextMesh>();
        string serverInfo = string.Empty;
        ServerConnectionData sd = ConnectionControl.GetServer();
        if (sd != null)
        {
            serverInfo = " ^C67696cFF" + Localization.GetTranslationForWord(Localization.GetWord("SERVER")) + ": ^CffffffFF" + Localization.GetTranslationForWordIndex("SHORT_" + sd.name);
        }
        mesh.text = "^C67696cFF" + Localization.GetTranslationForWord(Localization.GetWord("PLAYER_ID_OPTIONS")) + "^CffffffFF" + SAUser.USER_DB_ID.ToString() + serverInfo;
	}
}
