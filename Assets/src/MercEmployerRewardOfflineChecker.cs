/*
 * Shows a dialog with the employer reward earned while offline. The value comes either from data
 * stored by Setup before this object starts, or from a live SocketServer event while the object is
 * enabled. Setup keeps the reward in a static field, and Start shows it if one is pending. The
 * handler then clears the field, so a later instance does not show the same reward again.
 */
using UnityEngine;

public class MercEmployerRewardOfflineChecker : MonoBehaviour
{
    /// <summary>
    /// Null until Setup receives a non-null object. Calling Setup with null keeps any reward that
    /// is already pending.
    /// </summary>
    static MercEmployerRewardOffline mercEmployerRewardOffline = null;

    public static void Setup(Sfs2X.Entities.Data.ISFSObject o)
    {
        if (o != null)
        {
            mercEmployerRewardOffline = new MercEmployerRewardOffline(o);
        }
    }

    void OnMercEmployerRewardOffline(int value)
    {
        MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
        dialog.SetHeader("");
        dialog.SetMessage(string.Format(Localization.GetTranslationForWordIndex("MERC_EMPLOYER_REWARD_OFFLINE_TEXT"), value));
        dialog.Show();

        mercEmployerRewardOffline = null;
    }

    void OnEnable()
    {
        SocketServer.Instance.OnMercEmployerRewardOffline += OnMercEmployerRewardOffline;
    }

    void OnDisable()
    {
        SocketServer.Instance.OnMercEmployerRewardOffline -= OnMercEmployerRewardOffline;
    }

    // Use this for initialization
    void Start()
    {
        if (mercEmployerRewardOffline != null)
        {
            OnMercEmployerRewardOffline(mercEmployerRewardOffline.value);
        }
    }


    public class MercEmployerRewardOffline
    {
        public int value;

        public MercEmployerRewardOffline(Sfs2X.Entities.Data.ISFSObject o)
        {
            this.value = o.GetInt("value");
        }
    }
}
