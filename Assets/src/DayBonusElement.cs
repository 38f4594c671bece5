/*
 * Shows a reward text and sets its icon sprite by name, overwriting both on each SetData call.
 */
using UnityEngine;

public class DayBonusElement : MonoBehaviour
{
    [SerializeField]
    private tk2dTextMesh m_Reward;
    [SerializeField]
    private tk2dSprite m_RewardIcon;

    public void SetData(string text, string sprite)
    {
        m_Reward.text = text;
        m_RewardIcon.SetSprite(sprite);
    }
}
