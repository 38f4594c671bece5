/*
 * Fades a menu's child tk2d sprites and text meshes and locks its profile or squad buttons while
 * faded. SaverPersonal or SaverSquad adds the matching button components to their list on each
 * call, but records sprites, text meshes and their starting colors only on its first call, then
 * applies defaultAlpha. ChangeAlpha depends on the recorded value lists staying index-aligned with
 * the objects they came from.
 */
using System.Collections.Generic;
using UnityEngine;

public class AlphaSaver : MonoBehaviour
{
    public List<tk2dBaseSprite> allSprites;
    /// <summary>
    /// Alpha of each sprite at the time it was recorded, at the same index as allSprites;
    /// ChangeAlpha scales this value, not the current alpha.
    /// </summary>
    public List<float> allAlphaSprites;

    public List<tk2dTextMesh> allText;
    /// <summary>
    /// Original text colors, used to restore the RGB after the text has been tinted with
    /// changeColor.
    /// </summary>
    public List<Color> allColorText;
    public List<float> allAlphaText;

    public bool firstTimePersonal;
    public bool firstTimeSquad;

    public float defaultAlpha;
    public Color changeColor;

    public List<ProfileMenuInitialization> profButtons;
    public List<SquadMenuInitialization> profButtonsSquad;

    // Use this for initialization
    void Awake()
    {
        // Each flag lets the matching Saver method record sprites and text only once.
        firstTimePersonal = true;
        firstTimeSquad = true;

    }

    public void SaverPersonal()
    {
        //Обработка на коллайдер
        foreach (ProfileMenuInitialization ts in GetComponentsInChildren<ProfileMenuInitialization>())
        {
            profButtons.Add(ts);
        }
        if (firstTimePersonal)
        {
            firstTimePersonal = false;

            foreach (tk2dBaseSprite ts in GetComponentsInChildren<tk2dBaseSprite>())
            {
                allSprites.Add(ts);
                allAlphaSprites.Add(ts.color.a);
            }

            foreach (tk2dTextMesh ts in GetComponentsInChildren<tk2dTextMesh>())
            {
                allText.Add(ts);
                allColorText.Add(ts.color);
                allAlphaText.Add(ts.color.a);
            }

            ChangeAlpha(defaultAlpha);
        }
    }

    public void SaverSquad()
    {
        foreach (SquadMenuInitialization ts in GetComponentsInChildren<SquadMenuInitialization>())
        {
            profButtonsSquad.Add(ts);
        }
        if (firstTimeSquad)
        {
            firstTimeSquad = false;


            foreach (tk2dBaseSprite ts in GetComponentsInChildren<tk2dBaseSprite>())
            {
                allSprites.Add(ts);
                allAlphaSprites.Add(ts.color.a);
            }

            foreach (tk2dTextMesh ts in GetComponentsInChildren<tk2dTextMesh>())
            {
                allText.Add(ts);
                allColorText.Add(ts.color);
                allAlphaText.Add(ts.color.a);
            }

            ChangeAlpha(defaultAlpha);
        }
    }

    public void ChangeAlpha(float b)
    {
        // Only exactly 1 counts as fully shown: buttons become clickable and text gets its
        // original colors back; any other value, even above 1, tints the text and blocks the
        // buttons.
        if (b == 1f)
        {
            ChangeColorText(false);
        }
        else
        {
            ChangeColorText(true);
        }

        for (int i = 0; i < allSprites.Count; i++)
        {
            // Because the recorded alpha is used, calls don't compound: recorded 0.8 with b 0.5
            // gives 0.4, and a later b 1 gives 0.8 again.
            allSprites[i].color = new Color(allSprites[i].color.r, allSprites[i].color.g, allSprites[i].color.b, allAlphaSprites[i] * b);
        }

        for (int i = 0; i < allText.Count; i++)
        {
            allText[i].color = new Color(allText[i].color.r, allText[i].color.g, allText[i].color.b, allAlphaText[i] * b);
        }
    }

    public void ChangeColorText(bool one)
    {
        foreach (ProfileMenuInitialization ts in profButtons)
        {
            if (one)
            {
                ts.cantClick = true;

            }
            else
            {
                ts.cantClick = false;
            }
        }

        foreach (SquadMenuInitialization ts in profButtonsSquad)
        {
            if (one)
            {
                ts.cantClick = true;
            }
            else
            {
                ts.cantClick = false;
            }
        }

        for (int i = 0; i < allText.Count; i++)
        {
            if (one)
            {
                // Only RGB changes here; ChangeAlpha sets the alpha right after this call.
                allText[i].color = new Color(changeColor.r, changeColor.g, changeColor.b, allText[i].color.a);
            }
            else
            {
                allText[i].color = new Color(allColorText[i].r, allColorText[i].g, allColorText[i].b, allText[i].color.a);
            }
        }
    }
}
