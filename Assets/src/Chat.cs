/*
 * Drives the in-game quick chat. A list of predefined words is shown for picking, and received
 * messages are displayed as a fading log. The single button toggles between the log view and the
 * word picker. Start builds the picker rows and sizes the background to fit them. AddMessage and
 * AddBoosterMessage only queue Message records. Update creates their display objects lazily,
 * positions them, fades them out and drops them when they expire.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Chat : MonoBehaviour
{
	[Serializable]
	public class Controls
	{
		public tk2dUIItem sh_btn;

		public Color downcolor;

		public Color upcolor;

		public tk2dSlicedSprite sh_btnbg;

		public GameObject chatlog;

		public GameObject chatwords;

		public tk2dSlicedSprite bgfill;

		public tk2dSlicedSprite bgborder;
	}

	/// <summary>
	/// One queued chat line; obj and mescomp stay null until Update first shows it, and lifetime
	/// counts up from zero.
	/// </summary>
	private class Message
	{
		public string playername;

		public GameChat.Word word;

		public float lifetime;

		public bool showed;

		public GameObject obj;

		public ChatMessage mescomp;
	}

	public enum SelectStates
	{
		normal = 0,
		select = 1
	}

	/// <summary>
	/// Per booster type, which of three variant words is used next; being static, it is shared by
	/// every Chat instance.
	/// </summary>
	private static int[] counter = new int[3];

	private List<Message> messages = new List<Message>();

	public Controls controls;

	public GameObject wordobj;

	public GameObject messageobj;

	public SelectStates selectstate;

	public float messagelifetime = 7f;

	/// <summary>
	/// Vertical spacing between log rows; Start also shifts the log up by this amount.
	/// </summary>
	private float messageoffset = 55.5f;

	/// <summary>
	/// Setting this true makes the next Update add one test message and clear the flag.
	/// </summary>
	public bool testmessage;

	/// <summary>
	/// Children are gathered first and destroyed afterwards, so the child list is not altered while
	/// it is being read. The picker is then closed if it is open.
	/// </summary>
	public void Reset()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (Transform item3 in controls.chatlog.transform)
		{
			list.Add(item3.gameObject);
		}
		list.ForEach(delegate(GameObject child)
		{
			UnityEngine.Object.Destroy(child);
		});
		messages.Clear();
		if (selectstate == SelectStates.select)
		{
			OnSelectClick();
		}
	}

	private void Start()
	{
		Transform transform = controls.chatlog.transform;
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + messageoffset, transform.localPosition.z);
		controls.sh_btn.OnClick += OnSelectClick;
		controls.sh_btn.OnDown += OnSelectDown;
		controls.sh_btn.OnUp += OnSelectUp;
		List<GameChat.Word> installedWords = GameChat.GetInstalledWords();
		int num = 0;
		float num2 = 0f;
		int num3 = 0;
		// Booster words are left out of the picker; num and num3 both count the rows that are
		// kept.
		foreach (GameChat.Word item in installedWords)
		{
			if (item.key.Contains("GAMECHAT_BOOSTER_"))
			{
				continue;
			}
			num3++;
			GameObject gameObject = UnityEngine.Object.Instantiate(wordobj);
			gameObject.name = "Word";
			gameObject.transform.parent = controls.chatwords.transform;
			// Rows are stacked 110 units apart downwards; the third word sits at y = -220.
			gameObject.transform.localPosition = new Vector3(0f, (float)num * 110f * -1f, -1f);
			ChatWord component = gameObject.GetComponent<ChatWord>();
			component.Setup(item);
			Bounds estimatedMeshBoundsForString = component.mesh.GetEstimatedMeshBoundsForString(item.translation);
			Vector3 size = estimatedMeshBoundsForString.size;
			float x2 = size.x;
			if (x2 > num2)
			{
				num2 = x2;
			}
			num++;
		}
		tk2dSlicedSprite tk2dSlicedSprite2 = controls.bgfill;
		// Background is the widest estimated text width plus 60, by the row count times 110; for
		// example, 3 words with a widest of 200 give 260 by 330.
		Vector2 vector4 = (controls.bgborder.dimensions = new Vector2(num2 + 60f, (float)num3 * 110f));
		tk2dSlicedSprite2.dimensions = vector4;
		// A second pass is needed because the widest width is known only after every row exists.
		foreach (Transform item2 in controls.chatwords.transform)
		{
			if (item2.name == "Word")
			{
				ChatWord component2 = item2.GetComponent<ChatWord>();
				component2.width = num2;
			}
		}
	}

	private void OnSelectDown()
	{
		controls.sh_btnbg.color = controls.upcolor;
	}

	private void OnSelectUp()
	{
		controls.sh_btnbg.color = controls.downcolor;
	}

	/// <summary>
	/// Flips between the message log and the word picker, showing exactly one of them.
	/// </summary>
	public void OnSelectClick()
	{
		switch (selectstate)
		{
		case SelectStates.normal:
			controls.chatlog.SetActive(false);
			controls.chatwords.SetActive(true);
			selectstate = SelectStates.select;
			break;
		case SelectStates.select:
			controls.chatlog.SetActive(true);
			controls.chatwords.SetActive(false);
			selectstate = SelectStates.normal;
			break;
		}
	}

	private void Update()
	{
		// Only the first six messages are shown and aged; later ones wait, with no object and no
		// lifetime advance, until earlier ones expire.
		for (int i = 0; i < 6; i++)
		{
			Message message = null;
			try
			{
				// An index past the end throws, the exception is swallowed, and the slot is
				// skipped.
				message = messages[i];
			}
			catch
			{
			}
			if (message == null)
			{
				continue;
			}
			if (message.obj == null)
			{
				message.obj = UnityEngine.Object.Instantiate(messageobj);
				message.obj.transform.parent = controls.chatlog.transform;
				message.mescomp = message.obj.GetComponent<ChatMessage>();
				message.mescomp.namemesh.text = message.playername + ":";
				message.mescomp.messagemesh.text = message.word.translation;
			}
			message.obj.transform.localPosition = new Vector3(0f, messageoffset * (float)i * -1f, 0f);
			message.lifetime += Time.deltaTime;
			float num = messagelifetime - message.lifetime;
			// Fades over the last second: with 0.4 s left, alpha is 0.4; Mathf.Lerp clamps, so a
			// negative remainder gives 0.
			if (num <= 1f)
			{
				message.mescomp.alpha = Mathf.Lerp(0f, 1f, num);
			}
			if (message.lifetime >= messagelifetime)
			{
				UnityEngine.Object.Destroy(message.obj);
				messages.Remove(message);
				// After removing an expired message the frame ends, so the later slots and the
				// test message wait a frame and shift up by one on the next pass.
				return;
			}
		}
		if (testmessage)
		{
			testmessage = false;
			AddMessage("Tester", 0);
		}
	}

	public void AddMessage(string playername, int word_id)
	{
		GameChat.Word word = GameChat.GetWord(word_id);
		Message message = new Message();
		message.playername = playername.ToUpper();
		message.word = word;
		messages.Add(message);
	}

	public void AddBoosterMessage(string playername, int type)
	{
		// Each type owns three consecutive word ids starting at 1000 + type*3, used in rotation:
		// type 1 gives 1003, 1004, 1005, 1003 and so on. type must be 0 to 2 to index counter.
		GameChat.Word word = GameChat.GetWord(1000 + type * 3 + counter[type]);
		counter[type] = (counter[type] + 1) % 3;
		Message message = new Message();
		message.playername = playername.ToUpper();
		message.word = word;
		messages.Add(message);
	}
}
