/*
 * Serializable row and panel descriptions for the rating panels, set up in the inspector. The
 * subclasses fill rating rows by index from server replies and spin the spinner by angle degrees
 * per second.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuMainRatingsBase : MonoBehaviour 
{
	[System.Serializable]
	public class MenuMainRatingPosition
	{
		public long userdbid;
		public tk2dSprite rankicon;
		public tk2dSprite avataricon;		
		public tk2dSprite flagicon;		

		public tk2dTextMesh nickname;
		public tk2dTextMesh title;
		
		public long rankpointsforimage;
		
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
}
