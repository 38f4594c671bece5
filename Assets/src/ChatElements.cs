/*
 * Runs one section of the server-backed chat screen. OnEnable refreshes the ban and send controls,
 * clears the list and starts GetItems. GetItems runs EnterChat, which joins the room for
 * currentSection and waits for the server's enter reply to build one row per ChatRoom message in
 * OnGetItems. New messages from SocketServerLink shift the existing rows down and add the newest
 * at the top. Sending is free while the daily quota lasts and then paid in dollars. A global-chat
 * ban can be lifted for crystals.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class ChatElements : MonoBehaviour
{
	public GameObject loadinggo;

	public GameObject contentgo;

	public GameObject chatprefab;

	public tk2dUIScrollableArea scroll;

	/// <summary>
	/// Guards GetItems so only one room entry is pending at a time.
	/// </summary>
	private bool inprocess;

	private long updateTime;

	/// <summary>
	/// Room id this view entered; -1 until EnterChat runs, and OnDisable uses it to leave only its
	/// own room.
	/// </summary>
	private int chat_room = -1;

	public BoxCollider boxColliderFix;

	public tk2dSlicedSprite LineTop;

	public tk2dSlicedSprite LineBottom;

	private const float ROW_SIZE = 110f;

	public TextInput textMessage;

	public tk2dUIItem sendButton;

	public tk2dUIItem sendCashButton;

	public tk2dTextMesh free_message;

	public tk2dTextMesh InChatCountTextMesh;

	public tk2dTextMesh cost_message;

	public GameObject noSquadChatText;

	public tk2dUIItem unbanButton;

	public GameObject unbanMask;

	private int unbanCost;

	/// <summary>
	/// Last seen values; Update compares them to refresh the send controls only when they change.
	/// </summary>
	private int old_chat_messages;

	private int old_user_count;

	public ChatMenuElements.Sections currentSection;

	private void Awake()
	{
		UpdateBan();
		sendButton.OnClick += OnSend;
		sendCashButton.OnClick += OnSendCash;
		unbanButton.OnClick += OnBuyUnban;
		cost_message.text = ServerData.CHAT_MESSAGE_COST.ToString();
		textMessage.emptyText = Localization.GetTranslationForWord(Localization.GetWord("TEXTINPUT_EMPTY_NICKNAME"));
	}

	/// <summary>
	/// A ban affects only the global section. Otherwise the unban overlay is cleared and the normal
	/// send controls are recomputed.
	/// </summary>
	private void UpdateBan()
	{
		if (SAUser.chat_ban != 0 && currentSection == ChatMenuElements.Sections.global)
		{
			// Cost grows with the ban length: 3 days cost three times CHAT_BAN_LIFT_COST.
			unbanCost = SAUser.chat_ban * ServerData.CHAT_BAN_LIFT_COST;
			unbanButton.gameObject.SetActive(true);
			sendButton.gameObject.SetActive(false);
			sendCashButton.gameObject.SetActive(false);
			// A value of 127 or more is shown as a permanent ban, with no day count.
			if (SAUser.chat_ban >= 127)
			{
				free_message.text = Localization.GetTranslationForWord(Localization.GetWord("CHAT_BAN")) + Localization.GetTranslationForWord(Localization.GetWord("CHAT_BAN_FOREVER"));
			}
			else
			{
				// Words.GetNumEnding picks one of the three day-word forms for the count.
				free_message.text = Localization.GetTranslationForWord(Localization.GetWord("CHAT_BAN")) + " " + ((int)SAUser.chat_ban).ToString() + " " + Words.GetNumEnding(SAUser.chat_ban, new string[] { Localization.GetTranslationForWord(Localization.GetWord("TIME_DAY")), Localization.GetTranslationForWord(Localization.GetWord("TIME_DAYS2")), Localization.GetTranslationForWord(Localization.GetWord("TIME_DAYS5")) });
			}
		}
		else
		{
			unbanMask.SetActive(false);
			loadinggo.SetActive(false);
			unbanButton.gameObject.SetActive(false);
			UpdateFreeMessages();
		}
	}

	private void OnBuyUnban()
	{
		YesNoDialog yesNoDialog = DialogCamera.Instance.CreateDailog<YesNoDialog>();
		yesNoDialog.resources = true;
		LocalizationTextMesh componentInChildren = yesNoDialog.cancelbutton.GetComponentInChildren<LocalizationTextMesh>();
		// Disabling the localizer keeps it from replacing the custom cancel label set below.
		componentInChildren.enabled = false;
		tk2dTextMesh componentInChildren2 = yesNoDialog.cancelbutton.GetComponentInChildren<tk2dTextMesh>();
		componentInChildren2.text = Localization.GetTranslationForWord(Localization.GetWord("UNBAN_WAIT_BUTTON"));
		yesNoDialog.crystalsValue.text = unbanCost.ToString();
		yesNoDialog.Init(Localization.GetTranslationForWord(Localization.GetWord("UNBAN_MESSAGE_HEADER")), Localization.GetTranslationForWord(Localization.GetWord("UNBAN_MESSAGE")), delegate
		{
			UnbanRequest();
		}, null);
		yesNoDialog.Show();
	}

	private void UnbanRequest()
	{
		// The crystals are taken before the request is sent. The mask and spinner stay up until
		// the server's ban change calls UpdateBan, whose non-ban branch hides them.
		if (Money.Pay(unbanCost, Money.MoneyTypes.Crystals))
		{
			unbanMask.SetActive(true);
			loadinggo.SetActive(true);
			unbanButton.gameObject.SetActive(false);
			SocketServerLink.Instance.ChatLiftBan();
		}
		else
		{
			MenuNotEnoughMoney.Instance.NotEnoughCrystals();
		}
	}

	/// <summary>
	/// Chooses between the free send button, the paid send button, or neither, and the matching
	/// hint text. It hides all input when the player does not belong to the group behind
	/// currentSection.
	/// </summary>
	private void UpdateFreeMessages()
	{
		old_chat_messages = SAUser.chat_messages;
		// Free messages left today: with 10 per day and 7 used, 3 remain.
		int num = ServerData.CHAT_FREE_MESSAGES_PER_DAY - SAUser.chat_messages;
		// Sections other than global always send for free.
		if (SAUser.chat_ban == 0 && num > 0 || currentSection != ChatMenuElements.Sections.global)
		{
			sendButton.gameObject.SetActive(true);
			sendCashButton.gameObject.SetActive(false);
			if (currentSection != ChatMenuElements.Sections.global)
			{
				free_message.text = string.Empty;
			}
			else
			{
				free_message.text = "(" + num + ")" + Localization.GetTranslationForWord(Localization.GetWord("ENERGY_REFUEL_FACEBOOK"));
			}
		}
		else
		{
			sendButton.gameObject.SetActive(false);
			// A banned player in global gets no send button at all.
			if (SAUser.chat_ban == 0)
			{
				sendCashButton.gameObject.SetActive(true);
				free_message.text = Localization.GetTranslationForWord(Localization.GetWord("SEND_BTN")) + ":";
			}
		}
		InChatCountTextMesh.text = string.Empty;
		if (currentSection != ChatMenuElements.Sections.global)
		{
			InChatCountTextMesh.text = string.Format(Localization.GetTranslationForWord(Localization.GetWord("IN_CHAT")), ChatRoom.user_count);
			old_user_count = ChatRoom.user_count;
		}
		bool flag = currentSection == ChatMenuElements.Sections.squad && SAUser.squad == null;
		bool flag2 = false;
		if (SAUser.squad != null)
		{
			// Alliance chat is closed only to a squad with no alliance id and no alliance members;
			// with no squad, this check stays false.
			flag2 = currentSection == ChatMenuElements.Sections.alliance && SAUser.squad.alliance_id == 0 && SAUser.squad.alliance_members.Count == 0;
		}
		// Sections numbered 4 and up map to platoon types by subtracting 2, so section 4 checks
		// type 2 and section 5 checks type 3.
		bool flag3 = (int)currentSection >= 4 && SAUser.MemberOfPlatoonType((int)currentSection - 4 + 2) == null;
		if (flag || flag2 || flag3)
		{
			sendButton.gameObject.SetActive(false);
			sendCashButton.gameObject.SetActive(false);
			free_message.text = string.Empty;
			InChatCountTextMesh.text = string.Empty;
			loadinggo.SetActive(false);
			contentgo.SetActive(false);
		}
		textMessage.gameObject.SetActive(!flag && !flag2 && !flag3);
	}

	private void OnEnable()
	{
		// Refreshes the hidden state for a squad section with no squad, which skips the block
		// below.
		if (currentSection == ChatMenuElements.Sections.squad && SAUser.squad == null)
		{
			UpdateBan();
		}
		// Entry happens for global, for any player with a squad, or for section values above 2,
		// and that includes a squad section without a squad when the value is above 2.
		if (currentSection == ChatMenuElements.Sections.global || SAUser.squad != null || (int)currentSection > 2)
		{
			UpdateBan();
			Reset();
			On();
			// Delayed, so the list line sprites have their final layout before the collider is
			// sized between them.
			Invoke("FixCollider", 1f);
			SocketServerLink.Instance.OnChatNewMessage += OnNewMessage;
			SocketServerLink.Instance.OnChatBanChanged += UpdateBan;
		}
	}

	private void FixCollider()
	{
		// Width comes from the top line and height from the vertical gap between the two lines;
		// depth is kept.
		boxColliderFix.size = new Vector3(LineTop.dimensions.x, LineTop.transform.localPosition.y - LineBottom.transform.localPosition.y, boxColliderFix.size.z);
	}

	public void On()
	{
		StartCoroutine(GetItems());
		updateTime = long.MaxValue;
	}

	/// <summary>
	/// Removes every row from the scroll content and shows the loading state until the room reply
	/// arrives.
	/// </summary>
	public void Reset()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (Transform item2 in scroll.contentContainer.transform)
		{
			list.Add(item2.gameObject);
		}
		list.ForEach(delegate(GameObject child)
		{
			Object.Destroy(child);
		});
		loadinggo.SetActive(true);
		contentgo.SetActive(false);
	}

	private void OnDisable()
	{
		StopCoroutine("GetItems");
		inprocess = false;
		SocketServerLink.Instance.OnChatNewMessage -= OnNewMessage;
		SocketServerLink.Instance.OnChatBanChanged -= UpdateBan;
		// Leaves only if the client is still in the room this view entered.
		if (ChatRoom.GetCurrentRoom() >= 0 && ChatRoom.GetCurrentRoom() == chat_room)
		{
			SocketServerLink.Instance.ChatLeave();
		}
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		// On pause, any room is left; on resume, the list is rebuilt from a fresh room entry.
		if (pauseStatus)
		{
			if (ChatRoom.GetCurrentRoom() >= 0)
			{
				SocketServerLink.Instance.ChatLeave();
			}
		}
		else
		{
			StopCoroutine("GetItems");
			inprocess = false;
			Reset();
			On();
		}
	}

	private bool IsEmptyMessage()
	{
		// Newlines count as spaces, so text made only of whitespace or line breaks counts as
		// empty.
		string text = textMessage.Text.Replace("\n", " ").Trim();
		return text.Length == 0;
	}

	private void OnSendCash()
	{
		if (!IsEmptyMessage())
		{
			int cHAT_MESSAGE_COST = ServerData.CHAT_MESSAGE_COST;
			// The dollar cost is charged first, and the message is sent only if payment succeeds.
			if (Money.Pay(cHAT_MESSAGE_COST, Money.MoneyTypes.Dollars))
			{
				OnSend();
			}
			else
			{
				MenuNotEnoughMoney.Instance.NotEnoughDollars();
			}
		}
	}

	private void OnSend()
	{
		if (!IsEmptyMessage())
		{
			string text = textMessage.Text.Replace("\n", " ").Trim();
			// Sent text is trimmed, flattened to one line and upper-cased. The input is cleared
			// even when nothing was sent.
			SocketServerLink.Instance.ChatSendMsg(text.ToUpper());
		}
		textMessage.Text = string.Empty;
	}

	private IEnumerator GetItems()
	{
		if (!inprocess)
		{
			inprocess = true;
			loadinggo.SetActive(true);
			contentgo.SetActive(false);
			EnterChat();
		}
		yield return null;
	}

	/// <summary>
	/// Both the success and the failure reply go to OnGetItems, which removes both handlers, so
	/// each entry handles a single reply.
	/// </summary>
	private void EnterChat()
	{
		SocketServerLink.Instance.OnChatEnterError += OnGetItems;
		SocketServerLink.Instance.OnChatEnterOk += OnGetItems;
		// Room ids: squad 1, alliance 2, platoon2x2 to platoon6x6 3 to 7, and any other section,
		// global included, 0.
		if (currentSection == ChatMenuElements.Sections.alliance)
		{
			chat_room = 2;
			SocketServerLink.Instance.ChatEnter(2);
		}
		else if (currentSection == ChatMenuElements.Sections.squad)
		{
			chat_room = 1;
			SocketServerLink.Instance.ChatEnter(1);
		}
		else if (currentSection == ChatMenuElements.Sections.platoon2x2)
		{
			chat_room = 3;
			SocketServerLink.Instance.ChatEnter(3);
		}
		else if (currentSection == ChatMenuElements.Sections.platoon3x3)
		{
			chat_room = 4;
			SocketServerLink.Instance.ChatEnter(4);
		}
		else if (currentSection == ChatMenuElements.Sections.platoon4x4)
		{
			chat_room = 5;
			SocketServerLink.Instance.ChatEnter(5);
		}
		else if (currentSection == ChatMenuElements.Sections.platoon5x5)
		{
			chat_room = 6;
			SocketServerLink.Instance.ChatEnter(6);
		}
		else if (currentSection == ChatMenuElements.Sections.platoon6x6)
		{
			chat_room = 7;
			SocketServerLink.Instance.ChatEnter(7);
		}
		else
		{
			chat_room = 0;
			SocketServerLink.Instance.ChatEnter(0);
		}
	}

	private void OnNewMessage()
	{
		// Every existing row moves down one ROW_SIZE so the newest can take y = 0.
		foreach (Transform item in scroll.contentContainer.transform)
		{
			item.localPosition = new Vector3(item.localPosition.x, item.localPosition.y - ROW_SIZE, item.localPosition.z);
		}
		AddMessage(ChatRoom.messages.Count - 1);
		UpdateFreeMessages();
	}

	private void AddMessage(int i)
	{
		try
		{
			GameObject gameObject = Object.Instantiate(chatprefab);
			gameObject.transform.parent = scroll.contentContainer.transform;
			// Newest at the top: with 5 messages, index 4 is at y = 0 and index 0 at y = -440.
			gameObject.transform.localPosition = new Vector3(0f, (ChatRoom.messages.Count - i - 1) * ROW_SIZE * -1f, 0f);
			ChatElement component = gameObject.GetComponent<ChatElement>();
			component.rankicon.SetSprite(Title.GetImageNameRank(ChatRoom.messages[i].title_id));
			component.flagicon.SetSprite(ServerData.flagInfo[ChatRoom.messages[i].flag_id].name);
			// A positive goose value replaces the avatar with the "Goose" sprite.
			component.avatar.SetSprite((ChatRoom.messages[i].goose <= 0) ? Shop.avatars[ChatRoom.messages[i].avatar_id].name : "Goose");
			// Squad names are left out in squad chat.
			string fullName = Util.GetFullName(ChatRoom.messages[i].name, (currentSection != ChatMenuElements.Sections.squad) ? ChatRoom.messages[i].squad_name : string.Empty, ChatRoom.messages[i].is_merc, ChatRoom.messages[i].merc_league, ChatRoom.messages[i].t_own, false);
			component.name.text = fullName + ": ";
			component.message.text = ChatRoom.messages[i].text;
			System.DateTime dateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
			// time is seconds since the Unix epoch in UTC, converted to local time and shown as
			// hours and minutes in the current language's culture.
			dateTime = dateTime.AddSeconds(ChatRoom.messages[i].time).ToLocalTime();
			component.time_message.text = string.Format(CultureInfo.CreateSpecificCulture(Localization.currentLanguage.ToString()), "{0:HH:mm}", dateTime).ToUpper();
			component.user_id = ChatRoom.messages[i].user_id;
		}
		catch (System.Exception exception)
		{
			Debug.LogException(exception);
			// Debug.Break pauses the editor so the logged row failure can be inspected.
			Debug.Break();
		}
	}

	private void OnDestroy()
	{
		SocketServerLink.Instance.OnChatEnterError -= OnGetItems;
		SocketServerLink.Instance.OnChatEnterOk -= OnGetItems;
	}

	private void OnGetItems()
	{
		SocketServerLink.Instance.OnChatEnterError -= OnGetItems;
		SocketServerLink.Instance.OnChatEnterOk -= OnGetItems;
		// Unity's null check: true if this component was destroyed while waiting for the server.
		if (this == null)
		{
			Debug.LogError("OnGetItems go null)");
			return;
		}
		int i = 0;
		for (i = 0; i < ChatRoom.messages.Count; i++)
		{
			AddMessage(i);
		}
		loadinggo.SetActive(false);
		contentgo.SetActive(true);
		// With at least one row, the content length is measured less 70, and the view snaps to the
		// end with the container back at the origin.
		if (i > 0)
		{
			scroll.ContentLength = scroll.MeasureContentLength() - 70f;
			scroll.Value = 1f;
			scroll.contentContainer.transform.localPosition = new Vector3(0f, 0f, 0f);
		}
		inprocess = false;
		ChatRoom.ResetCounter();
	}

	private void Update()
	{
		// Global chat watches the used-message count; other sections watch the room's user count.
		if ((old_chat_messages != SAUser.chat_messages && currentSection == ChatMenuElements.Sections.global) || (old_user_count != ChatRoom.user_count && currentSection != ChatMenuElements.Sections.global))
		{
			UpdateFreeMessages();
		}
		ChatRoom.ResetCounter();
	}
}
