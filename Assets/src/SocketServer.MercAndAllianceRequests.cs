// Super simple socket server client
using UnityEngine;
using System;
using System.Net.Sockets;
using System.Security;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Util;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Exceptions;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using com.tapjoy;

public partial class SocketServer : MonoBehaviour
{
    /// <summary>
    /// Sends the tournament registration request with the given value under the key "prime_time".
    /// Like every request method in this class part, it does nothing when _isLogged is false, so a
    /// call made before login is dropped without error or queueing. The caller cannot tell from the
    /// return value whether anything was sent.
    /// </summary>
    public void TournamentRegister(int time)
    {
        if (_isLogged == true)
        {
            // Each call builds a fresh SFSObject, so no payload state carries over from one
            // request to the next.
            ISFSObject sfsObject = new SFSObject();
            sfsObject.PutInt("prime_time", time);
            // The server receives the command as the string from RequestToString for the
            // ExtensionRequests value, and the parameter object travels with it.
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.tournament_register), sfsObject);
            smartFox.Send(request);
        }
    }

    public void ChatLiftBan()
    {
        if (_isLogged == true)
        {
            // The payload object is empty here. The command name alone identifies the request, and
            // the other parameterless methods below follow the same pattern.
            ISFSObject sfsObject = new SFSObject();
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.chat_lift_ban), sfsObject);
            smartFox.Send(request);
        }
    }

    public void MercStatus(bool active)
    {
        if (_isLogged == true)
        {
            ISFSObject sfsObject = new SFSObject();
			// The flag goes as a real boolean via PutBool, unlike ChangeSensitivity, which sends
			// its flags as ints.
			sfsObject.PutBool("active", active);
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.merc_status), sfsObject);
            smartFox.Send(request);
        }
    }

    public void MercHire(int merc_id, bool squad_cup)
    {
        if (_isLogged == true)
        {
            ISFSObject sfsObject = new SFSObject();
            // SFSObject keys are looked up by name, so the order of these two Put calls does not
            // change what the server reads.
            sfsObject.PutBool("squad_cup", squad_cup);
            sfsObject.PutInt("merc_id", merc_id);
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.merc_hire), sfsObject);
            smartFox.Send(request);
        }
    }

    public void MercGetRating(int league)
    {
        if (_isLogged == true)
        {
            ISFSObject sfsObject = new SFSObject();
            sfsObject.PutInt("league", league);
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.merc_get_rating), sfsObject);
            smartFox.Send(request);
            // This is the only request method here that logs. The log runs after Send, so it shows
            // that the request was handed to the client, not that the server answered.
            Debug.Log("GET Merc Rating");
        }
    }

    public void MercGetContracts()
    {
        if (_isLogged == true)
        {
            ISFSObject sfsObject = new SFSObject();
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.merc_get_contracts), sfsObject);
            smartFox.Send(request);
        }
    }

    public void MercGetMercs()
    {
        if (_isLogged == true)
        {
            ISFSObject sfsObject = new SFSObject();
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.merc_get_mercs), sfsObject);
            smartFox.Send(request);
        }
    }

    public void MercProlongContract(int contract_id)
    {
        if (_isLogged == true)
        {
            ISFSObject sfsObject = new SFSObject();
            // Only the contract id is sent. The method does not check whether that contract
            // exists, so any int passes through to the server.
            sfsObject.PutInt("contract_id", contract_id);
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.merc_prolong_contract), sfsObject);
            smartFox.Send(request);
        }
    }

    public void MercFishingStart()
    {
        if (_isLogged == true)
        {
            ISFSObject sfsObject = new SFSObject();
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.merc_fishing_start), sfsObject);
            smartFox.Send(request);
        }
    }

    public void MercFishingEnd()
    {
        if (_isLogged == true)
        {
            ISFSObject sfsObject = new SFSObject();
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.merc_fishing_end), sfsObject);
            smartFox.Send(request);
        }
    }

    /// <summary>
    /// All three filters go in one request. The league_mask and title_diff values are passed
    /// through exactly as the caller gives them, with no range checks here.
    /// </summary>
    public void MercFishingHire(bool squad_cup, int title_diff, int league_mask)
    {
        if (_isLogged == true)
        {
            ISFSObject sfsObject = new SFSObject();
            sfsObject.PutBool("squad_cup", squad_cup);
            sfsObject.PutInt("title_diff", title_diff);
            sfsObject.PutInt("league_mask", league_mask);
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.merc_fishing_hire), sfsObject);
            smartFox.Send(request);
        }
    }

    public void ChangeSensitivity(float val, float val_zoom, bool tf_zoom, bool ir_button)
    {
        if (_isLogged == true)
        {
            ISFSObject sfsObject = new SFSObject();
            // Both sensitivity values go as floats under "val" and "val_zoom".
            sfsObject.PutFloat("val", val);
            sfsObject.PutFloat("val_zoom", val_zoom);
            // Convert.ToInt32 turns the booleans into 1 for true and 0 for false. For example,
            // tf_zoom = true is sent as "2f_zoom" = 1. The server therefore reads these two keys
            // as ints, not bools.
            sfsObject.PutInt("2f_zoom", Convert.ToInt32(tf_zoom));
            sfsObject.PutInt("ir_button", Convert.ToInt32(ir_button));
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.change_sensitivity), sfsObject);
            smartFox.Send(request);
        }
    }

    public void UnGoose()
    {
        if (_isLogged == true)
        {
            ISFSObject sfsObject = new SFSObject();
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.remove_goose), sfsObject);
            smartFox.Send(request);
        }
    }

    public void SmartHelmetSetup(SmartHelmet.Settings settings)
    {
        if (_isLogged == true)
        {
            // The payload is whatever settings.Get() returns, so the keys sent are decided by
            // SmartHelmet.Settings, not by this method. SmartWeaponSetup works the same way with
            // SmartWeapon.Settings.
            ISFSObject sfsObject = settings.Get();
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.smart_helmet_setup), sfsObject);
            smartFox.Send(request);
        }
    }

    public void SmartWeaponSetup(SmartWeapon.Settings settings)
    {
        if (_isLogged == true)
        {
            ISFSObject sfsObject = settings.Get();
            // Weapon settings are sent under the smart_rifle_setup command name.
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.smart_rifle_setup), sfsObject);
            smartFox.Send(request);
        }
    }

	public void AllianceGetRegistration()
	{
		if (_isLogged == true)
		{
			ISFSObject sfsObject = new SFSObject();
			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.alliance_get_registration), sfsObject);
			smartFox.Send(request);
		}
	}
	
	public void AllianceRegister(int territory_id)
	{
		if (_isLogged == true)
		{
			ISFSObject sfsObject = new SFSObject();
			// The territory id is the only parameter. AllianceGetQualification and
			// AllianceEnterQualification send it under the same "territory_id" key.
			sfsObject.PutInt("territory_id", territory_id);
			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.alliance_register), sfsObject);
			smartFox.Send(request);
		}
	}

	public void AllianceGetQualification(int territory_id)
	{
		if (_isLogged == true)
		{
			ISFSObject sfsObject = new SFSObject();
			sfsObject.PutInt("territory_id", territory_id);
			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.alliance_get_qualification), sfsObject);
			smartFox.Send(request);
		}
	}
	
	public void AllianceEnterQualification(int territory_id, int room_id)
	{
		if (_isLogged == true)
		{
			ISFSObject sfsObject = new SFSObject();
			sfsObject.PutInt("territory_id", territory_id);
			// room_id travels with the territory so the server knows which qualification room to
			// enter.
			sfsObject.PutInt("room_id", room_id);
			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.alliance_enter_qualification), sfsObject);
			smartFox.Send(request);

			// Local state is updated right after Send, without waiting for a reply.
			// current_territory_id and last_squad_war_state are therefore set even if the server
			// later refuses the entry, and they are left unchanged when not logged in.
			SniperArena.current_territory_id = territory_id;
			SniperArena.last_squad_war_state = SniperArena.SquadWarState.Qualification;
		}
	}
	
	public void GetOwnedTerritories()
	{
		if (_isLogged == true)
		{
			ISFSObject sfsObject = new SFSObject();
			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.get_t_owned), sfsObject);
			smartFox.Send(request);
		}
	}

	public void OneSignalId(string user_id, string token)
	{
		if (_isLogged == true)
		{
			ISFSObject sfsObject = new SFSObject();
			// Both values are sent as UTF strings under "user_id" and "token", passed through as
			// the caller gives them.
			sfsObject.PutUtfString("user_id", user_id);
			sfsObject.PutUtfString("token", token);
			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.onesignal_id), sfsObject);
			smartFox.Send(request);
		}
	}

	public void ChangePushSettings(int settings)
	{
		if (_isLogged == true)
		{
			ISFSObject sfsObject = new SFSObject();
			// All push options travel as one int, so the caller combines them before calling.
			sfsObject.PutInt("settings", settings);
			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.change_push_settings), sfsObject);
			smartFox.Send(request);
		}
	}

	public void SelectCup(int cup)
	{
		if (_isLogged == true)
		{
			ISFSObject sfsObject = new SFSObject();
			sfsObject.PutInt("cup", cup);
			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.select_cup), sfsObject);
			smartFox.Send(request);
		}
	}

	public void SquadSelectCup(int cup)
	{
		if (_isLogged == true)
		{
			ISFSObject sfsObject = new SFSObject();
			// This carries the same "cup" key as SelectCup and differs only in the command name,
			// so the server tells the two apart by command.
			sfsObject.PutInt("cup", cup);
			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.squad_select_cup), sfsObject);
			smartFox.Send(request);
		}
	}

    public void Disconnect()
    {
        // Unlike the request methods, this does not look at _isLogged. It checks the connection
        // itself, so calling it before smartFox exists or after it has disconnected does nothing.
        if (smartFox != null && smartFox.IsConnected)
        {
            smartFox.Disconnect();
        }
    }
    public void DisconnectGame()
    {
        // gameFox is a separate client object from smartFox. Disconnecting one leaves the other's
        // connection as it was, so each must be closed through its own method.
        if (gameFox != null && gameFox.IsConnected)
        {
            gameFox.Disconnect();
        }
    }

    /// <summary>
    /// The body is empty, so any event delivered to this handler causes no action and no state
    /// change.
    /// </summary>
    public void OnDMessage(BaseEvent evt)
    {

    }
}
