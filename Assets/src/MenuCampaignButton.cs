/*
 * Shows a campaign button while the server has info messages and the daily-rewards button
 * otherwise. It also shows the time left to the first message's end and to the end of the day.
 * Seen message ids are kept in a static set loaded from PlayerPrefs in Start. ShowMessages
 * therefore needs a Start to have run first.
 */
using UnityEngine;

public class MenuCampaignButton : MonoBehaviour {
    public GameObject dailyRewardsBtn;
	public tk2dTextMesh value;
    public tk2dTextMesh valueTime;
    public tk2dTextMesh dailyRewardsTime1;
    private int counter = 0;
    private bool nickEntered = true;
    private static System.Collections.Generic.Dictionary<int, int> shown;
	// Use this for initialization
	void Start () 
    {
        if (SAUser.IsDefaultName)
        {
            nickEntered = false;
        }
        GetComponent<tk2dUIItem>().OnClick += HandleOnClick;

        string ids = PlayerPrefs.GetString(PlayerPrefsKeys.SHOWN_MESSAGES);
        // Ids are newline-separated and entries that fail to parse are skipped; ShowMessages
        // writes them from the set's keys, so each appears once.
        string[] idsArray = ids.Split(new char[]{'\n'}, System.StringSplitOptions.RemoveEmptyEntries);
        shown = new System.Collections.Generic.Dictionary<int, int>(idsArray.Length);
        foreach(string id in idsArray)
        {
            int iid = 0;
            if(int.TryParse(id, out iid))
            shown.Add(iid, 1);
        }
	}

    void HandleOnClick ()
    {
        ShowMessages(true);
    }

    void Update()
    {
        if (ServerData.info_messages.Count > 0)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
            if (dailyRewardsBtn.activeSelf)
            {
                dailyRewardsBtn.SetActive(false);
            }

            valueTime.text = Localization.GetTranslationForWord(Localization.GetWord("CAMPAIGN_BUTTON_TIME")) + " " + 
                Words.GetEndingTimeHour(Util.GetUTCUnixTimeSecsLikeInt(), ServerData.info_messages[0].end);
            valueTime.Commit();

             dailyRewardsTime1.text = Localization.GetTranslationForWord(Localization.GetWord("CAMPAIGN_BUTTON_TIME")) + " " + 
                Words.GetEndingTimeHour(Util.GetUTCUnixTimeSecsLikeInt(), Util.GetUTCUnixTimeSecsLikeIntDay());
            dailyRewardsTime1.Commit();

            // The counter only advances while messages exist and equals 60 just once, so the
            // automatic display fires at most once, and only if the player has a non-default name.
            counter++;
            if (counter == 60 && nickEntered)
            {
                ShowMessages (false);
            }
        }
        else
        {
            // With no messages this button hides itself and the daily-rewards button returns.
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
            if (!dailyRewardsBtn.activeSelf)
            {
                dailyRewardsBtn.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Walks messages from last to first; without force only unseen ids are shown, with force every
    /// message is shown again.
    /// </summary>
    public static void  ShowMessages(bool force)
    {
        for(int i = ServerData.info_messages.Count - 1; i >= 0; i--)
        {
            int times_seen = 0;
            if (!shown.TryGetValue (ServerData.info_messages[i].id, out times_seen) || force)
            {
                // Messages with empty text are neither shown nor recorded as seen.
                if (!string.IsNullOrEmpty(ServerData.info_messages[i].text))
                {
                    MessageGirl02Dialog dlg = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>("MessageGirl06Dialog");
                    dlg.SetHeader(string.Empty);
                    dlg.SetMessage(ServerData.info_messages[i].text);
                    dlg.Show();
                    if (!shown.TryGetValue (ServerData.info_messages[i].id, out times_seen))
                    {
                        shown.Add(ServerData.info_messages[i].id, 1);
                    }

                }
            }
        }
        string[] ids = new string[shown.Keys.Count];
        int index = 0;
        foreach(int k in shown.Keys)
        {
            ids[index++] = k.ToString();
        }
        // Saves the complete seen set each call, newline-joined to match the parsing in Start.
        PlayerPrefs.SetString(PlayerPrefsKeys.SHOWN_MESSAGES, string.Join("\n", ids));
        PlayerPrefs.Save();
    }
}
