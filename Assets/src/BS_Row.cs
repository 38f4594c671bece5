/*
 * Holds one scoreboard row's player values alongside the tk2d objects that display them. It has no
 * logic, so whatever fills the row must set each value and its display object itself.
 */
using UnityEngine;

public class BS_Row : MonoBehaviour
{
    public string username;
    public string nickname;
    public tk2dTextMesh nicknameMesh;
    public int flag;
    public tk2dSprite flagSprite;
    public int rankpointscurrent;
    public tk2dTextMesh rankpointsMesh;
    public long rankpointsall;
    public tk2dSprite rankpointsSprite;
    public int kills;
    public tk2dTextMesh killsMesh;
    public int deaths;
    public tk2dTextMesh deathsMesh;
    public tk2dTextMesh weaponMesh;
    public tk2dTextMesh helmetMesh;
    public tk2dSlicedSprite border1;
    public tk2dSlicedSprite border2;
    public Transform content;
    public tk2dSlicedSprite Bg;
    public tk2dSlicedSprite killerBg;
    public GameObject killerIcon;
    public GameObject acceptIcon;
    public bool myself;
    public GameObject info1Container;
    public GameObject info2Container;
    public string weaponname;
    public string helmetname;
    public int[] cups;
    public tk2dSprite cupIcon;

    public int avatar_id;
    public tk2dSprite avatarIcon;

    public string squad_name;

    public int weapon_camo;
    public int weapon_handling;
    public int helmet_camo;
    public int helmet_aero;
    public int last_booster_time;
    /// <summary>
    /// These four RemoteSpriteRender icons pair with the four camo, handling and aero ints above.
    /// </summary>
    public RemoteSpriteRender weapon_camo_Icon;
    public RemoteSpriteRender weapon_handling_Icon;
    public RemoteSpriteRender helmet_camo_Icon;
    public RemoteSpriteRender helmet_aero_Icon;

    public int team;

    /// <summary>
    /// Reads and writes border1 only; border2, Bg and killerBg keep their own dimensions.
    /// </summary>
    public Vector2 size
    {
        get
        {
            return border1.dimensions;
        }
        set
        {
            border1.dimensions = value;
        }
    }
}
