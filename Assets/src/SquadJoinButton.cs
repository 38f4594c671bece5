/*
 * Join button for the squad shown in MenuSquadPlayers. A player flagged as having left a squad
 * first gets a dialog offering to pay SQUAD_DEFECTION_COST crystals. Otherwise, or after paying,
 * OnSquadJoin accepts an invite, joins a public squad or sends a join request, then hides the
 * button. A confirmation dialog appears when the server reports a successful join.
 */
using UnityEngine;

public class SquadJoinButton : MonoBehaviour
{
    private tk2dUIItem button;
    public tk2dTextMesh nickMesh;

    private void Start()
    {
        button = GetComponent<tk2dUIItem>();
        button.OnClick += HandleOnClick;
        // The server event is removed again in OnDestroy.
        SocketServer.Instance.OnJoinSquadOk += OnJoinSquadOk;
    }

    private void OnDestroy()
    {
        SocketServer.Instance.OnJoinSquadOk -= OnJoinSquadOk;
    }

    private void OnJoinSquadOk()
    {
        MessageGirl02Dialog message = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
        message.SetHeader(Localization.GetTranslationForWordIndex("JOIN_SQUAD_HEADER"));
        message.SetMessage(Localization.GetTranslationForWordIndex("JOIN_SQUAD_TEXT"));
        message.Show();
    }

    private void HandleOnClick()
    {
        if (SAUser.leaved_squad)
        {
            OnSquadJoinBlock();
        }
        else
        {
            OnSquadJoin();
        }
    }

    private void OnSquadJoinBlock()
    {
        YesNoDialog dialog = DialogCamera.Instance.CreateDailog<YesNoDialog>();
        dialog.resources = true;

        // The cancel label's LocalizationTextMesh is disabled before its text is set by hand to
        // UNBAN_WAIT_BUTTON.
        LocalizationTextMesh child = dialog.cancelbutton.GetComponentInChildren<LocalizationTextMesh>();
        child.enabled = false;
        tk2dTextMesh textMesh = dialog.cancelbutton.GetComponentInChildren<tk2dTextMesh>();
        textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("UNBAN_WAIT_BUTTON"));

        dialog.crystalsValue.text = ServerData.SQUAD_DEFECTION_COST.ToString();

        dialog.Init(string.Empty, Localization.GetTranslationForWord(Localization.GetWord("SQUAD_JOIN_BLOCK_DIALOG")), () => {
            OnRemoveBlock();
        }, null);
        dialog.Show();
    }

    private void OnRemoveBlock()
    {
        // These are the same guards as in OnSquadJoin, checked before paying so crystals are not
        // spent on a join that would be skipped.
        if (MenuSquadPlayers.squad == null || SAUser.squad_id != 0 || SAUser.HasRequest(MenuSquadPlayers.squad.id)) { return; }

        if (Money.Pay(ServerData.SQUAD_DEFECTION_COST, Money.MoneyTypes.Crystals))
        {
            OnSquadJoin();
        }
        else
        {
            MenuNotEnoughMoney.Instance.NotEnoughCrystals();
        }
    }

    private void OnSquadJoin()
    {
        if (MenuSquadPlayers.squad == null) { return; }

        if (SAUser.squad_id != 0) { return; }
        if (SAUser.HasRequest(MenuSquadPlayers.squad.id)) { return; }


        // An existing invite takes priority. Otherwise squad status 1 joins directly and status 0
        // sends a request, with leaved_squad passed in every case.
        if (SAUser.HasInvite(MenuSquadPlayers.squad.id))
        {
            SocketServerLink.Instance.SquadAcceptInvite(MenuSquadPlayers.squad.id, SAUser.leaved_squad);
        }
        else if (MenuSquadPlayers.squad.status == 1)
        {
            SocketServerLink.Instance.SquadJoinPublic(MenuSquadPlayers.squad.id, SAUser.leaved_squad);
        }
        else if (MenuSquadPlayers.squad.status == 0)
        {
            SocketServerLink.Instance.SquadRequestJoin(MenuSquadPlayers.squad.id, SAUser.leaved_squad);
        }

        // The button hides even when no branch matched and nothing was sent.
        gameObject.SetActive(false);
    }

    void Update()
    {

    }
}
