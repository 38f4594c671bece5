using System.Collections;
using System.Collections.Generic;
using UnityEngine;
#if UNITY_EDITOR
#endif

public class MenuSquadRequest : MonoBehaviour
{
	public tk2dSprite SquadEmblem;
	public tk2dTextMesh PlayerCountTextMesh;
	public tk2dTextMesh SquadNameTextMesh;
	public GameObject loadinggo;
	public GameObject contentgo;
	public GameObject NoInviteText;
	public GameObject playerPrefab;
	public GameObject seperatorPrefab;
	public tk2dUIScrollableArea scroll;
	private bool inprocess = false;


	void OnEnable()
	{
		contentgo.SetActive(false);
		NoInviteText.SetActive(false);

		if (SAUser.squad != null)
		{
			int userStatus =  SAUser.squad.FindMember(SAUser.USER_DB_ID).status;
			if (userStatus < (int)SquadMember.STATUS.OFFICER)
			{
				NoInviteText.SetActive(true);
			}
			else
			{
				loadinggo.SetActive(true);
				if (SAUser.squad_id > 0) {
					SocketServerLink.Instance.SquadGetRequests(SAUser.squad_id);
				}
				SocketServerLink.Instance.OnSquadRequestsOk += On;
			}
		}
	}

	public void On()
	{
		Reset();
		StartCoroutine (GetSquadInfo());
	}

	public void Reset()
	{
		List<GameObject> children = new List<GameObject>();
		foreach (Transform child in scroll.contentContainer.transform)
		{
			children.Add(child.gameObject);
		}
		children.ForEach(child => Destroy(child));
	}

	void OnDisable()
	{
		StopCoroutine ("GetSquadInfo");
		inprocess = false;
		SocketServerLink.Instance.OnSquadRequestsOk -= On;
	}
	
	IEnumerator GetSquadInfo()
	{
		if (!inprocess)
		{
			inprocess = true;
			loadinggo.SetActive(true);
			contentgo.SetActive(false);
			
			yield return new WaitForSeconds(0.25f);

			OnGetSquadInfo();
		}
	}

	void OnGetSquadInfo()
	{
		Squad squad = SAUser.squad;

		if (squad == null || SAUser.squad_requests == null)
		{
			return;
		}
		int iter = 0;
		int userStatus = 0;
		userStatus =  squad.FindMember(SAUser.USER_DB_ID).status;
		if(userStatus < (int)SquadMember.STATUS.OFFICER)
		{
			return;
		}
		GameObject separatorGO = Instantiate(seperatorPrefab) as GameObject;
		separatorGO.SetActive(true);
		separatorGO.transform.parent = scroll.contentContainer.transform;
		separatorGO.transform.localPosition = new Vector3(0, -17.74453f,-1.0f);

		if (userStatus >= (int)SquadMember.STATUS.OFFICER)
		{
			foreach (SquadRequest request in SAUser.squad_requests)
			{
				GameObject squadMember = Instantiate(playerPrefab) as GameObject;
				squadMember.transform.parent = scroll.contentContainer.transform;
				squadMember.transform.localPosition = new Vector3(0f, iter * (99.9f) * -1f, 0f);
				SquadRequestElement player = squadMember.GetComponent<SquadRequestElement>();
				iter++;

		        player.LoadingGO = loadinggo;

				player.Init(request, userStatus, iter);
			}
		}

		SquadEmblem.gameObject.SetActive(true);
		SquadEmblem.spriteId = SquadEmblem.GetSpriteIdByName(Shop.emblems[squad.emblem_id].name);
		
		PlayerCountTextMesh.text = Localization.GetTranslationForWord(Localization.GetWord("TOTAL_SQUAD_REQUESTS")) +" "+ SAUser.squad_requests.Count;
		SquadNameTextMesh.text = squad.name;

		loadinggo.SetActive(false);
		contentgo.SetActive(true);

		if (iter > 0)
		{
			scroll.ContentLength = scroll.MeasureContentLength();
			scroll.Value = 1.0f;
			scroll.contentContainer.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		}
		
		inprocess = false;
	}

	// Update is called once per frame
	void Update() 
	{
		
	}
}
