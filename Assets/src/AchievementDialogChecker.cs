using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementDialogChecker : MonoBehaviour {
    [SerializeField]
    GameObject bonusDialogPrefab;
    public float seconds = 1;

    void OnEnable() {
        Init();
    }

    protected virtual void Init() {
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

    protected void CheckAchievements() {
        if (ServerData.ACHIEVEMENTS_DIALOG == 1) {
            StartCoroutine(AchievementDialog());
        }
    }

    IEnumerator AchievementDialog() {
        yield return new WaitForSeconds(seconds);

        AchievementStages temp = null;
        foreach (AchievementStages one in SAUser.achievements.sorted_achievements) {
            if (one.stage == AchievementStages.Stage.GetReward && !one.Current.shown) {
                temp = one;
                break;
            }
        }
        if (temp != null && DialogCamera.Instance.dialogs.Count == 0) {
            foreach (AchievementStages one in SAUser.achievements.sorted_achievements) {
                if (one.stage == AchievementStages.Stage.GetReward && !one.Current.shown) {
                    one.Current.shown = true;
                }
            }
            YesNoDialog dialog = DialogCamera.Instance.CreateDailog<YesNoDialog>();
            dialog.okbutton.GetComponentInChildren<LocalizationTextMesh>(true).setWordIndex("GOTO_BTN");
            dialog.Init(Localization.GetTranslationForWord(Localization.GetWord("ACHIVEMENT_DIALOG_HEADER")),
                        Localization.GetTranslationForWord(Localization.GetWord("ACHIVEMENT_DIALOG_TEXT")),
                        delegate {
                            if (temp.Current.category == 0) {
                                AchivementsTab.tabWhenAchivementsOpen = AchivementsMenuBase.Sections.achivements;
                            } else {
                                AchivementsTab.tabWhenAchivementsOpen = AchivementsMenuBase.Sections.vip;
                            }
                            MenuAchivements.NavigateTo = temp;
                            MenuNavigateRequest.ShowMenu("AchivementsMenu");
                        }, null);
            dialog.Show();
        }
    }

    BonusDialog CreateBonusDialog(string header, string subheader, string getbuttonText, string facebookButtonText) {
        GameObject dialogObject = (GameObject)GameObject.Instantiate(bonusDialogPrefab);
        dialogObject.transform.parent = GameObject.FindGameObjectWithTag("DialogCamera").GetComponent<DialogCamera>().centerPosition;
        dialogObject.transform.localPosition = Vector3.zero;

        BonusDialog dialog = (BonusDialog)dialogObject.GetComponent<BonusDialog>();
        dialog.SetHeader(header);
        dialog.SetSubHeader(subheader);
        dialog.SetGetButtonText(getbuttonText);
        dialog.SetFacebookButtonText(facebookButtonText);
        return dialog;
    }
}
