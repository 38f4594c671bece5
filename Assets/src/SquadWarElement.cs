/*
 * Fills one squad war result row with the date, opponent name, kills and deaths for each side, and
 * the emblem, and tints the outcome sprite red on a loss.
 */
using UnityEngine;

public class SquadWarElement : MonoBehaviour
{
    public tk2dTextMesh Date;
    public tk2dTextMesh SquadName;
    public tk2dTextMesh Kills1;
    public tk2dTextMesh Kills2;
    public tk2dTextMesh Deaths1;
    public tk2dTextMesh Deaths2;
    public tk2dSprite WhoWon;
    public tk2dSprite Emblem;
    readonly Color lossColor = Color.red;


    public void Init(string date, string name, int kills1, int kills2, int deaths1,
        int deaths2, int emblem, bool weWon = true)
    {
        Date.text = date;
        SquadName.text = name;

        Kills1.text = kills1.ToString();
        Kills2.text = kills2.ToString();
        Deaths1.text = deaths1.ToString();
        Deaths2.text = deaths2.ToString();

        // Tints only on a loss, and only when the sprite is assigned.
        if (!weWon && WhoWon)
            WhoWon.color = lossColor;

        // Emblem 0 hides the emblem; any other id is looked up in Shop.emblems.
        if (emblem != 0)
            Emblem.SetSprite(Shop.emblems[emblem].name);
        else
            Emblem.gameObject.SetActive(false);

    }
}
