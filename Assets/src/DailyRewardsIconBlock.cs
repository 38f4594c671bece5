/*
 * Measures the local bounds of one icon group for DailyRewardsBlock's layout. An inactive object
 * returns an empty Bounds at the origin. Otherwise the result merges the active icon sprites,
 * every entry in texts (whether active or not) and the single text when it is active. Each part is
 * shifted by its own local position.
 */
using UnityEngine;

public class DailyRewardsIconBlock : MonoBehaviour {
    public tk2dSprite[] icons;
    public tk2dTextMesh[] texts;
    public tk2dTextMesh text;

    public float width;

	// Use this for initialization
	void Start () {
		
	}
	
	public Bounds getBounds(){
		Bounds result = new Bounds();
		if(!gameObject.activeSelf)
			return result;
		
        for (int i = 0; i < icons.Length; ++i)
        {
            if (icons[i].gameObject.activeSelf)
            {
                var sprite = icons[i].GetBounds();
                sprite.center += icons[i].transform.localPosition;
                // A nonzero width replaces each icon's size with width by 0, so icons count with a
                // fixed width and no height.
                if (width != 0)
                    sprite.size = new Vector2(width, 0);
                result.Encapsulate(sprite);
            }
        }
        for (int i = 0; i < texts.Length; ++i)
        {
            // Refreshing the localization first makes the estimate use the translated string.
            if(texts[i].GetComponent<LocalizationTextMesh>())
                texts[i].GetComponent<LocalizationTextMesh>().OnRefresh();
            var textmesh = texts[i].GetEstimatedMeshBoundsForString(texts[i].text);
            textmesh.center += texts[i].transform.localPosition;
            result.Encapsulate(textmesh);
        }
        if (text && text.gameObject.activeSelf)
        {
            var textmesh = text.GetEstimatedMeshBoundsForString(text.text);
            textmesh.center += text.transform.localPosition;
            result.Encapsulate(textmesh);
        }
		
		
		return result;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
}
