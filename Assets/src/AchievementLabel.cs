using UnityEngine;

public class AchievementLabel : MonoBehaviour {
    [SerializeField]
    protected tk2dSprite m_Sprite;
    protected Color m_Color;

	void Awake(){
        m_Color = Color.white;
	}

    void OnEnable() {
        Init();
    }

    protected virtual void Init() {
        ShowLabel(false);
        DeliveryNotificator.Instance.OnAchievementGetReward += CheckAchievements;
        CheckAchievements();
    }

    protected virtual void UnSubscribe() {
        if (DeliveryNotificator.IsInstantiated() && DeliveryNotificator.Instance.OnAchievementGetReward != null) {
            DeliveryNotificator.Instance.OnAchievementGetReward -= CheckAchievements;
        }
    }

    void OnDisable() {
        UnSubscribe();
    }

    protected void ShowLabel(bool enable) {
        if (enable) {
            m_Color.a = 1f;
        } else {
            m_Color.a = 0f;
        }
        m_Sprite.color = m_Color;
    }

    protected void CheckAchievements() {
        AchievementStages temp = null;
        foreach (AchievementStages one in SAUser.achievements.sorted_achievements) {
            if (one.stage == AchievementStages.Stage.GetReward) {
                temp = one;
                break;
            }
        }
        ShowLabel(temp != null); 
    }

    private Money.MoneyTypes RewardTypeToMoneyType(string reward) {
        switch (reward) {
            case "CRYSTALS": return Money.MoneyTypes.Crystals;
            case "EXPERIENCE": return Money.MoneyTypes.Experience;
            case "RANKPOINTS": return Money.MoneyTypes.Rankpoints;
            default: return Money.MoneyTypes.Dollars;
        }
    }

}
