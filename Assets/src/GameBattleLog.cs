/*
 * Shows battle log entries for kills, bonus pickups and quest progress one at a time on the faces
 * of a rotating cube. The Add methods build a hidden entry and queue it in elements. Update takes
 * elements[0], parents it to the top face and turns the cube 90 degrees, then SortWordMeshes
 * renames the faces to match their new places. The state field drives the cycle idle, switching,
 * waitfornext. WaitForNextWord then either fades out the shown entry when the queue is empty, or
 * fades it while returning to idle so the next entry rolls in.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GalreNor.Unity.Utils;

public class GameBattleLog : MonoBehaviour {

	public States state;
	[Serializable]
	public class ElementsStruct{
		public GameObject front;
		public GameObject top;
		public GameObject back;
		public GameObject bottom;
	}
	public ElementsStruct objectposes;
	public Transform cube;
	[HideInInspector]
	public List<GameObject> elements = new List<GameObject>();
	/// <summary>
	/// Cube turn speed in degrees per second; at 360 a 90 degree turn takes 0.25 seconds.
	/// </summary>
	public float speed = 360;
	public float waitfornext = 1.0f;
	public float hidetime = 0.25f;
	public GameObject killElementPrefab;
	public GameObject bonusElementPrefab;
	public GameObject questElementPrefab;
	public tk2dSprite background;
	private bool nextword = false;
	/// <summary>
	/// Counts completed quarter turns and is never reset, so rotation keeps accumulating; after
	/// three entries rotation.x is -270.
	/// </summary>
	private int switches = 0;
	private Vector3 rotation;
	public bool testelement = false;

	public enum ElementTypes{
		killelement,
		bonuselement,
		joinelement
	}

	public enum States{
		idle,
		switching,
		waitfornext
	}

	/// <summary>
	/// Builds a kill entry from two flag indices into ServerData.flagInfo and two nicknames, which
	/// are shown upper-cased. The entry stays inactive until Update puts it on the cube.
	/// </summary>
	public void AddKill(int shooter_flag, string shooter_nickname, int target_flag, string target_nickname){
		GameObject go = (GameObject)Instantiate(killElementPrefab);
		GameBattleLogKillElement element = go.GetComponent<GameBattleLogKillElement>();
		element.shooterFlagSprt.SetSprite(ServerData.flagInfo[shooter_flag].name);
		element.targetFlagSprt.SetSprite(ServerData.flagInfo[target_flag].name);
		element.shooterText.text = shooter_nickname.ToUpper();
		element.targetText.text = target_nickname.ToUpper();
		element.actionText.text = Localization.GetTranslationForWord(Localization.GetWord("GAME_MESSAGE_KILL"));
		go.SetActive(false);
		elements.Add(go);
	}

	public void AddBonus(int shooter_flag, string shooter_nickname, MapBonus.MapBonusType bonustype, int reward){
		GameObject go = (GameObject)Instantiate(bonusElementPrefab);
		GamebattleLogBonusElement element = go.GetComponent<GamebattleLogBonusElement>();
		element.shooterFlagSprt.SetSprite(ServerData.flagInfo[shooter_flag].name);
		element.shooterText.text = shooter_nickname.ToUpper();
		element.bonustype = bonustype;
		element.valueText.text = reward.ToString();
		// Limits the text mesh capacity to the digits of the reward; a reward of 300 gives 3
		// characters.
		element.valueText.maxChars = element.valueText.text.Length;
		go.SetActive(false);
		elements.Add(go);
	}

	public void AddQuestProgress(int progress, int amount, string name)
	{
		GameObject go = (GameObject)Instantiate(questElementPrefab);
		tk2dTextMesh text = go.GetComponentInChildren<tk2dTextMesh>();
		// Produces text such as "name 3/10" from progress 3 and amount 10.
		text.text = name + " "+progress+"/"+amount;
		go.SetActive(false);
		elements.Add(go);
	}

	void OnEnable ()
	{
		// Coroutines stop when the object is disabled, so a pending wait is restarted here to
		// bring state back to idle.
		if(state == States.waitfornext) StartCoroutine("WaitForNextWord");
	}

	void Start () {
		// All faces start hidden; a face is shown only when an entry is placed on it.
		objectposes.front.gameObject.SetActive(false);
		objectposes.back.gameObject.SetActive(false);
		objectposes.top.gameObject.SetActive(false);
		objectposes.bottom.gameObject.SetActive(false);
	}

	void Update () {
		try
		{
			#region TEST
			if(testelement){
				testelement = false;
				AddBonus(3, "tester01", MapBonus.MapBonusType.Dollars01, 300);
				AddBonus(3, "tester01", MapBonus.MapBonusType.Crystals, 1);
				AddBonus(3, "tester01", MapBonus.MapBonusType.Stamina, 1);
				AddBonus(3, "tester01", MapBonus.MapBonusType.Health, 10);
				AddBonus(3, "tester01", MapBonus.MapBonusType.Battery, 10);
				AddBonus(3, "tester01", MapBonus.MapBonusType.Adrenaline, 1);
				AddBonus(3, "tester01", MapBonus.MapBonusType.Bullet, 1);
				AddBonus(3, "tester01", MapBonus.MapBonusType.Assistant, 1);
			}
			#endregion
			///------------------
			///
			/// NEXT WORD CHECK
			///
			///------------------
			if(elements.Count > 0){
				nextword = true;
			}
			if(nextword){
				nextword = false;
				// A queued entry starts a turn only in the idle state. While switching or waiting,
				// the flag is just cleared and the entry waits for a later frame.
				if(state == States.idle){
					// Stops a wait started by name from OnEnable so that it cannot reset state in
					// the middle of the new turn.
					StopCoroutine("WaitForNextWord");
					state = States.switching;
					objectposes.back.gameObject.SetActive(false);
					objectposes.bottom.gameObject.SetActive(false);
					objectposes.top.gameObject.SetActive(true);
					elements[0].transform.parent = objectposes.top.transform;
					GameBattleLogKillElement killelement = elements[0].GetComponent<GameBattleLogKillElement>();
					GamebattleLogBonusElement bonuselement = elements[0].GetComponent<GamebattleLogBonusElement>();
					if(killelement!=null){
						// Kill and bonus entries are raised by half the estimated height of their
						// shooter text; other entries sit at the face origin.
						elements[0].transform.localPosition = new Vector3(0, killelement.shooterText.GetEstimatedMeshBoundsForString(killelement.shooterText.text).size.y / 2, 0);
					}else if(bonuselement!=null){
						elements[0].transform.localPosition = new Vector3(0, bonuselement.shooterText.GetEstimatedMeshBoundsForString(bonuselement.shooterText.text).size.y / 2, 0);
					}else{
						elements[0].transform.localPosition = Vector3.zero;
					}
					elements[0].transform.localRotation = Quaternion.Euler(0, 0, 0);
					elements[0].transform.localScale = Vector3.one;
					if(killelement!=null){
						killelement.SetupPosition();
					}
					if(bonuselement != null){
						bonuselement.Setup();
					}
					// Fades the background in, unless it is already at 0.75 alpha.
					StartCoroutine(ShowBackground());
				}
			}
			if(state == States.switching){
				elements[0].SetActive(true);
				rotation.x -= speed * Time.deltaTime;
				// The turn ends when the accumulated angle passes the next multiple of 90. For
				// example, with switches at 2 and an angle of -271, it snaps to -270, which
				// removes the overshoot and keeps the faces aligned.
				if(Mathf.Abs(rotation.x) >= (switches+1) * 90){
					switches++;
					rotation.x = 90 * switches * -1;
					SortWordMeshes();
					objectposes.bottom.gameObject.SetActive(false);
					// After the face swap, the front face holds the entry that was elements[0], so
					// removing that object here takes it off the queue.
					elements.Remove(objectposes.front.transform.GetChild(0).gameObject);
					state = States.waitfornext;
					StartCoroutine(WaitForNextWord());
				}
			}
			// Applied every frame, including when idle, so the cube holds its snapped angle.
			cube.localRotation = Quaternion.Euler(rotation);
		}catch(Exception){
		}
	}

	/// <summary>
	/// The fraction (hidetime - t) / hidetime runs from 1 to 0, so alpha rises from 0 to 0.75 over
	/// hidetime seconds and is then set to exactly 0.75.
	/// </summary>
	IEnumerator ShowBackground(){
		if(background.color.a != 0.75f){
			float t = 0;
			while (t < hidetime)
			{
				float alpha = Mathf.Lerp(0.75f, 0, (hidetime - t) / hidetime);
				background.color = new Color(background.color.r, background.color.g, background.color.b, alpha);
				yield return new WaitForEndOfFrame();
				t += Time.deltaTime;
			}
			background.color = new Color(background.color.r, background.color.g, background.color.b, 0.75f);
		}
		yield break;
	}

	/// <summary>
	/// Fades the background alpha over 1.25 times hidetime and then sets it to exactly 0; it is
	/// skipped when already transparent.
	/// </summary>
	IEnumerator HideBackground(){
		if(background.color.a != 0){
			float t = 0;
			while (t < hidetime * 1.25f)
			{
				float alpha = Mathf.Lerp(0f, 0.75f, (hidetime * 1.25f - t) / hidetime * 1.25f);
				background.color = new Color(background.color.r, background.color.g, background.color.b, alpha);
				yield return new WaitForEndOfFrame();
				t += Time.deltaTime;
			}
			background.color = new Color(background.color.r, background.color.g, background.color.b, 0);
		}
		yield break;
	}

	/// <summary>
	/// Holds the current entry for waitfornext seconds. With an empty queue it hides the
	/// background, fades every sprite and text under the front face from alpha 1 to 0, deactivates
	/// that face and destroys the entry.
	/// </summary>
	IEnumerator WaitForNextWord(){
		yield return new WaitForSeconds(waitfornext);
		if(elements.Count <=0){
			StartCoroutine(HideBackground());
			//fadeout
			float t = 0;
			while (t < hidetime)
			{
				float alpha = Mathf.Lerp(0f, 1f, (hidetime - t) / hidetime);
				GameObjectUtil.IterateChildren(objectposes.front, delegate(GameObject go) {
					tk2dBaseSprite spr = go.GetComponent<tk2dBaseSprite>();
					if(spr != null)
						spr.color = new Color(spr.color.r, spr.color.g, spr.color.b, alpha);
					tk2dTextMesh txt = go.GetComponent<tk2dTextMesh>();
					if(txt != null)
						txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, alpha);
				}, true);
				yield return new WaitForEndOfFrame();
				t += Time.deltaTime;
			}
			objectposes.front.gameObject.SetActive(false);
			if(objectposes.front.transform.childCount > 0)
				Destroy(objectposes.front.transform.GetChild(0).gameObject);
		}else{
			// With more entries queued, the old entry fades and is destroyed in parallel, while
			// state returns to idle at once so the next turn starts.
			StartCoroutine(HideOldWord());
		}
		state = States.idle;
		yield break;
	}

	/// <summary>
	/// Same fade as the empty-queue branch, but the front face stays active because the next turn
	/// puts the new entry on another face.
	/// </summary>
	IEnumerator HideOldWord(){
			float t = 0;
			while (t < hidetime)
			{
				float alpha = Mathf.Lerp(0f, 1f, (hidetime - t) / hidetime);
				GameObjectUtil.IterateChildren(objectposes.front, delegate(GameObject go) {
				tk2dBaseSprite spr = go.GetComponent<tk2dBaseSprite>();
				if(spr != null)
					spr.color = new Color(spr.color.r, spr.color.g, spr.color.b, alpha);
				tk2dTextMesh txt = go.GetComponent<tk2dTextMesh>();
				if(txt != null)
					txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, alpha);
				}, true);
				yield return new WaitForEndOfFrame();
				t += Time.deltaTime;
			}
		if(objectposes.front.transform.childCount > 0)
			Destroy(objectposes.front.transform.GetChild(0).gameObject);
		yield break;
	}

	/// <summary>
	/// A -90 degree turn about x brings the top face to the front, so each reference shifts one
	/// step: top becomes front, back becomes top, bottom becomes back, and the old front becomes
	/// bottom.
	/// </summary>
	private void SortWordMeshes ()
	{
		GameObject temp = null;
		temp = objectposes.front;
		objectposes.front = objectposes.top;
		objectposes.top = objectposes.back;
		objectposes.back = objectposes.bottom;
		objectposes.bottom = temp;
	}
}
