/*
 * Localized title that appends the day count and its localized word when SAUser.ret_day_360
 * exceeds 30. Update re-renders the text whenever that value differs from the one last shown.
 */
using UnityEngine;

public class DailyRewardsTitle : LocalizationTextMesh {
    int old;

    protected override void SetWord()
    {
        old = SAUser.ret_day_360;
        textMesh = GetComponent<tk2dTextMesh>();
        var str = Localization.GetTranslationForWord(Localization.GetWord(wordIndex));
        if (SAUser.ret_day_360 > 30)
        {
            str += " (" + SAUser.ret_day_360 + " " + Localization.GetTranslationForWordIndex("DAYS", SAUser.ret_day_360) + ")";
        }
        // maxChars is set to the string length so the whole text is rendered.
        textMesh.maxChars = str.Length;
        textMesh.text = str;
        textMesh.Commit();
    }

    void Update()
    {
        if (old != SAUser.ret_day_360)
        {
            OnRefresh();
        }
    }
}
