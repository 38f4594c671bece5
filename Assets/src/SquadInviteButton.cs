/*
 * Sends a squad link for PlayerProfile's user: if that user already asked to join SAUser's squad,
 * the request is accepted, otherwise an invite is sent. In both cases the squad id is added to
 * squad_invites.
 */
using UnityEngine;

public class SquadInviteButton : MonoBehaviour
{
    private tk2dUIItem button;
    
	void Start()
	{
		button = GetComponent<tk2dUIItem>();
		button.OnClick += HandleOnClick;
    }

    private void HandleOnClick ()
	{
        if (SAUser.HasSquadRequest(PlayerProfile.Instance.user_id))
        {
            SocketServerLink.Instance.SquadAcceptRequest(SAUser.squad_id, PlayerProfile.Instance.user_id);
        }
        else
        {
            SocketServerLink.Instance.SquadInvite(SAUser.squad_id, PlayerProfile.Instance.user_id);
        }

        PlayerProfile.Instance.squad_invites.Add(SAUser.squad_id);
    }

    // Update is called once per frame
    void Update () 
	{
	
	}
}
