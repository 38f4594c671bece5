/*
 * Shows the previous-week squad rating, which the server link delivers as a list of Squad objects
 * rather than a raw array. It declares its own row classes, with no avatar icon and with int rank
 * points. Each reply hides the loader and all rows, then fills row i from squad i with its id,
 * emblem and name.
 */
using Sfs2X.Entities.Data;
using System.Collections.Generic;
using UnityEngine;

public class MenuMainRatingsSquad : MonoBehaviour 
{
	[System.Serializable]
	public class MenuMainRatingPosition
	{
		public long userdbid;
		public tk2dSprite rankicon;	
		public tk2dSprite flagicon;		

		public tk2dTextMesh nickname;
		public tk2dTextMesh title;
		
		public int rankpointsforimage;
		
		public GameObject rowgo;
	}
	
	[System.Serializable]
	public class MenuMainRating
	{
		public float angle;
		public Transform spiner;
		
		public GameObject loadinggo;
		public GameObject contentgo;
		
		public List<MenuMainRatingPosition> rating;
	}
	
	public MenuMainRating prevweekrating;

	void Start () 
	{
		SocketServerLink.Instance.OnSquadRatingsPrevWeek+=OnSquadRatingsPrevWeek;
	}

    void OnEnable() 
    {
		for (int i = 0, size = prevweekrating.rating.Count; i < size; i++)
        {
			var p = prevweekrating.rating[i];
			// Only rows with nonzero rankpointsforimage get a retranslated title; the squad reply
			// leaves that field untouched.
			if (p.title != null && p.rankpointsforimage != 0) 
			{
				p.title.text = Localization.GetTranslationForWord (Localization.GetWord (Title.GetName (p.rankpointsforimage))).ToUpper ();
			}
        }
    }
	
	void OnSquadRatingsPrevWeek( List<Squad> ratingarray )
	{
		prevweekrating.loadinggo.SetActive(false);
		prevweekrating.contentgo.SetActive(true);

		for (int i = 0, size = prevweekrating.rating.Count; i < size; i++) {
			var p = prevweekrating.rating [i];

			p.rowgo.SetActive (false);
		}
		
		for (int i = 0, size = ratingarray.Count; i < size; i++) {
			var p = prevweekrating.rating [i];
			
			p.rowgo.SetActive (true);
			
			Squad squad = ratingarray[i];
			
			// The squad id goes into the row's userdbid field.
			p.userdbid = squad.id;

            int id = squad.emblem_id;
            string name = Shop.emblems[id].name;
            // The emblem picked by emblem_id is drawn in the flag sprite slot.
            p.flagicon.spriteId = p.flagicon.GetSpriteIdByName(name);

			p.nickname.text = squad.name.ToUpper ();
			
		}
		
		// Calls SaverSquad, where the personal panels call SaverPersonal.
		transform.parent.GetComponent<AlphaSaver> ().SaverSquad ();
	}

	void Update () 
	{
		 prevweekrating.spiner.Rotate(new Vector3(0,0,prevweekrating.angle*Time.deltaTime));
	}

	void OnDestroy()
	{
		SocketServerLink.Instance.OnSquadRatingsPrevWeek-=OnSquadRatingsPrevWeek;
	}
}
