using UnityEngine;

public class DailyBonus : DialogBasic {
    [SerializeField]
    DayBonusElement[] m_Days;

    void OnGetBonusClick(){
        Sounds.gameMenu.PlaySound("click_button");
        this.Hide();
    }
}
