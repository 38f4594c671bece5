/*
 * Turns player actions into SmartFoxServer extension requests. Most public methods check
 * _isLogged, fill an SFSObject with string-keyed values, wrap it in an ExtensionRequest named by
 * RequestToString of an ExtensionRequests value, and send it. Shop, profile, rating and account
 * requests carry no room and always go through smartFox. In-match requests attach
 * smartFox.LastJoinedRoom and go through gameFox when SniperArena.MULTI_SERVER is set, otherwise
 * through smartFox. No method here waits for or reads a reply, and a few change local SAUser or
 * PlayerProfile state right after sending.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Util;
using Sfs2X.Logging;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using Sfs2X.Requests.Game;
using Sfs2X.Core;
using UnityEngine.UI;
using Sfs2X.Exceptions;

public partial class SocketServer : MonoBehaviour {

    /// <summary>
    /// Tells the server which opponent the player is aiming at. The room is always read from
    /// smartFox, even when MULTI_SERVER routes the send through gameFox, so smartFox must have
    /// joined the match room.
    /// </summary>
    public void LookAtEnemy(string enemyName)
    {
        // Every method in this file is a silent no-op when not logged in: nothing is queued,
        // logged or retried.
        if (_isLogged)
        {
            ISFSObject param = new SFSObject();
            param.PutUtfString("playertarget", enemyName);

            Sfs2X.Entities.Room room = smartFox.LastJoinedRoom;
            // A null room means nothing has been joined. A room named "default" is also treated as
            // not a match, so the request is dropped without any log.
            if (room == null || room.Name == "default")
                return;

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.lookatenemy), param, room);
            (SniperArena.MULTI_SERVER ? gameFox : smartFox).Send(request);
        }
    }

    /// <summary>
    /// Reports a shot at a named opponent and body part. The client timestamp and the infrared
    /// device state are captured at the moment of the call.
    /// </summary>
    public void Fire(string enemyName, string enemyPart)
    {
        if (_isLogged)
        {
            // Requires a scene object named "Player" with a GameSpecialDevice component. The
            // lookup runs on every call and before the room check, so it is needed even when the
            // request ends up not being sent.
            GameSpecialDevice infared = GameObject.Find("Player").GetComponent<GameSpecialDevice>();

            ISFSObject param = new SFSObject();
            param.PutUtfString("playertarget", enemyName);
            param.PutUtfString("playerpart", enemyPart);
            // The timestamp is taken while building the payload, before the room check, so it
            // marks when Fire was called rather than when the send happened.
            param.PutLong("clienttime", Util.GetUTCUnixTimeMSecs());
            // Only GameSpecialDevice.States.on gives true. Every other state of the device is sent
            // as false.
            param.PutBool("ir", infared.state == GameSpecialDevice.States.on);

            Sfs2X.Entities.Room room = smartFox.LastJoinedRoom;
            if (room == null || room.Name == "default")
                return;

            // Same routing as LookAtEnemy: the room comes from smartFox and the sender depends on
            // MULTI_SERVER.
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.playerfire), param, room);
            (SniperArena.MULTI_SERVER ? gameFox : smartFox).Send(request);
        }
    }

    /// <summary>
    /// Camo is handled as one kind of tuning. weaponType becomes item_type, camoType becomes
    /// tuning_type, and the group is fixed to WeaponCamo.
    /// </summary>
    public void BuyWeaponCamo(int weaponType, int camoType)
    {
        BuyTuning(Tunings.TuningGroups.WeaponCamo, weaponType, camoType);
    }

    /// <summary>
    /// Sent with no room and always through smartFox, whatever MULTI_SERVER is, so it also works
    /// outside a match.
    /// </summary>
    public void BuyTuning(Tunings.TuningGroups tuningGroup, int itemType, int tuningType)
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Try to buy tuning");
            
            ISFSObject param = new SFSObject();
            param.PutInt("item_type", itemType);
            param.PutInt("tuning_type", tuningType);
            // tuning_group carries the enum's underlying int. Renumbering or reordering
            // Tunings.TuningGroups changes what the server receives for the same group.
            param.PutInt("tuning_group", (int)tuningGroup);

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.buytuning), param);
            smartFox.Send(request);
        }
    }

    /// <summary>
    /// Buy, force delivery, check delivery and install for helmet parts build the same three-int
    /// payload and differ only in the request name. parttype is the int value of
    /// HelmetPart.HelmetPartType.
    /// </summary>
    public void BuyHelmetPart(int helmettype, HelmetPart.HelmetPartType helmetpart, int stage)
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Try to buy helmet part");

            ISFSObject param = new SFSObject();
            param.PutInt("helmettype", helmettype);
            param.PutInt("parttype", (int)helmetpart);
            param.PutInt("partstage", stage);

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.buyhelmetpart), param);
            smartFox.Send(request);
        }
    }

    /// <summary>
    /// Payload is identical to BuyHelmetPart's, so the server can tell the two actions apart only
    /// by the request name.
    /// </summary>
    public void ForceHelmetPartDelivery(int helmettype, HelmetPart.HelmetPartType helmetpart, int stage)
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Try to force helmet part delivery");

            ISFSObject param = new SFSObject();
            param.PutInt("helmettype", helmettype);
            param.PutInt("parttype", (int)helmetpart);
            param.PutInt("partstage", stage);

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.forcehelmetpartdelivery), param);
            smartFox.Send(request);
        }
    }

    /// <summary>
    /// Asks the server about delivery of the helmettype/parttype/partstage triple. Any answer
    /// arrives as a separate server event, not as a return value.
    /// </summary>
    public void CheckHelmetPartDelivery(int helmettype, HelmetPart.HelmetPartType helmetpart, int stage)
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Try to check helmet part delivery");

            ISFSObject param = new SFSObject();
            param.PutInt("helmettype", helmettype);
            param.PutInt("parttype", (int)helmetpart);
            param.PutInt("partstage", stage);

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.checkhelmetpartdelivery), param);
            smartFox.Send(request);
        }
    }

    /// <summary>
    /// Same triple as the buy and delivery calls, so callers must pass the same stage value they
    /// used when buying.
    /// </summary>
    public void InstallHelmetPart(int helmettype, HelmetPart.HelmetPartType helmetpart, int stage)
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Try to install helmet part");

            ISFSObject param = new SFSObject();
            param.PutInt("helmettype", helmettype);
            param.PutInt("parttype", (int)helmetpart);
            param.PutInt("partstage", stage);

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.installhelmetpart), param);
            smartFox.Send(request);
        }
    }

    /// <summary>
    /// Mirrors the helmet part calls, keyed by weapontype instead of helmettype. parttype is the
    /// int value of WeaponPart.WeaponPartType.
    /// </summary>
    public void BuyWeaponPart(int weapontype, WeaponPart.WeaponPartType weaponpart, int stage)
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Try to buy weapon part");

            ISFSObject param = new SFSObject();
            param.PutInt("weapontype", weapontype);
            param.PutInt("parttype", (int)weaponpart);
            param.PutInt("partstage", stage);

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.buyweaponpart), param);
            smartFox.Send(request);
        }
    }

    /// <summary>
    /// Same payload as BuyWeaponPart. Only the request name marks it as a forced delivery.
    /// </summary>
    public void ForceWeaponPartDelivery(int weapontype, WeaponPart.WeaponPartType weaponpart, int stage)
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Try to force weapon part delivery");

            ISFSObject param = new SFSObject();
            param.PutInt("weapontype", weapontype);
            param.PutInt("parttype", (int)weaponpart);
            param.PutInt("partstage", stage);

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.forceweaponpartdelivery), param);
            smartFox.Send(request);
        }
    }

    /// <summary>
    /// Delivery check for a weapon part. Sent without a room, so it works outside a match.
    /// </summary>
    public void CheckWeaponPartDelivery(int weapontype, WeaponPart.WeaponPartType weaponpart, int stage)
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Try to check weapon part delivery");

            ISFSObject param = new SFSObject();
            param.PutInt("weapontype", weapontype);
            param.PutInt("parttype", (int)weaponpart);
            param.PutInt("partstage", stage);

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.checkweaponpartdelivery), param);
            smartFox.Send(request);
        }
    }

    /// <summary>
    /// Uses the same weapontype/parttype/partstage triple as the other weapon part requests.
    /// </summary>
    public void InstallWeaponPart(int weapontype, WeaponPart.WeaponPartType weaponpart, int stage)
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Try to install weapon part");

            ISFSObject param = new SFSObject();
            param.PutInt("weapontype", weapontype);
            param.PutInt("parttype", (int)weaponpart);
            param.PutInt("partstage", stage);

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.installweaponpart), param);
            smartFox.Send(request);
        }
    }

    /// <summary>
    /// Sends only the weapon type. Which upgrade is applied is left to the server.
    /// </summary>
    public void SmartRifleUpgrade(int type)
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("SmartRifleUpgrade");
            ISFSObject param = new SFSObject();
            param.PutInt("weapontype", type);

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.smart_rifle_upgrade), param);
            smartFox.Send(request);
        }
    }

    /// <summary>
    /// First of four whole-weapon requests (buy, force delivery, check delivery, install), each
    /// sending just weapontype.
    /// </summary>
    public void BuyWeapon(int type)
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Try to buying weapon");
            
            ISFSObject param = new SFSObject();
            param.PutInt("weapontype", type);

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.buyweapon), param);
            smartFox.Send(request);
        }
    }

    /// <summary>
    /// Same single-int payload as BuyWeapon. Only the request name differs.
    /// </summary>
    public void ForceWeaponDelivery(int type)
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Try to force weapon delivery");

            ISFSObject param = new SFSObject();
            param.PutInt("weapontype", type);

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.forceweapondelivery), param);
            smartFox.Send(request);
        }
    }

    /// <summary>
    /// Delivery check for a whole weapon, sent through smartFox with no room.
    /// </summary>
    public void CheckWeaponDelivery(int type)
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Try to checkdelivery");

            ISFSObject param = new SFSObject();
            param.PutInt("weapontype", type);

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.checkweapondelivery), param);
            smartFox.Send(request);
        }

    }

    /// <summary>
    /// Installs the weapon type named by the argument. Nothing local changes until the server
    /// replies.
    /// </summary>
    public void InstallWeapon(int type)
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Try to install weapon");

            ISFSObject param = new SFSObject();
            param.PutInt("weapontype", type);

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.installweapon), param);
            smartFox.Send(request);
        }
    }

    /// <summary>
    /// Helmet counterpart of SmartRifleUpgrade, keyed by helmettype.
    /// </summary>
    public void SmartHelmetUpgrade(int type)
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("SmartHelmetUpgrade");
            ISFSObject param = new SFSObject();
            param.PutInt("helmettype", type);

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.smart_helmet_upgrade), param);
            smartFox.Send(request);
        }
    }

    /// <summary>
    /// First of four whole-helmet requests mirroring the weapon ones, each sending just helmettype.
    /// </summary>
    public void BuyHelmet(int type)
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Try to buying helmet");

            ISFSObject param = new SFSObject();
            param.PutInt("helmettype", type);

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.buyhelmet), param);
            smartFox.Send(request);
        }
    }

    /// <summary>
    /// Same helmettype payload as BuyHelmet. Only the request name differs.
    /// </summary>
    public void ForceHelmetDelivery(int type)
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Try to force helmet delivery");

            ISFSObject param = new SFSObject();
            param.PutInt("helmettype", type);

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.forcehelmetdelivery), param);
            smartFox.Send(request);
        }
    }

    /// <summary>
    /// Helmet delivery check. Sent with no room, always through smartFox.
    /// </summary>
    public void CheckHelmetDelivery(int type)
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Try to checkdelivery helmet");

            ISFSObject param = new SFSObject();
            param.PutInt("helmettype", type);

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.checkhelmetdelivery), param);
            smartFox.Send(request);
        }
    }

    /// <summary>
    /// Installs the helmet type. The payload is the single helmettype int.
    /// </summary>
    public void InstallHelmet(int type)
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Try to install helmet");

            ISFSObject param = new SFSObject();
            param.PutInt("helmettype", type);

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.installhelmet), param);
            smartFox.Send(request);
        }
    }

    /// <summary>
    /// Sets the first nickname and flag. startGame goes out as an int: 1 for true, 0 for false.
    /// </summary>
    public void SetupNicknameAndFlag(string nickname, int flag, bool startGame)
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Try to setup nickname an flag");

            ISFSObject param = new SFSObject();
            param.PutUtfString("nickname", nickname);
            param.PutInt("flag", flag);
            param.PutInt("startGame", startGame ? 1 : 0);
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.setupnicknameandflag), param);
            smartFox.Send(request);

            // The local start name is set as soon as the request is sent, before any server
            // confirmation. If the server rejects the name, the local value still holds the new
            // one.
            SAUser.PLAYER_START_NAME = nickname;

            // Marks the profile for refresh, so readers of this flag rebuild it with the new name.
            PlayerProfile.need_refresh = true;
        }
    }

    /// <summary>
    /// Changes nickname, flag and avatar, then updates local SAUser fields at once, without waiting
    /// for the server.
    /// </summary>
    public void ChangeProfileData(string nickname, int flag, int avatar)
    {
        if (_isLogged)
        {
            ISFSObject param = new SFSObject();
            param.PutUtfString("nickname", nickname);
            param.PutInt("flag", flag);
            param.PutInt("avatar", avatar);
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.change_profile_data), param);
            smartFox.Send(request);

            // free_rename drops by one on every call. It is not checked here and not tied to
            // whether the nickname actually changed.
            SAUser.free_rename--;
            SAUser.flag_id = flag;
            // The region flag is copied from the chosen flag, so both hold the same id after this
            // call.
            SAUser.flag_region_id = SAUser.flag_id;
            SAUser.PLAYER_NAME = nickname;
            SAUser.avatar_id = avatar;

        }
    }

    /// <summary>
    /// Sends an empty payload with no room. The request name alone identifies the action.
    /// </summary>
    public void StaminaDonate()
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Try to donate stamina");

            ISFSObject param = new SFSObject();

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.staminadonate), param);
            smartFox.Send(request);
        }
    }

    /// <summary>
    /// Sends two requests. staminadonate goes with no room through smartFox, then donate_and_replay
    /// goes with the room through the match route.
    /// </summary>
    public void StaminaDonateAndReplay()
    {
        if (_isLogged)
        {
            ISFSObject param = new SFSObject();

            // The same empty param object is reused for both requests.
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.staminadonate), param);
            smartFox.Send(request);

            Sfs2X.Entities.Room room = smartFox.LastJoinedRoom;
            // With no joined room only the stamina donation is sent. Unlike LookAtEnemy and Fire,
            // a room named "default" is not filtered out.
            if (room == null)
                return;
            request = new ExtensionRequest(RequestToString(ExtensionRequests.donate_and_replay), param, room);
            (SniperArena.MULTI_SERVER ? gameFox : smartFox).Send(request);
        }
    }

    /// <summary>
    /// Asks the server to check a hit on a named opponent. Client time is in UTC milliseconds, and
    /// bullet travel time is passed unchanged as a double.
    /// </summary>
    public void CheckHit(string enemyName, double bulletmovingtime)
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Check hit to player " + enemyName);

            ISFSObject param = new SFSObject();
            param.PutUtfString("playertarget", enemyName);
            param.PutLong("clienttime", Util.GetUTCUnixTimeMSecs());
            param.PutDouble("bulletmovingtime", bulletmovingtime);

            Sfs2X.Entities.Room room = smartFox.LastJoinedRoom;
            // Only a null room stops the send. The "default" room check used by Fire is absent
            // here, so the request is sent from any joined room.
            if (room == null)
                return;
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.checkhit), param, room);
            (SniperArena.MULTI_SERVER ? gameFox : smartFox).Send(request);
        }
    }

    /// <summary>
    /// Empty payload bound to the current room. Any reload result comes back as a server event.
    /// </summary>
    public void CheckReload()
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Check Weapon Reload");

            ISFSObject param = new SFSObject();
            Sfs2X.Entities.Room room = smartFox.LastJoinedRoom;
            if (room == null)
                return;
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.checkreload), param, room);
            (SniperArena.MULTI_SERVER ? gameFox : smartFox).Send(request);
        }
    }

    /// <summary>
    /// Empty room-bound request asking whether respawn is allowed.
    /// </summary>
    public void CheckRespawn()
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Check Player Respawn");

            ISFSObject param = new SFSObject();
            Sfs2X.Entities.Room room = smartFox.LastJoinedRoom;
            if (room == null)
                return;
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.checkrespawn), param, room);
            (SniperArena.MULTI_SERVER ? gameFox : smartFox).Send(request);
        }
    }

    /// <summary>
    /// Empty room-bound request to respawn without waiting, routed like the other match requests.
    /// </summary>
    public void ForceRespawn()
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Try force respawn");

            ISFSObject param = new SFSObject();
            Sfs2X.Entities.Room room = smartFox.LastJoinedRoom;
            if (room == null)
                return;
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.forcerespawn), param, room);
            (SniperArena.MULTI_SERVER ? gameFox : smartFox).Send(request);
        }
    }

    /// <summary>
    /// Sends the given player name under the key "playername", bound to the current room.
    /// </summary>
    public void CheckPlayerForStayInGame(string playername)
    {
        if (_isLogged)
        {
            ISFSObject param = new SFSObject();
			param.PutUtfString("playername", playername);

            Sfs2X.Entities.Room room = smartFox.LastJoinedRoom;
            if (room == null)
                return;
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.checkstayplayeringame), param, room);
            (SniperArena.MULTI_SERVER ? gameFox : smartFox).Send(request);
        }
    }

    /// <summary>
    /// Empty room-bound request. Statistics come back through a separate server event.
    /// </summary>
    public void UpdateGameStatistic()
    {
        if (_isLogged)
        {
            ISFSObject param = new SFSObject();

            Sfs2X.Entities.Room room = smartFox.LastJoinedRoom;
            if (room == null)
                return;
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.updategamestatistic), param, room);
            (SniperArena.MULTI_SERVER ? gameFox : smartFox).Send(request);
        }
    }

    /// <summary>
    /// Tells the server the player leaves the match. Nothing local is cleared here.
    /// </summary>
    public void ForceLeaveGame()
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Try to leave from game");

            ISFSObject param = new SFSObject();

            Sfs2X.Entities.Room room = smartFox.LastJoinedRoom;
            if (room == null)
                return;
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.forceleavegame), param, room);
            (SniperArena.MULTI_SERVER ? gameFox : smartFox).Send(request);
        }
    }

    /// <summary>
    /// Empty room-bound vote. The same call is sent on each invocation, with no guard against
    /// repeats.
    /// </summary>
    public void VoteForReplay()
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Try to vote for replay");

            ISFSObject param = new SFSObject();
            Sfs2X.Entities.Room room = smartFox.LastJoinedRoom;
            if (room == null)
                return;
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.voteforreplay), param, room);
            (SniperArena.MULTI_SERVER ? gameFox : smartFox).Send(request);
        }
    }

    /// <summary>
    /// Debug request with an empty payload. It needs a joined room but is always sent through
    /// smartFox, even when MULTI_SERVER is set.
    /// </summary>
    public void KillMe()
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Try to kill myself. Cheat");

            ISFSObject param = new SFSObject();
            Sfs2X.Entities.Room room = smartFox.LastJoinedRoom;
            if (room == null)
                return;
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.killme), param, room);
            smartFox.Send(request);
        }
    }

    /// <summary>
    /// Empty body: calling it sends nothing and has no effect.
    /// </summary>
    public void CheckLevelUp(int level)
    {
    }

    /// <summary>
    /// Empty body, like CheckLevelUp: no request is sent.
    /// </summary>
    public void CheckRankpointsUp(int index)
    {
    }

    /// <summary>
    /// Empty payload with no room. Any balance update arrives as a server event.
    /// </summary>
    public void CheckMoney()
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Try to check money");

            ISFSObject param = new SFSObject();

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.checkmoney), param);
            smartFox.Send(request);
        }
    }

    /// <summary>
    /// Sends the language as an int under the key "language".
    /// </summary>
    public void SaveLanguage(int lang)
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Try to save language");

            ISFSObject param = new SFSObject();
            param.PutInt("language", lang);

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.savelanguage), param);
            smartFox.Send(request);
        }
    }

    //Send chat region
    public void SaveChatRegion(int lang)
    {
        // The argument is named lang but is sent under the key "region", with the chat_region
        // request name.
        if (_isLogged)
        {
            ISFSObject param = new SFSObject();
            param.PutInt("region", lang);

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.chat_region), param);
            smartFox.Send(request);
        }
    }

    /// <summary>
    /// Empty payload. The server identifies the player from the logged-in session, not from
    /// anything sent here.
    /// </summary>
    public void FacebookLogin()
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Try to facebook socket server login");

            ISFSObject param = new SFSObject();

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.facebooklogin), param);
            smartFox.Send(request);
        }
    }

    /// <summary>
    /// email and fb_id are sent as UTF strings under the keys "email" and "id".
    /// </summary>
    public void UpdateFacebookData(string email, string fb_id)
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Try to facebook update data");
            ISFSObject param = new SFSObject();
            param.PutUtfString("email", email);
            param.PutUtfString("id", fb_id);

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.facebookupdate), param);
            smartFox.Send(request);
        }
    }

    /// <summary>
    /// Sends facebookstamina twice: first with no room through smartFox, then with the room through
    /// the match route.
    /// </summary>
    public void FacebookStamina()
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Try to facebook stamina restore");

            ISFSObject param = new SFSObject();

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.facebookstamina), param);
            smartFox.Send(request);
            Sfs2X.Entities.Room room = smartFox.LastJoinedRoom;
            // Outside a room, only the first, room-less request is sent.
            if (room == null)
                return;
            request = new ExtensionRequest(RequestToString(ExtensionRequests.facebookstamina), param, room);
            (SniperArena.MULTI_SERVER ? gameFox : smartFox).Send(request);
        }
    }

    /// <summary>
    /// Sends the purchased item's sku string for the server to check. No receipt or token is
    /// included.
    /// </summary>
    public void CheckAndroidPurchase(string sku)
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Try to check android purchase");

            ISFSObject param = new SFSObject();
            param.PutUtfString("sku", sku);
            
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.checkandroidpurchase), param);
            smartFox.Send(request);
        }

    }

    /// <summary>
    /// Global rating request. area is sent as-is under "area".
    /// </summary>
    public void GetRatings(int area)
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Try to get ratings, area " + area);

            ISFSObject param = new SFSObject();
            param.PutInt("area", area);

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.getratings), param);
            smartFox.Send(request);
        }
    }

    /// <summary>
    /// Same payload as GetRatings, but uses the friends_get_rating request name. It also logs the
    /// same message, so logs cannot tell the two apart.
    /// </summary>
    public void FriendsGetRatings(int area)
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Try to get ratings, area " + area);

            ISFSObject param = new SFSObject();
            param.PutInt("area", area);

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.friends_get_rating), param);
            smartFox.Send(request);
        }
    }

    /// <summary>
    /// Squad version of the rating request, with the same "area" payload and log text as
    /// GetRatings.
    /// </summary>
    public void SquadGetRatings(int area)
    {
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Try to get ratings, area " + area);

            ISFSObject param = new SFSObject();
            param.PutInt("area", area);

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.squad_get_rating), param);
            smartFox.Send(request);
        }
    }

    /// <summary>
    /// Empty payload with no room. The request name alone selects the cup rating.
    /// </summary>
    public void CupGetRatings()
    {
        if (_isLogged)
        {
            ISFSObject param = new SFSObject();

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.get_cup_rating), param);
            smartFox.Send(request);
        }
    }

    //Chat in game
    public void GameChat(int wordid)
    {
        // Sends a chat word by its id rather than free text, bound to the current room.
        if (_isLogged)
        {
            if (SniperArena.SOCKET_DEBUGMODE)
                Debug.Log("Chat word request");
            ISFSObject param = new SFSObject();
            Sfs2X.Entities.Room room = smartFox.LastJoinedRoom;
            if (room == null)
                return;
            // wordid is added only after the room check passes. With no room nothing is built
            // further and nothing is sent.
            param.PutInt("wordid", wordid);
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.gamechat), param, room);
            (SniperArena.MULTI_SERVER ? gameFox : smartFox).Send(request);
        }
    }
}
