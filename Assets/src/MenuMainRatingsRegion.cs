/*
 * Shows the region rating carried by the server link's OnGetChatRegionRatings event in the shared
 * rating panel. On each reply the loading view gives way to the content and all rows are hidden.
 * Each entry then fills the row with its index, so the order on screen follows the order in the
 * reply.
 */
using Sfs2X.Entities.Data;
using UnityEngine;

public class MenuMainRatingsRegion : MenuMainRatingsBase 
{
	void Start () 
	{
		SocketServerLink.Instance.OnGetChatRegionRatings+=OnGetPrevWeekRatings;
	}

	void OnEnable() 
    {
		for (int i = 0, size = prevweekrating.rating.Count; i < size; i++)
        {
			var p = prevweekrating.rating[i];
			// Zero rank points mark a row that was never filled, and its title is left alone.
			if (p.title != null && p.rankpointsforimage != 0) 
			{
				p.title.text = Localization.GetTranslationForWord (Localization.GetWord (Title.GetName (p.rankpointsforimage))).ToUpper ();
			}
        }
    }
	
	void OnGetPrevWeekRatings( ISFSArray ratingarray )
	{
		prevweekrating.loadinggo.SetActive(false);
		prevweekrating.contentgo.SetActive(true);

		for (int i = 0, size = prevweekrating.rating.Count; i < size; i++) {
			var p = prevweekrating.rating [i];

			p.rowgo.SetActive (false);
		}
		
		for (int i = 0, size = ratingarray.Size(); i < size; i++) {
			var p = prevweekrating.rating [i];
			
			p.rowgo.SetActive (true);
			
			ISFSObject user = ratingarray.GetSFSObject (i);
			
			p.userdbid = user.GetLong ("userdbid");
			
			// The rpi value drives both the rank sprite and the localized title text.
			if (p.rankicon != null) {
				p.rankicon.SetSprite (Title.GetImageName (user.GetLong ("rpi")));
			}
			if (p.title != null) {
				p.title.text = Localization.GetTranslationForWord (Localization.GetWord (Title.GetName (user.GetLong ("rpi")))).ToUpper ();
				p.rankpointsforimage = user.GetLong ("rpi");
			}
			
			int pa = user.GetInt ("avatar_id");
            int goose = user.GetInt("goose");
            p.avataricon.spriteId = p.avataricon.GetSpriteIdByName(goose > 0 ? "Goose" : Shop.avatars[pa].name);
			
			int flg = user.GetInt ("flag");
			p.flagicon.SetSprite (ServerData.flagInfo [flg].name);
			
			p.nickname.text = user.GetUtfString ("nickname").ToUpper ();
		}
		
		transform.parent.GetComponent<AlphaSaver> ().SaverPersonal ();
	}

	void Update () 
	{
		 // The spinner keeps turning each frame whether or not the loading view is active.
		 prevweekrating.spiner.Rotate(new Vector3(0,0,prevweekrating.angle*Time.deltaTime));
	}

	void OnDestroy()
	{
		SocketServerLink.Instance.OnGetChatRegionRatings-=OnGetPrevWeekRatings;
	}
}
