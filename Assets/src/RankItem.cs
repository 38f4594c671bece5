/*
 * A serializable holder of three icon texture names, hidden from the Inspector, plus a column
 * count.
 */
using UnityEngine;




[System.Serializable]
public class RankItem
{
	public readonly static bool USE_DEFAULT_TITLES = true;
	
	[HideInInspector]
	public string[] textureNames = new string[3]; // icons
	public int columns = 3;
	
	public RankItem()
	{
		if (textureNames == null) {
			textureNames = new string[columns];
		}
	}
}
