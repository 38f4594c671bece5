/*
 * Runs the post-battle results screen. Awake copies the static BattleResults figures into the
 * NumberAnimater slots, and OnEnable records the player's current dollars, crystals, experience
 * and rankpoints. While state is animation, Update scales each target by its 0–1 offset field,
 * shows it on the counters, and writes it onto those recorded totals, which also moves the rank
 * bar and title icons. When an animation event calls OnAnimationEnd, it removes the Animator,
 * switches to idle and works through BattleResults' popup queue, turning entries into dialogs,
 * server calls and a daily-reward list for Menu.OnDailyRewards.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using Sfs2X.Entities.Data;
using UnityEngine;

public class MenuBattleResults : MonoBehaviour
{
	/// <summary>
	/// isWin comes from BattleResults in Awake and picks the header text and whether winColor or
	/// defeatColor is applied in OnEnable.
	/// </summary>
	[Serializable]
	public class WinSettings
	{
		public bool isWin;

		public Color winColor;

		public Color defeatColor;

		public tk2dTextMesh headerTextMesh;

		public tk2dSlicedSprite borderSprite;
	}

	/// <summary>
	/// Holds one counter: value is the final target, animator displays the scaled part of it, and
	/// particle receives a 4-particle burst when the matching flag is set.
	/// </summary>
	[Serializable]
	public class NumberAnimater
	{
		public float value;

		public GUINumberAnimator animator;

		public ParticleSystem particle;
	}

	[Serializable]
	public class MenuTitle
	{
		public tk2dSprite titleIcon;

		public tk2dTextMesh titleText;
	}

	/// <summary>
	/// Update does all of its work only in animation; OnAnimationEnd switches to idle.
	/// </summary>
	public enum States
	{
		animation,
		idle
	}

	public delegate void OnEventDgt();

	/// <summary>
	/// Invoked from OnAnimationEnd, after state is set to idle, only when something has subscribed.
	/// </summary>
	public OnEventDgt AnimationEnd;

	public States state;

	public GameObject cartButton;

	public WinSettings winSettings;

	public NumberAnimater dollars;

	/// <summary>
	/// Fraction of dollars.value shown and credited: with a 200 target and 0.5, the counter shows
	/// 100 and Money.Dollars is lifted to the recorded value plus 100.
	/// </summary>
	[Range(0f, 1f)]
	public float dollarsOffset;

	/// <summary>
	/// One-shot flag: the next animation frame emits 4 particles and clears it.
	/// </summary>
	public bool dollarsParticle;

	public NumberAnimater cry;

	[Range(0f, 1f)]
	public float cryOffset;

	public bool cryParticle;

	public NumberAnimater rankpoints;

	/// <summary>
	/// Its animator is shown only when BattleResults.goose_penalty is above zero, and its value
	/// follows rankpointsOffset because it has no offset of its own.
	/// </summary>
	public NumberAnimater goose_penalty;

	[Range(0f, 1f)]
	public float rankpointsOffset;

	public bool rankpointsParticle;

	public NumberAnimater xp;

	[Range(0f, 1f)]
	public float xpOffset;

	public bool xpParticle;

	public NumberAnimater stamina;

	[Range(0f, 1f)]
	public float staminaOffset;

	public bool staminaParticle;

	public NumberAnimater shoots;

	[Range(0f, 1f)]
	public float shootsOffset;

	public NumberAnimater kills;

	[Range(0f, 1f)]
	public float killsOffset;

	public NumberAnimater accuary;

	[Range(0f, 1f)]
	public float accuaryOffset;

	public NumberAnimater headshoots;

	[Range(0f, 1f)]
	public float headshotsOffset;

	public NumberAnimater deaths;

	[Range(0f, 1f)]
	public float deathsOffset;

	public tk2dUIProgressBar rankpointsBar;

	public tk2dTextMesh rankpointsTextOnBar;

	public MenuTitle leftTitle;

	public MenuTitle rightTitle;

	/// <summary>
	/// Drives the credited Rankpoints.Value and so the bar and titles, while rankpointsOffset
	/// drives only the rankpoints counter.
	/// </summary>
	[Range(0f, 1f)]
	public float rankpointsBottomOffset;

	public bool blitzkrieg;

	public SpritesAlphaControl blitzkriegOnState;

	/// <summary>
	/// Copied to blitzkriegOnState.alpha on every animation frame.
	/// </summary>
	[Range(0f, 1f)]
	public float blitzkriegAlpha;

	public bool coldblood;

	public SpritesAlphaControl coldbloodOnState;

	[Range(0f, 1f)]
	public float coldbloodAlpha;

	public bool best;

	public SpritesAlphaControl bestOnState;

	[Range(0f, 1f)]
	public float bestAlpha;

	public MenuStamina menuStamina;

	/// <summary>
	/// Totals recorded in OnEnable; Update always adds the scaled targets to these and never to the
	/// live totals, so repeated frames do not compound.
	/// </summary>
	private long onEnableRankpointsValue;

	private int onEnableDollarsValue;

	private int onEnableCryValue;

	/// <summary>
	/// Rankpoints used to pick the left title; it starts at the recorded value and jumps to the
	/// live value whenever the bar fill drops.
	/// </summary>
	private long leftIconRankpointsValue;

	private float rankpointsBarValue;

	/// <summary>
	/// Previous frame's bar fill; a smaller fill this frame means a title threshold was crossed.
	/// </summary>
	private float oldrankpointsBarValue;

	private int onEnableExperianceValue;

	public tk2dUIItem facebookButton;

	public tk2dUIItem menuButton;

	/// <summary>
	/// Time of the last outcome-sound cycle; it starts at zero, so the first cycle fires once game
	/// time passes 5 seconds and then every 5 seconds while animating.
	/// </summary>
	private float battle_end_SoundTime;

	/// <summary>
	/// Set by the show and hide handlers and used in OnAnimationEnd to re-enable the back button.
	/// </summary>
	private MenuBackButton backbtn;

	private bool adv_shown;

	private static Dictionary<string, int> bdp;

	private void Awake()
	{
		// Awake runs before OnEnable and Update, so every target value is in place before they
		// read it.
		winSettings.isWin = BattleResults.iswin;
		dollars.value = BattleResults.dollars;
		cry.value = BattleResults.crystals;
		rankpoints.value = BattleResults.rankpoints;
		xp.value = BattleResults.experience;
		stamina.value = BattleResults.stamina;
		shoots.value = BattleResults.shoots;
		kills.value = BattleResults.kills;
		// The int cast drops the fractional part of accuracy.
		accuary.value = (int)BattleResults.accuary;
		headshoots.value = BattleResults.headshoots;
		deaths.value = BattleResults.deaths;
		blitzkrieg = BattleResults.blitzkrieg;
		coldblood = BattleResults.coldblood;
		best = BattleResults.best;
		// The show and hide handlers toggle the back button only while an Animator exists, so
		// after OnAnimationEnd destroys it they do nothing.
		MenuNavigatorEventsWithBehaviour navigatorEvents = base.gameObject.AddComponent<MenuNavigatorEventsWithBehaviour>();
		navigatorEvents.SetElement(GetComponentInParent<MenuElements>());
		navigatorEvents.events.OnMenuShow = delegate
		{
			if (GetComponent<Animator>() != null)
			{
				backbtn = UnityEngine.Object.FindObjectOfType(typeof(MenuBackButton)) as MenuBackButton;
				backbtn.GetComponent<Collider>().enabled = false;
			}
		};
		navigatorEvents.events.OnMenuHide = delegate
		{
			if (GetComponent<Animator>() != null)
			{
				backbtn = UnityEngine.Object.FindObjectOfType(typeof(MenuBackButton)) as MenuBackButton;
				backbtn.GetComponent<Collider>().enabled = true;
			}
		};
	}

	private void Start()
	{
		facebookButton.OnClick += OnFacebookClick;
		menuButton.OnClick += OnExitClick;
		adv_shown = false;
	}

	/// <summary>
	/// The share sound always plays; a screenshot is posted only for an authenticated user.
	/// </summary>
	private void OnFacebookClick()
	{
		Sounds.gameMenu.PlaySound("share");
		if (!SAFacebook.Instance.IsAuth)
		{
			return;
		}
		SAFacebook.Instance.PostBattleScreenshot();
	}

	/// <summary>
	/// Attached to the share buttons of quest dialogs and only plays the sound; those buttons also
	/// get a FacebookQuestCompleteShare component.
	/// </summary>
	private void OnFacebookClick2(tk2dUIItem item)
	{
		Sounds.gameMenu.PlaySound("share");
	}

	/// <summary>
	/// Only the first click sets adv_shown; later clicks just play the sound.
	/// </summary>
	private void OnExitClick()
	{
		Sounds.gameMenu.PlaySound("click_button");
		if (!adv_shown)
		{
			adv_shown = true;
		}
	}

	private void OnVideo()
	{
	}

	/// <summary>
	/// These recorded totals are the base for every value Update writes, so they must be taken
	/// before the animation starts.
	/// </summary>
	private void OnEnable()
	{
		onEnableDollarsValue = Money.Dollars;
		onEnableCryValue = Money.Cry;
		onEnableExperianceValue = Experience.Value;
		onEnableRankpointsValue = Rankpoints.Value;
		leftIconRankpointsValue = onEnableRankpointsValue;
		// The cart button is hidden while results are shown.
		if (cartButton != null && cartButton.activeSelf)
		{
			cartButton.SetActive(false);
		}
		if (!winSettings.isWin)
		{
			winSettings.headerTextMesh.text = Localization.GetTranslationForWord(Localization.GetWord("REWARD_HONOR_TEXT1"));
			winSettings.headerTextMesh.color = winSettings.defeatColor;
		}
		else
		{
			winSettings.headerTextMesh.text = Localization.GetTranslationForWord(Localization.GetWord("REWARD_HONOR_TEXT4"));
			winSettings.headerTextMesh.color = winSettings.winColor;
		}
		// The penalty counter is visible only when there is a penalty to show.
		goose_penalty.animator.gameObject.SetActive(BattleResults.goose_penalty > 0);
	}

	/// <summary>
	/// Stops the named clip once waitTime seconds have passed.
	/// </summary>
	private System.Collections.IEnumerator DestroySound(string clipName, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		Sounds.gameMenu.StopSound(clipName);
	}

	private void Update()
	{
		if (state != States.animation)
		{
			return;
		}
		// The outcome sound starts 1.5 s after effect_start and is stopped at 6 s, so it can play
		// for up to 4.5 s.
		if (battle_end_SoundTime + 5f < Time.time)
		{
			Sounds.gameMenu.PlaySound("effect_start");
			string soundName;
			if (!winSettings.isWin)
			{
				soundName = "battle_end_defeat";
			}
			else
			{
				soundName = "battle_end_victory";
			}
			Sounds.gameMenu.PlaySoundDelayed(soundName, 1.5f);
			StartCoroutine(DestroySound(soundName, 6f));
			battle_end_SoundTime = Time.time;
		}
		// Each earned badge is set to alpha 0 before it is activated; the alpha lines below then
		// set it from the animated field.
		if (blitzkrieg && !blitzkriegOnState.gameObject.activeSelf)
		{
			blitzkriegOnState.ApplyAlpha(0f);
			blitzkriegOnState.gameObject.SetActive(true);
		}
		if (best && !bestOnState.gameObject.activeSelf)
		{
			bestOnState.ApplyAlpha(0f);
			bestOnState.gameObject.SetActive(true);
		}
		if (coldblood && !coldbloodOnState.gameObject.activeSelf)
		{
			coldbloodOnState.ApplyAlpha(0f);
			coldbloodOnState.gameObject.SetActive(true);
		}
		blitzkriegOnState.alpha = blitzkriegAlpha;
		bestOnState.alpha = bestAlpha;
		coldbloodOnState.alpha = coldbloodAlpha;
		// Statistics counters only show their scaled values and never touch stored totals.
		shoots.animator.value = shoots.value * shootsOffset;
		kills.animator.value = kills.value * killsOffset;
		accuary.animator.value = accuary.value * accuaryOffset;
		headshoots.animator.value = headshoots.value * headshotsOffset;
		deaths.animator.value = deaths.value * deathsOffset;
		// Money is only raised, never lowered: with 1000 recorded, a 200 target and 0.25,
		// Money.Dollars becomes 1050 unless it is already higher.
		if (Money.Dollars < onEnableDollarsValue + (int)(dollars.value * dollarsOffset))
		{
			Money.Dollars = onEnableDollarsValue + (int)(dollars.value * dollarsOffset);
		}
		dollars.animator.value = dollars.value * dollarsOffset;
		if (dollarsParticle)
		{
			dollars.particle.Emit(4);
			dollarsParticle = false;
		}
		if (Money.Cry < onEnableCryValue + (int)(cry.value * cryOffset))
		{
			Money.Cry = onEnableCryValue + (int)(cry.value * cryOffset);
		}
		cry.animator.value = cry.value * cryOffset;
		if (cryParticle)
		{
			cry.particle.Emit(4);
			cryParticle = false;
		}
		// Unlike money, rankpoints are overwritten on every frame, so Rankpoints.Value follows
		// rankpointsBottomOffset in both directions.
		Rankpoints.Value = onEnableRankpointsValue + (int)(rankpoints.value * rankpointsBottomOffset);
		int imageIndex = Title.GetImageIndex(Rankpoints.Value);
		// At the last title the next index stays equal to the current one.
		int nextImageIndex = (imageIndex == Title.images.Length - 1) ? (Title.images.Length - 1) : (imageIndex + 1);
		// The expression reduces to next threshold minus current value, so with thresholds 1000
		// and 2500 and 1800 points the bar reads 700; at the last title it shows the total.
		long rankpointsOnBar = (nextImageIndex != imageIndex) ? (Title.images[nextImageIndex].rankpoints - Title.images[imageIndex].rankpoints - (Rankpoints.Value - Title.images[imageIndex].rankpoints)) : Rankpoints.Value;
		rankpointsTextOnBar.text = rankpointsOnBar.ToString("n", Util.GetNumberFormat());
		int barIndex = Title.GetImageIndex(Rankpoints.Value);
		// Clamping keeps barIndex + 1 a valid index at the last title.
		if (barIndex + 1 >= Title.images.Length)
		{
			barIndex = Title.images.Length - 2;
		}
		// Fill is the progress between two thresholds: 1 − (2500 − 1800) / (2500 − 1000) ≈ 0.533.
		rankpointsBarValue = 1f - (float)(Title.images[barIndex + 1].rankpoints - Rankpoints.Value) / (float)(Title.images[barIndex + 1].rankpoints - Title.images[barIndex].rankpoints);
		if (rankpointsBarValue < oldrankpointsBarValue)
		{
			leftIconRankpointsValue = Rankpoints.Value;
		}
		rankpointsBar.Value = rankpointsBarValue;
		// Sprites and text change only when the wanted sprite differs from the current one, not on
		// every frame.
		if (leftTitle.titleIcon.spriteId != leftTitle.titleIcon.GetSpriteIdByName(Title.GetImageName(leftIconRankpointsValue)))
		{
			leftTitle.titleIcon.SetSprite(Title.GetImageName(leftIconRankpointsValue));
			leftTitle.titleText.text = Localization.GetTranslationForWord(Localization.GetWord(Title.GetName(leftIconRankpointsValue))).ToUpper();
		}
		// The right side always shows the title after barIndex, which is the title being worked
		// toward.
		if (rightTitle.titleIcon.spriteId != rightTitle.titleIcon.GetSpriteIdByName(Title.images[barIndex + 1].name))
		{
			rightTitle.titleIcon.SetSprite(Title.images[barIndex + 1].name);
			rightTitle.titleText.text = Localization.GetTranslationForWord(Localization.GetWord(Title.GetName(Title.images[barIndex + 1].rankpoints))).ToUpper();
		}
		oldrankpointsBarValue = rankpointsBarValue;
		rankpoints.animator.value = rankpoints.value * rankpointsOffset;
		if (rankpointsParticle)
		{
			rankpoints.particle.Emit(4);
			rankpointsParticle = false;
		}
		goose_penalty.animator.value = BattleResults.goose_penalty * rankpointsOffset;
		// Experience is overwritten on every frame like rankpoints, with no check for a higher
		// value.
		Experience.Value = onEnableExperianceValue + (int)(xp.value * xpOffset);
		xp.animator.value = xp.value * xpOffset;
		if (xpParticle)
		{
			xp.particle.Emit(4);
			xpParticle = false;
		}
		stamina.animator.value = stamina.value * staminaOffset;
		if (staminaParticle)
		{
			stamina.particle.Emit(4);
			staminaParticle = false;
		}
	}

	public void OnAnimationEnd(AnimationEvent animationState)
	{
		// Destroying the Animator before re-enabling the back button stops the show and hide
		// handlers from toggling it again.
		UnityEngine.Object.Destroy(GetComponent<Animator>());
		state = States.idle;
		if (AnimationEnd != null)
		{
			AnimationEnd();
		}
		MenuRankpoints menuRankpoints = UnityEngine.Object.FindObjectOfType(typeof(MenuRankpoints)) as MenuRankpoints;
		menuRankpoints.CalculateRankproints();
		backbtn.GetComponent<Collider>().enabled = true;
		// Daily-reward popups are collected here and passed on together after the loop.
		List<DailyReward> list = new List<DailyReward>();
		// Each pass reads the current popup through the BattleResults accessors, and NextPopup
		// advances, so the loop ends when GetPopupData returns null.
		while (BattleResults.GetPopupData() != null)
		{
			// Only the first matching kind in this else-if chain is handled.
			if (BattleResults.IsQuest())
			{
				int popupQuestID = BattleResults.GetPopupQuestID();
				DailyQuest dailyQuestByID = ServerData.GetDailyQuestByID(popupQuestID);
				BonusDialog bonusDialog = CreateBonusDialog(Localization.GetTranslationForWord(Localization.GetWord("QUEST_COMPLETE")), dailyQuestByID.name, Localization.GetTranslationForWord(Localization.GetWord("GET_BTN")), Localization.GetTranslationForWord(Localization.GetWord("FACEBOOK_SHARE")));
				bonusDialog.getButton.OnClickUIItem += BonusClick;
				FacebookQuestCompleteShare facebookQuestCompleteShare = bonusDialog.facebookButton.gameObject.AddComponent<FacebookQuestCompleteShare>();
				facebookQuestCompleteShare.description = dailyQuestByID.name;
				bonusDialog.facebookButton.OnClickUIItem += OnFacebookClick2;
				// The reward is added to the local totals at once, while the dialog shows the
				// amount; an unmatched type shows the dialog with no value and credits nothing.
				switch (BattleResults.GetPopupRewardType())
				{
				case "DOLLARS":
					bonusDialog.SetBonusValue(BonusDialog.BonusValueType.Dollars, BattleResults.GetPopupRewardValue());
					Money.Dollars += BattleResults.GetPopupRewardValue();
					break;
				case "CRYSTALS":
					bonusDialog.SetBonusValue(BonusDialog.BonusValueType.Crystals, BattleResults.GetPopupRewardValue());
					Money.Cry += BattleResults.GetPopupRewardValue();
					break;
				case "RANKPOINTS":
					bonusDialog.SetBonusValue(BonusDialog.BonusValueType.Rankpoints, BattleResults.GetPopupRewardValue());
					Rankpoints.Value += BattleResults.GetPopupRewardValue();
					break;
				case "EXPERIENCE":
					bonusDialog.SetBonusValue(BonusDialog.BonusValueType.Experience, BattleResults.GetPopupRewardValue());
					Experience.Value += BattleResults.GetPopupRewardValue();
					break;
				}
				bonusDialog.Show();
			}
			else if (BattleResults.IsLevelUp())
			{
				MenuLevel menuLevel = UnityEngine.Object.FindObjectOfType(typeof(MenuLevel)) as MenuLevel;
				menuLevel.DoBonusDialog(BattleResults.GetReward());
			}
			else if (BattleResults.IsRankUp())
			{
				menuRankpoints.DoBonusDialog(BattleResults.GetReward());
			}
			else if (BattleResults.IsRateApp())
			{
				YesNoDialog yesNoDialog = DialogCamera.Instance.CreateDailog<YesNoDialog>();
				yesNoDialog.Init(Localization.GetTranslationForWord(Localization.GetWord("RATE_APP_HEADER")), Localization.GetTranslationForWord(Localization.GetWord("RATE_APP_TEXT")), delegate
				{
					OnRateApp();
				}, null);
				yesNoDialog.Show();
			}
			else if (BattleResults.IsNewContract())
			{
				MessageGirl02Dialog messageGirl02Dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
				messageGirl02Dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("MERC_NEW_CONTRACT_HEADER")));
				messageGirl02Dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("MERC_NEW_CONTRACT_TEXT")));
				messageGirl02Dialog.Show();
			}
			else if (BattleResults.IsContractCompleted())
			{
				SocketServerLink.Instance.OnMercReward(Money.MoneyTypes.Crystals, BattleResults.GetPopupRewardValue());
			}
			else if (BattleResults.IsContractProlonged())
			{
				MessageGirl02Dialog messageGirl02Dialog2 = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
				messageGirl02Dialog2.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("MERC_CONTRACT_PROLONGED_HEADER")));
				messageGirl02Dialog2.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("MERC_CONTRACT_PROLONGED_TEXT")));
				messageGirl02Dialog2.Show();
			}
			else if (BattleResults.IsContractProlongFailed())
			{
				MessageGirl02Dialog messageGirl02Dialog3 = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
				messageGirl02Dialog3.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("MERC_CONTRACT_PROLONG_FAILED_HEADER")));
				messageGirl02Dialog3.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("MERC_CONTRACT_PROLONG_FAILED_TEXT")));
				messageGirl02Dialog3.Show();
			}
			else if (BattleResults.IsEmployerReward())
			{
				SocketServerLink.Instance.OnMercEmployerReward();
			}
			else if (BattleResults.IsEmployerRefund())
			{
				SocketServerLink.Instance.OnMercEmployerRefund(Money.MoneyTypes.Crystals, BattleResults.GetPopupRewardValue());
			}
			else if (BattleResults.IsStarterPack())
			{
				// starter_pack_time is stored either way, and the dialog opens only if
				// StarterPack.IsActive.
				SAUser.starter_pack_time = BattleResults.GetPopupData().GetInt("starter_pack_time");
				if (StarterPack.IsActive)
				{
					StarterPackDialog starterPackDialog = DialogCamera.Instance.CreateDailog<StarterPackDialog>();
					starterPackDialog.Show();
				}
			}
			// This check is separate from the chain above: each popup that is not a daily reward
			// also goes to OnNewItemOpened, which acts only on four item types.
			if (BattleResults.IsDailyReward())
			{
				int popupEventValue = BattleResults.GetPopupEventValue();
				int popupDayValue = BattleResults.GetPopupDayValue();
				list.Add(new DailyReward(popupEventValue, popupDayValue));
			}
			else
			{
				OnNewItemOpened(BattleResults.GetPopupData());
			}
			BattleResults.NextPopup();
		}
		// Called once after the loop, even when the list is empty.
		Menu.OnDailyRewards(list);
	}

	/// <summary>
	/// Opens the store link and tells the server; the app event is logged only when the Facebook
	/// SDK is initialized.
	/// </summary>
	private void OnRateApp()
	{
		Application.OpenURL(SniperArena.PLAYMARKETLINK);
		SocketServerLink.Instance.RatedApp();
		if (FB.IsInitialized)
		{
			FB.LogAppEvent("fb_mobile_rate", null, null);
		}
	}

	/// <summary>
	/// Hides the bonus dialog that owns the clicked button, then asks the server to check money.
	/// </summary>
	private void BonusClick(tk2dUIItem item)
	{
		BonusDialog componentInParent = item.transform.GetComponentInParent<BonusDialog>();
		componentInParent.Hide();
		SocketServerLink.Instance.CheckMoney();
		Sounds.menu.PlaySound("get_money");
	}

	/// <summary>
	/// Instantiates MenuLevel's bonus dialog prefab, parents it under the dialog camera's
	/// centerPosition at the local origin, and fills in its texts.
	/// </summary>
	private BonusDialog CreateBonusDialog(string header, string subheader, string getbuttonText, string facebookButtonText)
	{
		MenuLevel menuLevel = UnityEngine.Object.FindObjectOfType(typeof(MenuLevel)) as MenuLevel;
		GameObject obj = UnityEngine.Object.Instantiate(menuLevel.bonusDialogPrefab);
		obj.transform.parent = GameObject.FindGameObjectWithTag("DialogCamera").GetComponent<DialogCamera>().centerPosition;
		obj.transform.localPosition = Vector3.zero;
		BonusDialog component = obj.GetComponent<BonusDialog>();
		component.SetHeader(header);
		component.SetSubHeader(subheader);
		component.SetGetButtonText(getbuttonText);
		component.SetFacebookButtonText(facebookButtonText);
		return component;
	}

	/// <summary>
	/// Chooses by the "type" string: new_weapon, new_helmet, new_tuning or new_map, and any other
	/// type returns with no effect. Except for maps, each kind notifies ItemOpenedNotificator, and
	/// every kind shows a dialog that its OK button hides.
	/// </summary>
	public static void OnNewItemOpened(ISFSObject response)
	{
		string itemKind = response.GetUtfString("type");
		if (!(itemKind == "new_weapon"))
		{
			if (!(itemKind == "new_helmet"))
			{
				if (!(itemKind == "new_tuning"))
				{
					if (!(itemKind == "new_map"))
					{
						return;
					}
					string mapName = response.GetUtfString("map_name");
					mapName = ServerData.MapDisplayNameIndex(mapName);
					MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
					dialog.SetHeader(Localization.GetTranslationForWordIndex("TERRITORIES_REWARD_HEADER"));
					// Unlike the other kinds, map messages use GetTranslationForWordIndex, with
					// the map name first turned into its display index.
					dialog.SetMessage(Localization.GetTranslationForWordIndex("NEW_MAP_UNLOCKED") + Localization.GetTranslationForWordIndex(mapName) + ".");
					dialog.Show();
					dialog.okbutton.OnClick += delegate
					{
						dialog.Hide();
					};
				}
				else
				{
					int tuningType = response.GetInt("tuning_type");
					Tunings.TuningGroups tuningGroup = (Tunings.TuningGroups)response.GetInt("tuning_group");
					ItemOpenedNotificator.NewTuningOpen(Tunings.GetTuning(tuningGroup, tuningType));
					// Only four tuning groups set a message key; other groups keep the empty key.
					string messageKey = string.Empty;
					if (tuningGroup == Tunings.TuningGroups.WeaponCamo)
					{
						messageKey = "NEW_CAMO_UNLOCKED";
					}
					else if (tuningGroup == Tunings.TuningGroups.HelmetCamo)
					{
						messageKey = "NEW_CAMO_HELMET_UNLOCKED";
					}
					else if (tuningGroup == Tunings.TuningGroups.HelmetAero)
					{
						messageKey = "NEW_MASK_UNLOCKED";
					}
					else if (tuningGroup == Tunings.TuningGroups.WeaponHandling)
					{
						messageKey = "NEW_SERVICE_UNLOCKED";
					}
					MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
					dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("TERRITORIES_REWARD_HEADER")));
					dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord(messageKey)) + Tunings.GetTuning(tuningGroup, tuningType).DefaultName + ".");
					dialog.Show();
					dialog.okbutton.OnClick += delegate
					{
						dialog.Hide();
					};
				}
			}
			else
			{
				int helmetType = response.GetInt("item_type");
				ItemOpenedNotificator.NewHelmetOpen(Helmets.GetHelmetViaType(helmetType));
				MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
				dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("TERRITORIES_REWARD_HEADER")));
				dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("NEW_HELMET_UNLOCKED")) + Helmets.GetHelmetViaType(helmetType).DefaultName + ".");
				dialog.Show();
				dialog.okbutton.OnClick += delegate
				{
					dialog.Hide();
				};
			}
		}
		else
		{
			int weaponType = response.GetInt("item_type");
			ItemOpenedNotificator.NewWeaponOpen(Weapons.GetWeaponViaType(weaponType));
			MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
			dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("TERRITORIES_REWARD_HEADER")));
			dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("NEW_WEAPON_UNLOCKED")) + Weapons.GetWeaponViaType(weaponType).DefaultName + ".");
			dialog.Show();
			dialog.okbutton.OnClick += delegate
			{
				dialog.Hide();
			};
		}
	}
}
