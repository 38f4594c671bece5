/*
 * One row of a rank list, with a localized rank name chosen by index, up to three icon sprites and
 * a separator that can be removed.
 */
using UnityEngine;

public class RankItemRow : MonoBehaviour {
	
	
	
	public tk2dSprite[] rankIcons;
	
	public tk2dTextMesh rankNameLabel;
	
	public Color playerRankColor = Color.yellow;
	
	
	public RankItemRow()
	{

	}
	
	public void SetRankName (int index, string playerRank)
	{
		// The key is built from the index; for example, index 4 gives RANK_4_RANKLIST.
		rankNameLabel.text = Localization.GetTranslationForWord(Localization.GetWord("RANK_"+index.ToString()+"_RANKLIST"));
	}
	
	public void SetRankIcons(string[] texturesArray)
	{
		// Rows with fewer than three icons are left unchanged.
		if (rankIcons == null || rankIcons.Length < 3) { return; }
		
		if (texturesArray != null) { 
			for (int i=0; i<texturesArray.Length; i++)
			{
				// Null or empty names are skipped, so those icons keep their current sprite and
				// renderer state.
				if (!string.IsNullOrEmpty(texturesArray[i]))
				{ 
					rankIcons[i].SetSprite(texturesArray[i]);
					rankIcons[i].GetComponent<Renderer>().enabled = true;
				}
			}
		}
	}
	
	public void RemoveSeparator()
	{
		Transform separator = transform.FindChild("Separator");
		if (separator != null) { Destroy(separator.gameObject); }
		
	}
}
