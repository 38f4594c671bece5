/*
 * Lays out up to four tuning reward icons in a row and returns their combined bounds for
 * DailyRewardsBlock. The slots are weapon camo, weapon handling, helmet camo and helmet aero,
 * always taken in that order. getBounds resets the shared cursor and bounds before calling prepare
 * for each slot. Each shown icon loads a remote sprite named from its prefix and a two-digit id.
 */
using UnityEngine;

public class DailyRewardsTuningBlock : MonoBehaviour
{
    public RemoteSpriteRender weapon_camo;

    public RemoteSpriteRender weapon_handling;

    public RemoteSpriteRender helmet_camo;

    public RemoteSpriteRender helmet_aero;
    public tk2dTextMesh text;

    public float width;

    /// <summary>
    /// The cursor and bounds are shared with prepare and are valid only during a getBounds call.
    /// </summary>
    private Vector3 positon;
    private Bounds bounds;

    // Use this for initialization
    void Start()
    {

    }

    public Bounds getBounds(DailyReward reward)
    {
        bounds = new Bounds();
        if (!gameObject.activeSelf)
            return bounds;
        this.positon = Vector3.zero;
        this.prepare(weapon_camo, reward.weapon_camo, Tunings.cam_square);
        this.prepare(weapon_handling, reward.weapon_handling, "handle");
        this.prepare(helmet_camo, reward.helmet_camo, Tunings.cam_square);
        this.prepare(helmet_aero, reward.helmet_aero, "aero");
        this.positon.x -= width / 2f - 10f;
        text.gameObject.SetActive(false);
        if (text.gameObject.activeSelf)
        {
            text.transform.localPosition = this.positon;
            var textmesh = text.GetEstimatedMeshBoundsForString(text.text);
            textmesh.center += bounds.size;
            bounds.Encapsulate(textmesh);
        }
        return bounds;
    }
    private void prepare(RemoteSpriteRender sprite, int id, string prefix)
    {
        // The id is lowered by one, so 0 and 1 show nothing; for example a weapon_handling of 3
        // loads "tunings/handle02" with "handle02.png".
        id--;
        if (id > 0)
        {
            var height = 80f;
            if(prefix == Tunings.cam_square){
                height = 104f;
            }else if(prefix == "aero"){
                height = 92.4f;
            }else if(prefix == "handle"){
                height = 75.6f;
            }
            // Each icon box is width by 104, centred on the cursor, which then moves right by
            // width. With width 100, two icons are centred at 0 and 100 and the bounds span -50 to
            // 150.
            var sprite_bounds = new Bounds(this.positon, new Vector3(width, 104f, 0));
            this.bounds.Encapsulate(sprite_bounds);
            sprite.gameObject.SetActive(true);
            sprite.transform.localPosition = new Vector3(this.positon.x, this.positon.y, sprite.transform.localPosition.z);
            sprite.SetSprite("tunings/" + prefix + id.ToString("D2"), prefix + id.ToString("D2") + ".png");
            this.positon.x += width;
            this.bounds.Encapsulate(sprite_bounds);
        }
        else
        {
            sprite.gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

}
