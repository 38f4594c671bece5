/*
 * Tracks timed deliveries of bought weapon and helmet parts and tells the player when each one
 * arrives. ScheduleDelivery starts one Timer per pending part, keyed by the item's GetKey, and
 * marks that key as scheduled in PlayerPrefs. When a timer fires, or CheckDelivery finds a part
 * ready, a dialog is shown and the server is asked to confirm delivery. The stored per-key state
 * (scheduled, then showed) lets each arrival dialog appear at most once, whichever path gets there
 * first. Start must run before Check, because it creates the timer map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DeliveryNotificator : MonoBehaviour
{
    /// <summary>
    /// Per-part delivery state kept in PlayerPrefs under the part key. A missing key reads as 0,
    /// which ShowDeliveryMessage treats as neither state.
    /// </summary>
    public const int DELIVERY_SCHEDULED = 2;
    public const int DELIVERY_SHOWED = 1;

    /// <summary>
    /// Live timers by part key. There is at most one per key, because scheduling again kills the
    /// old timer before storing the new one.
    /// </summary>
    private Dictionary<string, Timer> m_Timers;
    private static DeliveryNotificator m_Instance;

    private Action<SniperArena.Items> m_ItemDelivered;
    public event Action<SniperArena.Items> OnItemDelivered
    {
        // The handler is removed before it is added, so subscribing the same delegate twice still
        // invokes it only once per delivery.
        add
        {
            m_ItemDelivered -= value;
            m_ItemDelivered += value;
        }
        remove
        {
            m_ItemDelivered -= value;
        }
    }

    public Action OnAchievementGetReward;

    /// <summary>
    /// Caches the first DeliveryNotificator found in the scene, or creates a GameObject carrying
    /// one if none exists.
    /// </summary>
    public static DeliveryNotificator Instance
    {
        get
        {
            if(m_Instance == null)
            {
                m_Instance = FindObjectOfType<DeliveryNotificator>();
                if(m_Instance == null)
                {
                    GameObject go = new GameObject("DeliveryNotificator");
                    m_Instance = go.AddComponent<DeliveryNotificator>();
                }
            }
            return m_Instance;
        }
    }

    private void OnAchievementReward(int id)
    {
        if (OnAchievementGetReward != null)
        {
            OnAchievementGetReward();
        }
    }

    private void Start()
    {
        this.m_Timers = new Dictionary<string, Timer>();

        // Purchase events start timers for the new part. Delivery events run a silent check, which
        // clears the part's timer and marks its key as shown without opening a dialog.
        SocketServer.Instance.OnPostWeaponPartDelivered += this.OnPartDelivered;
        SocketServer.Instance.OnPostWeaponPartBuyed += this.OnPostPartBuyed;
        SocketServer.Instance.OnPostHelmetPartDelivered += this.OnPartDelivered;
        SocketServer.Instance.OnPostHelmetPartBuyed += this.OnPostPartBuyed;
        SocketServer.Instance.OnAchievementReward += this.OnAchievementReward;
    }

    /// <summary>
    /// Raises OnItemDelivered for the currently selected item, so listeners redraw their labels
    /// without a real delivery.
    /// </summary>
    public void RefreshDeliveryLabels()
    {
        if (m_ItemDelivered != null)
        {
            m_ItemDelivered(SniperArena.currentItem);
        }
    }

    /// <summary>
    /// Checks first, so parts that are already due get their dialog and lose their timers, then
    /// starts timers for whatever is still pending.
    /// </summary>
    public void Check()
    {
        this.CheckDelivery(true);
        this.ScheduleDelivery();
    }

    void OnPostPartBuyed(int weapontypeint, int weaponpartint, int stage)
    {
        this.ScheduleDelivery();
    }

    void OnPartDelivered(int weapontypeint, int weaponpartint, int stage)
    {
        this.CheckDelivery(false);
    }

    /// <summary>
    /// Asks the server only for a stage that is owned, whose delivery time has run out and that is
    /// not yet delivered. For example, DeliveryTimeLeft 0 with delivered false sends the request,
    /// while DeliveryTimeLeft 30 does not.
    /// </summary>
    void OnWeaponPartDelivered(int type, WeaponPart part, BattleItemPartStage stage)
    {
        if (stage.purchasingOptions.owned && stage.purchasingOptions.DeliveryTimeLeft <= 0 && !stage.purchasingOptions.delivered)
        {
            SocketServer.Instance.CheckWeaponPartDelivery(type, part.part, stage.stage);
        }
    }

    void OnHelmetPartDelivered(int type, HelmetPart part, BattleItemPartStage stage)
    {
        if (stage.purchasingOptions.owned && stage.purchasingOptions.DeliveryTimeLeft <= 0 && !stage.purchasingOptions.delivered)
        {
            SocketServer.Instance.CheckHelmetPartDelivery(type, part.part, stage.stage);
        }
    }

    private void ScheduleDelivery()
    {
        foreach (Weapon weapon in Weapons.weapons)
        {
            // The local copy gives each lambda its own captured weapon, whatever the scope of the
            // foreach variable.
            Weapon w = weapon;
            weapon.ScheduleDelivery((part, stage) =>
            {
                Timer t = Timer.Create(stage.purchasingOptions.DeliveryTimeLeft, () =>
                {
                    ShowDeliveryMessage(w.GetKey(part.part, stage.stage), w.DeliveryMessage(part.part, stage.stage), true, SniperArena.Items.weapon);
                    OnWeaponPartDelivered(w.type, part, stage);
                });
                string key = w.GetKey(part.part, stage.stage);
                // Marking the key as scheduled is what later lets ShowDeliveryMessage open its
                // dialog.
                PlayerPrefs.SetInt(key, DELIVERY_SCHEDULED);
                if (!this.m_Timers.ContainsKey(key))
                {
                    this.m_Timers.Add(key, t);
                }
                else
                {
                    // Killing the replaced timer keeps a rescheduled part from firing twice.
                    this.m_Timers[key].Kill();
                    this.m_Timers[key] = t;
                }
                t.Start();
            });
        }
        foreach (Helmet helmet in Helmets.helmets)
        {
            Helmet h = helmet;
            helmet.ScheduleDelivery((part, stage) =>
            {
                Timer t = Timer.Create(stage.purchasingOptions.DeliveryTimeLeft, () =>
                {
                    ShowDeliveryMessage(h.GetKey(part.part, stage.stage), h.DeliveryMessage(part.part, stage.stage), true, SniperArena.Items.helmet);
                    OnHelmetPartDelivered(h.type, part, stage);
                });
                string key = h.GetKey(part.part, stage.stage);
                PlayerPrefs.SetInt(key, DELIVERY_SCHEDULED);
                if (!this.m_Timers.ContainsKey(key))
                {
                    this.m_Timers.Add(key, t);
                }
                else
                {
                    this.m_Timers[key].Kill();
                    this.m_Timers[key] = t;
                }
                t.Start();
            });
        }
    }

    /// <summary>
    /// For each part an item reports, its pending timer is killed and removed before the server
    /// request and the message, so it cannot fire later.
    /// </summary>
    private void CheckDelivery(bool showMessage)
    {
        foreach (Weapon weapon in Weapons.weapons)
        {
            Weapon w = weapon;
            weapon.CheckDelivery((part, stage) =>
            {
                string key = w.GetKey(part.part, stage.stage);
                if (this.m_Timers.ContainsKey(key))
                {
                    this.m_Timers[key].Kill();
                    this.m_Timers.Remove(key);
                }
                OnWeaponPartDelivered(w.type, part, stage);
                ShowDeliveryMessage(key, w.DeliveryMessage(part.part, stage.stage), showMessage, SniperArena.Items.weapon);
            });
        }
        foreach (Helmet helmet in Helmets.helmets)
        {
            Helmet h = helmet;
            helmet.CheckDelivery((part, stage) =>
            {
                string key = h.GetKey(part.part, stage.stage);
                if (this.m_Timers.ContainsKey(key))
                {
                    this.m_Timers[key].Kill();
                    this.m_Timers.Remove(key);
                }
                OnHelmetPartDelivered(h.type, part, stage);
                ShowDeliveryMessage(key, h.DeliveryMessage(part.part, stage.stage), showMessage, SniperArena.Items.helmet);
            });
        }
    }

    /// <summary>
    /// Acts only while the key is in the scheduled state, and flips it to showed. For example, a
    /// timer fires on state 2, the dialog opens and the state becomes 1, so a later
    /// CheckDelivery(true) shows nothing. With showMessage false the state still becomes 1, but no
    /// dialog opens and no event is raised.
    /// </summary>
    private void ShowDeliveryMessage(string key, string message, bool showMessage, SniperArena.Items item)
    {
        if (PlayerPrefs.GetInt(key, 0) == DELIVERY_SCHEDULED)
        {
            PlayerPrefs.SetInt(key, DELIVERY_SHOWED);
            if (showMessage)
            {
                var msg = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
                msg.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("UPGRADE_DELIVERED_HEADER")));
                msg.SetMessage(message);
                msg.Show();

                if (m_ItemDelivered != null)
                {
                    m_ItemDelivered(item);
                }
            }
        }
    }
    
	public static bool IsInstantiated()
	{
		return m_Instance != null;
	}

    /// <summary>
    /// m_Timers is still null if Start never ran, hence the check before the timers' game objects
    /// are destroyed.
    /// </summary>
    private void OnDestroy()
    {
        SocketServer instance = SocketServer.Instance;
        if (instance != null)
        {
            instance.OnPostWeaponPartDelivered -= this.OnPartDelivered;
            instance.OnPostWeaponPartBuyed -= this.OnPostPartBuyed;
            instance.OnPostHelmetPartDelivered -= this.OnPartDelivered;
            instance.OnPostHelmetPartBuyed -= this.OnPostPartBuyed;
            instance.OnAchievementReward -= this.OnAchievementReward;
        }

        if(this.m_Timers != null)
        {
            foreach(var item in this.m_Timers.Values)
            {
                if (item != null && item.gameObject != null)
                {
                    Destroy(item.gameObject);
                }
            }
        }
    }
}
