/*
 * Keeps one persistent instance that schedules local push notifications whenever the app is paused
 * or quit, and cancels them all when it resumes. Each group is enabled by a bit of a mask read
 * from PlayerPrefs: come-back reminders, helmet and weapon upgrade delivery, full energy, daily
 * quest and daily reward. A platform id picks an Android, Apple or stand-alone notifier at
 * startup. Every group has its own notification id (0–3, 4, 6, 7, 8, 9).
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class NotificationsManager : MonoBehaviour
{
	const int MINUTE = 60;
	const int HOUR = 60 * MINUTE;
	const int DAY = 24 * HOUR;
	const int WEEK = 7 * DAY;
	const int MONTH = 30 * DAY;
	
	const string TITLE = "SYSTEM_PUSH_HEADER";

	ILocalNotification m_Notification;
	List<string> m_ComeBackMessages;
	List<int> m_Times;
	/// <summary>
	/// The first instance to wake; it is kept across scene loads.
	/// </summary>
	static NotificationsManager Current = null;
	private int launch_count = 0;//сколько раз запускалась игра

	/// <summary>
	/// Notification-settings bits read from PlayerPrefs in Awake; 0 when the key is absent, which
	/// leaves every group off.
	/// </summary>
	public static int bitmask = 0;

	string m_Title = string.Empty;
	/// <summary>
	/// Translated once and cached; it is looked up again only while the cached translation is
	/// empty.
	/// </summary>
	string Title
	{
		get
		{
			if(string.IsNullOrEmpty(m_Title))
			{								
				m_Title = Localization.GetTranslationForWord(Localization.GetWord(TITLE));
			}
			return m_Title;
		}
	}

	void Awake()
	{
		if(Current == null)
		{
			DontDestroyOnLoad(gameObject);
			Current = this;
			// A missing key reads as -1 and is stored as 0, so the stored value is 0 only during
			// the first launch; the second launch stores 1.
			launch_count = PlayerPrefs.GetInt(PlayerPrefsKeys.LOCAL_NOTIFICATION_1_3_7_ONLYONE, -1);//сколько раз запускалась игра
			PlayerPrefs.SetInt(PlayerPrefsKeys.LOCAL_NOTIFICATION_1_3_7_ONLYONE, launch_count + 1);
			PlayerPrefs.Save();
		}
		else if(Current != this)
		{
			// A duplicate is destroyed at once and returns before any setup, so lists and the
			// notifier exist only on the first instance.
			DestroyImmediate(gameObject);
			return;
		}
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		m_ComeBackMessages = new List<string>();

		m_ComeBackMessages.Add("PUSH_LOWACTIVITY_01");
		m_ComeBackMessages.Add("PUSH_LOWACTIVITY_02");
		m_ComeBackMessages.Add("PUSH_LOWACTIVITY_03");

		m_Times = new List<int>();
		
		
		// The first three delays pair with the three come-back messages by position; the last one
		// is used for the extra repeat.
		m_Times.Add(DAY);
		m_Times.Add(3 * DAY);
		m_Times.Add(WEEK);

		
		m_Times.Add(MONTH); // repeat LOWACTIVITY_03

		switch(NativePlugin.GetPlatformID())
		{
			case 1:
				m_Notification = new AndroidLocalNotification();
				break;
			case 0:
				m_Notification = new AppleLocalNotifcations();
				break;
			default:
				m_Notification = new StandAloneLocalNotification();
				break;
		}
		
		// Clears anything scheduled during an earlier session.
		m_Notification.CancelAll();

		bitmask = PlayerPrefs.GetInt(PlayerPrefsKeys.LOCAL_NOTIFICATION_MASK);
	}

	/// <summary>
	/// Everything is cancelled first, so each pause rebuilds the full set from the current state.
	/// </summary>
	void ScheduleNotifications()
	{
		m_Notification.CancelAll();

		if(bitmask.HasFlag(1 << NotificationSettingsScroll.SETTINGS_NOTIFY_LOCAL_1_3_7))
		{
			ScheduleComeBackNotifications();
		}
		
		if(bitmask.HasFlag(1 << NotificationSettingsScroll.SETTINGS_NOTIFY_LOCAL_DELIVERY))
		{
			ScheduleHelmetDeliveryNotifications();
			ScheduleWeaponDeliveryNotifications();
		}

		if(bitmask.HasFlag(1 << NotificationSettingsScroll.SETTINGS_NOTIFY_LOCAL_ENERGY))
		{
			ScheduleStaminaNotification();
		}
		
		if(bitmask.HasFlag(1 << NotificationSettingsScroll.SETTINGS_NOTIFY_LOCAL_DAILYQUEST))
		{
			ScheduleDailyQuestNotifications();
		}
		
		if(bitmask.HasFlag(1 << NotificationSettingsScroll.SETTINGS_NOTIFY_LOCAL_DAY))
		{
			ScheduleDailyRewardsNotification();
		}
	}
	
	void ScheduleComeBackNotifications()
	{
		// Runs only while the stored launch count is 0, that is, during the first launch.
		if(PlayerPrefs.GetInt(PlayerPrefsKeys.LOCAL_NOTIFICATION_1_3_7_ONLYONE) == 0)
		{
			string message = string.Empty;
			// Starts at a random message and rotates. With pos 2, ids 0, 1 and 2 get messages 03,
			// 01 and 02 at 1, 3 and 7 days.
			int pos = UnityEngine.Random.Range(0, m_ComeBackMessages.Count);
			for(int i=0; i<m_ComeBackMessages.Count; i++)
			{
				message = Localization.GetTranslationForWord(Localization.GetWord(m_ComeBackMessages[pos]));
				m_Notification.ScheduleNotification(i, Title, message, m_Times[i]);
				++pos;
				pos %= m_ComeBackMessages.Count;
			} 
			
			// After three steps mod 3, pos is back at its start, so id 3 repeats the first
			// message, using the 30-day delay.
			message = Localization.GetTranslationForWord(Localization.GetWord(m_ComeBackMessages[pos]));
			m_Notification.ScheduleNotification(3, Title, message, m_Times[m_Times.Count-1]);
		}
	}
	
	void ScheduleDailyQuestNotifications()
	{
		if(ServerData.IsAnyStartedQuests())
		{
			string message = Localization.GetTranslationForWordIndex("PUSH_DAILYQUEST");
			
			// Passes 16 hours as seconds (57600) to Util.DeltaTimeOfDay and uses its result as the
			// delay.
			int time = Util.DeltaTimeOfDay((int)TimeSpan.FromHours(16).TotalSeconds);
			m_Notification.ScheduleNotification(4, Title, message, time);
		}
	}
	
	void ScheduleDailyRewardsNotification()
	{
		// Scheduled only when SAUser.ret_battles is 0.
		if(SAUser.ret_battles == 0)
		{
			string message = Localization.GetTranslationForWordIndex("PUSH_DAILYREWARD");
			
			int time = Util.DeltaTimeOfDay((int)TimeSpan.FromHours(ServerData.RESTART_TIME_UTC + 3).TotalSeconds);
			m_Notification.ScheduleNotification(6, Title, message, time);
		}
	}
	
	/// <summary>
	/// Walks weapons, parts and stages, skipping null entries and delivered stages. Each pending
	/// stage schedules id 7 with its remaining seconds.
	/// </summary>
	void ScheduleWeaponDeliveryNotifications()
	{
		if(Weapons.weapons == null)
		{
			return;
		}

		foreach (var wpn in Weapons.weapons)
		{
			if(wpn == null || wpn.parts == null)
			{
				continue;
			}
			foreach (var part in wpn.parts)
			{
				if(part == null || part.stages == null)
				{
					continue;
				}
				
				foreach (var stage in part.stages)
				{
					if(stage == null || stage.purchasingOptions == null || stage.purchasingOptions.delivered)
					{
						continue;
					}
					
					// Remaining time is purchase time plus delivery time minus now; stages already
					// past due give no notification.
					var purchaseTime = stage.purchasingOptions.purchaseTimeUTC + stage.purchasingOptions.deliveryTime;
					var delta = purchaseTime - Util.GetUTCUnixTimeSecsLikeInt();
					if(delta > 0)
					{
						var message = Localization.GetTranslationForWord(Localization.GetWord("PUSH_UPGRADE_DELIVERED"));
						m_Notification.ScheduleNotification(7, Title, message, delta);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Same walk as the weapon version, using id 8 for helmet stages.
	/// </summary>
	void ScheduleHelmetDeliveryNotifications()
	{
		if(Helmets.helmets == null)
		{
			return;
		}

		foreach (var shelm in Helmets.helmets)
		{
			if(shelm == null || shelm.parts == null)
			{
				continue;
			}
			foreach (var part in shelm.parts)
			{
				if(part == null || part.stages == null)
				{
					continue;
				}
				
				foreach (var stage in part.stages)
				{
					if(stage == null || stage.purchasingOptions == null || stage.purchasingOptions.delivered)
					{
						continue;
					}
					
					var purchaseTime = stage.purchasingOptions.purchaseTimeUTC + stage.purchasingOptions.deliveryTime;
					var delta = purchaseTime - Util.GetUTCUnixTimeSecsLikeInt();
					if(delta > 0)
					{
						var message = Localization.GetTranslationForWord(Localization.GetWord("PUSH_UPGRADE_DELIVERED"));
						m_Notification.ScheduleNotification(8, Title, message, delta);
					}
				}
			}
		}
	}
	
	void ScheduleStaminaNotification()
	{
		if(Stamina.Value < 10f)
		{
			// Time left on the current unit plus one full refuel per missing unit. With refuel
			// 600, 200 s elapsed, max 10 and value 7: 400 + 1800 = 2200 s.
			var time = (int)(ServerData.ENERGY_REFUEL_TIME - (Util.GetUTCUnixTimeSecsLikeInt() - Stamina.lastusingtime) + ServerData.ENERGY_REFUEL_TIME * (Stamina.maxValue - Stamina.Value));
			if(time > 0)
			{
				var message = Localization.GetTranslationForWord(Localization.GetWord("PUSH_ENERGY_FULL"));
				m_Notification.ScheduleNotification(9, Title, message, time);
			}
		}
	}

	/// <summary>
	/// Notifications exist only while the app is in the background; resuming removes them all.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if(pause)
		{
			ScheduleNotifications();
		}
		else
		{
			m_Notification.CancelAll();
		}
	}
	
	void OnApplicationQuit()
	{
		ScheduleNotifications();
	}
}
