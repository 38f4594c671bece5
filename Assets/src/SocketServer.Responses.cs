/*
 * Turns each server extension response from a SmartFoxServer connection into updates of the
 * client's static game state and into C# event notifications. The incoming event's "cmd" string is
 * parsed into an ExtensionResponses value and its "params" object becomes responseData, which a
 * single large switch then reads with typed getters. Most branches first copy fields into shared
 * static state (SAUser, Weapons, Helmets, War, ChatRoom, ServerData, Contracts and others) and
 * then raise a matching event, but only when that event has subscribers. Many in-battle branches
 * are ignored until SAUser.user_loaded is set, and the user_team branch is where this handler sets
 * it. Branches that change state before raising their event let subscribers read the new values,
 * while a few raise the event first and update afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities.Data;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Http;
using Sfs2X.Requests;
using Sfs2X.Util;
using Facebook.Unity;


using UnityEngine.SceneManagement;

public partial class SocketServer : MonoBehaviour
{
    /// <summary>
    /// Handles one extension response. It returns early when the command name is not an
    /// ExtensionResponses member, and otherwise runs exactly one switch branch. The branch decides
    /// whether to touch shared state, which events to raise and in what order.
    /// </summary>
    public void OnExtensionResponse  (BaseEvent evt)
    {
        // Declared outside the try so the parsed value is still in scope for the switch after the
        // catch block has returned on failure.
        ExtensionResponses cmd;
        try
        {
            // The two-argument Enum.Parse is case-sensitive, so "Error" does not match error. It
            // also accepts numeric strings: "3" yields the member whose underlying value is 3, or
            // an undefined value that then falls to the default branch.
            cmd = (ExtensionResponses)Enum.Parse(typeof(ExtensionResponses), (string)evt.Params["cmd"]);
        }
        catch(Exception)
        {
            // The catch swallows any parse exception, including a null or empty cmd. It logs the
            // raw command text and drops the message without raising OnError.
            Debug.LogWarning((string)evt.Params["cmd"] + " not found");
            return;
        }
        // The cast to SFSObject sits outside the try. A params value of another type therefore
        // throws out of this handler instead of being logged and skipped.
        ISFSObject responseData = (SFSObject)evt.Params["params"];

            switch(cmd)
            {
                // Only reached for a server-sent error. Text and code are forwarded unchanged, and
                // nothing else in client state is reset here.
                case ExtensionResponses.error:
                    if(OnError != null)
                        OnError(responseData.GetUtfString("text"), responseData.GetInt("code"));
                    break;
                case ExtensionResponses.bonusspawn:
			        // Bonus, chat, kill and most combat messages that arrive before user_team has
			        // marked the user as loaded are dropped silently rather than queued.
			        if(SAUser.user_loaded)
			        {
				        if (SniperArena.SOCKET_DEBUGMODE)
					        Debug.Log("Bonus spawn");
        				
				        // This null check recurs in every branch, so a response with no subscriber
				        // still updates any state its branch writes and simply skips the
				        // notification.
				        if(OnBonusSpawned != null)
					        OnBonusSpawned(responseData);
			        }
			        break;
		        case ExtensionResponses.bonushit:
			        if(SAUser.user_loaded)
			        {
				        if (SniperArena.SOCKET_DEBUGMODE)
					        Debug.Log("Check bonus hit response");
        				
				        if(OnBonusHited != null)
					        OnBonusHited(responseData);
			        }
			        break;
		        case ExtensionResponses.gamechat:
			        if(SAUser.user_loaded)
			        {
				        if (SniperArena.SOCKET_DEBUGMODE)
					        Debug.Log ("GameChat response");
					
				        if(OnGameChat != null)
					        OnGameChat(responseData);
			        }
			        break;
                case ExtensionResponses.ratingreward:
			        // ToString("g") prints the enum member name, or the plain number when the
			        // money type code is not a defined member.
			        if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log("Ratingreward response. Money: " + ((Money.MoneyTypes)responseData.GetInt("moneytype")).ToString("g") + ", value: " + responseData.GetInt("value"));
				
			        if(OnRatingReward != null)
				        OnRatingReward((Money.MoneyTypes)responseData.GetInt("moneytype"), responseData.GetInt("value"));
			        break;
                case ExtensionResponses.squad_reward:
			        // The squad, platoon, tournament, alliance and territories rewards all follow
			        // the rating reward pattern but never log, even in socket debug mode.
			        if(OnSquadReward != null)
				        OnSquadReward((Money.MoneyTypes)responseData.GetInt("moneytype"), responseData.GetInt("value"));
			        break;
                case ExtensionResponses.platoon_reward:
			        if(OnPlatoonReward != null)
				        OnPlatoonReward((Money.MoneyTypes)responseData.GetInt("moneytype"), responseData.GetInt("value"));
			        break;
                case ExtensionResponses.tournament_reward:
			        if(OnTournamentReward != null)
				        OnTournamentReward((Money.MoneyTypes)responseData.GetInt("moneytype"), responseData.GetInt("value"));
			        break;
                case ExtensionResponses.alliance_reward:
			        if(OnAllianceReward != null)
				        OnAllianceReward((Money.MoneyTypes)responseData.GetInt("moneytype"), responseData.GetInt("value"));
			        break;
                case ExtensionResponses.territories_reward:
			        if(OnTerritoriesReward != null)
				        OnTerritoriesReward((Money.MoneyTypes)responseData.GetInt("moneytype"), responseData.GetInt("value"));
			        break;
                // Personal and squad league changes carry only the new league number. Both
                // branches log the same "change league" text, so the debug log cannot tell them
                // apart.
                case ExtensionResponses.change_league:
                        if(SniperArena.SOCKET_DEBUGMODE)
                            Debug.Log("change league");

                        if(OnChangeLeague != null)
                            OnChangeLeague(responseData.GetInt("league"));
                        break;
				case ExtensionResponses.squad_change_league:
                        if(SniperArena.SOCKET_DEBUGMODE)
                            Debug.Log("change league");

                        if(OnSquadChangeLeague != null)
                            OnSquadChangeLeague(responseData.GetInt("league"));
                        break;
                case ExtensionResponses.specialreward:
			        if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log("Specialreward response. Money: " + ((Money.MoneyTypes)responseData.GetInt("moneytype")).ToString("g") + ", value: " + responseData.GetInt("value"));
				
			        // Rewards whose money type code is 4 are not forwarded, although they are
			        // still logged in debug mode. Every other code reaches OnSpecialReward.
			        if(OnSpecialReward != null && responseData.GetInt ("moneytype") != 4)
				        OnSpecialReward((Money.MoneyTypes)responseData.GetInt("moneytype"), responseData.GetInt("value"));
			        break;
                // Unlike specialreward, this variant reads value as a long and applies no money
                // type filter. The int passed in the branch above converts implicitly to the same
                // parameter type.
                case ExtensionResponses.specialreward1:
			        if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log("Specialreward response. Money: " + ((Money.MoneyTypes)responseData.GetInt("moneytype")).ToString("g") + ", value: " + responseData.GetLong("value"));
				
			        if(OnSpecialReward != null)
				        OnSpecialReward((Money.MoneyTypes)responseData.GetInt("moneytype"), responseData.GetLong("value"));
			        break;
			    // Returned war bids arrive through the same money-type-and-value shape as rewards,
			    // but go to their own event.
			    case ExtensionResponses.war_bid_returned:
			        if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log("war_bid_returned response. Money: " + ((Money.MoneyTypes)responseData.GetInt("moneytype")).ToString("g") + ", value: " + responseData.GetInt("value"));
				
			        if(OnWarBidReturned != null)
				        OnWarBidReturned((Money.MoneyTypes)responseData.GetInt("moneytype"), responseData.GetInt("value"));
			        break;
                case ExtensionResponses.commander_promotion:
                        if(OnCommanderPromotion != null)
                            OnCommanderPromotion();
                        break;
                // The rating branches pass the raw "ratings" SFSArray through unparsed, so
                // subscribers decide how to read each entry.
                case ExtensionResponses.alltimeratings:
			        if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log("All time ratings response");
				
			        if(OnGetAllTimeRatings != null)
				        OnGetAllTimeRatings(responseData.GetSFSArray ("ratings"));
			        break;
                case ExtensionResponses.weekratings:
			        if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log("Week ratings response");
				
			        if(OnGetWeekRatings != null)
				        OnGetWeekRatings(responseData.GetSFSArray ("ratings"));
			        break;
                case ExtensionResponses.friendsalltimeratings:
			        if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log("All time ratings response");
				
			        if(OnGetFriendsAllTimeRatings != null)
				        OnGetFriendsAllTimeRatings(responseData.GetSFSArray ("ratings"));
			        break;
                case ExtensionResponses.friendsweekratings:
			        if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log("Week ratings response");
				
			        if(OnGetFriendsWeekRatings != null)
				        OnGetFriendsWeekRatings(responseData.GetSFSArray ("ratings"));
			        break;
                case ExtensionResponses.prevweekratings:
			        if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log("Prev week ratings response");
				
			        if(OnGetPrevWeekRatings != null)
				        OnGetPrevWeekRatings(responseData.GetSFSArray ("ratings"));
			        break;
                case ExtensionResponses.leagueratings:
			        if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log("league ratings response");
				
			        if(OnGetLeagueRatings != null)
				        OnGetLeagueRatings(responseData.GetSFSArray ("ratings"));
			        break;
                case ExtensionResponses.championratings:
			        if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log("league ratings response");
				
			        if(OnGetChampionRatings != null)
				        OnGetChampionRatings(responseData.GetSFSArray ("ratings"));
			        break;
				// Region and chat region ratings skip the debug log that the other rating branches
				// write.
				case ExtensionResponses.region_rating:
					if(OnGetRegionRatings != null)
						OnGetRegionRatings(responseData.GetSFSArray ("ratings"));
				break;
				case ExtensionResponses.chat_region_rating:
					if(OnGetChatRegionRatings != null)
						OnGetChatRegionRatings(responseData.GetSFSArray ("ratings"));
				break;
                case ExtensionResponses.joinedtogame:
                        if (SniperArena.SOCKET_DEBUGMODE)
                            Debug.Log("Joined to game status: " + (responseData.GetBool("success") ? "success" : "fail"));

                        if (OnJoinedToGame != null)
                            OnJoinedToGame(responseData.GetBool("success"));
                        break;
                // The size shown in this log comes from a separate read of the "players" array,
                // guarded by its own ONMAPPLAYERS_DEBUGMODE flag rather than the general socket
                // flag.
                case ExtensionResponses.onmapplayers:
			        if (SniperArena.ONMAPPLAYERS_DEBUGMODE)
				        Debug.Log("On map players response, size: " + responseData.GetSFSArray ("players").Size ());
				
			        if(OnMapPlayers != null)
				        OnMapPlayers(responseData.GetSFSArray ("players"));
			        break;
                case ExtensionResponses.ammolevel:
                        // The three static levels are overwritten together with no subscriber
                        // event. Code that needs the new values has to read AmmoLevel after this
                        // message arrives.
                        AmmoLevel.AMMOLEVEL = responseData.GetInt("AMMOLEVEL");
                        AmmoLevel.WEAPONLEVEL = responseData.GetInt("WEAPONLEVEL");
                        AmmoLevel.HELMETLEVEL = responseData.GetInt("HELMETLEVEL");

                        // Logged unconditionally, outside any debug flag.
                        Debug.Log("Weapon lvl: " + AmmoLevel.WEAPONLEVEL);
                        break;
                case ExtensionResponses.androidpurchasesuccess:
			        if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log("Android purchase success");
				
			        // The event is raised before the boosters and tuning rewards below are
			        // replaced. Subscribers running inside it still see the pre-purchase values.
			        if(OnAndroidPurchaseSuccess != null)
				        OnAndroidPurchaseSuccess();
					
					// The stored booster array is replaced by the server's array as a whole rather
					// than merged entry by entry.
					SAUser.boosters = responseData.GetIntArray("boosters");

                    ServerData.tuning_rewards = responseData.GetSFSArray ("tuningrewards");
                    Debug.Log("Tuning rewards updated");

			        foreach (ISFSObject purchaseData in responseData.GetSFSArray("purchases")) 
			        {
			        }
			        break;
                case ExtensionResponses.kill:
			        if (SAUser.user_loaded)
			        {
				        if (SniperArena.SOCKET_DEBUGMODE)
					        Debug.Log("Remove statistic player");
				
				        if(OnKill != null)
					        OnKill(responseData);
			        }
			        break;
		        case ExtensionResponses.removestatisticplayer:
			        if(SAUser.user_loaded)
			        {
				        if (SniperArena.SOCKET_DEBUGMODE)
					        Debug.Log("Remove statistic player");
				
				        if(OnRemoveStatisticPlayer != null)
					        OnRemoveStatisticPlayer(responseData);
			        }
			        break;
		        case ExtensionResponses.addstatisticplayer:
        			if(SAUser.user_loaded)
        			{
        				// The respawn cost is taken only from the entry whose name matches this
        				// device's id. Entries for other players still reach OnAddStatisticPlayer.
        				if(responseData.GetUtfString("name") == SAUser.DEVICE_ID)
				        {					
					        SAUser.respawn_cost = responseData.GetInt("cost");
				        }
        				
				        if (SniperArena.SOCKET_DEBUGMODE)
					        Debug.Log("Add statistic player");
				
				        if(OnAddStatisticPlayer != null)
					        OnAddStatisticPlayer(responseData);
			        }
			        break;
			    // Purchase of a camo only produces a debug log. No weapon state changes here.
			    case ExtensionResponses.weaponcamobuyed:
			        if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log("Weapon camo buyed " + responseData.GetInt("camotype").ToString("g"));
			        break;
			    case ExtensionResponses.weaponcamoremoved:
			        if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log("Weapon camo removed ");

                    // The camo is cleared on whichever weapon is active now, without checking that
                    // the message refers to that weapon.
                    Weapon weapon_active = Weapons.GetActiveWeapon();

                    // When camo_type is already 0 nothing is changed and RecaculateAttributes is
                    // not called, so a repeated removal message does no extra work.
                    if (weapon_active.camo_type != 0)
                    {
                        weapon_active.camo_type = 0;
                        weapon_active.camo_leftuses = 0;

                        // Attributes are recalculated only after both camo fields are reset, so
                        // the result reflects an uncamouflaged weapon.
                        Weapons.RecaculateAttributes(weapon_active);
                        Debug.Log("Camo removed");
                    }
			        break;
				case ExtensionResponses.tuningbuyed:
                    Debug.Log("Tuning buyed: tuning_group: " + responseData.GetInt("tuning_group") + " item_type: " + responseData.GetInt("item_type") + " tuning_type: " + responseData.GetInt("tuning_type"));

                    // No local equipment state is changed for a purchase. Only the group, item
                    // type and tuning type are forwarded, with the group cast to
                    // Tunings.TuningGroups.
                    if (OnTuningBuyed != null)
                        OnTuningBuyed((Tunings.TuningGroups)responseData.GetInt("tuning_group"), responseData.GetInt("item_type"), responseData.GetInt("tuning_type"));
			    break;
                case ExtensionResponses.tuningremoved:

                // The group integer is cast without validation. A value that matches none of the
                // four cases below passes through the inner switch with no effect.
                Tunings.TuningGroups tuning_group = (Tunings.TuningGroups)responseData.GetInt("tuning_group");

                switch (tuning_group)
                {
                    // Each case body is wrapped in its own braces so the same local variable names
                    // can be reused across cases.
                    case Tunings.TuningGroups.WeaponCamo:
                    {
                        Weapon weapon_active1 = Weapons.GetActiveWeapon();

                        if (weapon_active1.camo_type != 0)
                        {
                            weapon_active1.camo_type = 0;
                            weapon_active1.camo_leftuses = 0;

                            Weapons.RecaculateAttributes(weapon_active1);
                            Debug.Log("Camo removed");
                        }
                    }
                    break;
                    // Handling removal mirrors camo removal but resets handling_type and
                    // handling_leftuses, again only when a handling tuning is present.
                    case Tunings.TuningGroups.WeaponHandling:
                        {
                            Weapon weapon_active1 = Weapons.GetActiveWeapon();

                            if (weapon_active1.handling_type != 0)
                            {
                                weapon_active1.handling_type = 0;
                                weapon_active1.handling_leftuses = 0;

                                Weapons.RecaculateAttributes(weapon_active1);
                                Debug.Log("Handling removed");
                            }
                        }
                        break;
                    // The helmet cases act on the currently active helmet and use
                    // Helmets.RecaculateAttributes, the counterpart of the weapon recalculation.
                    case Tunings.TuningGroups.HelmetCamo:
                        {
                            Helmet helmet_active = Helmets.GetActiveHelmet();

                            if (helmet_active.camo_type != 0)
                            {
                                helmet_active.camo_type = 0;
                                helmet_active.camo_leftuses = 0;

                                Helmets.RecaculateAttributes(helmet_active);
                                Debug.Log("Camo removed");
                            }
                        }
                        break;
                    case Tunings.TuningGroups.HelmetAero:
                        {
                            Helmet helmet_active = Helmets.GetActiveHelmet();

                            if (helmet_active.aero_type != 0)
                            {
                                helmet_active.aero_type = 0;
                                helmet_active.aero_leftuses = 0;

                                Helmets.RecaculateAttributes(helmet_active);
                                Debug.Log("Aero removed");
                            }
                        }
                        break;
                }

			    // This break ends the outer tuningremoved case. The break inside each inner case
			    // only leaves the nested switch.
			    break;
                case ExtensionResponses.facebookreward:
			        if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log("Facebook reward");
				
			        if (OnFacebookReward != null)
				        OnFacebookReward();
			        break;
		        case ExtensionResponses.rankpointsuped:
                        // A BattleResults.Reward is built from the whole response only when a
                        // subscriber exists, so parsing costs nothing otherwise.
                        if(OnRankpointsUp != null)
                            OnRankpointsUp(new BattleResults.Reward(responseData));
                        break;
		        case ExtensionResponses.leveluped:
                        if(OnLevelUp != null)
                            OnLevelUp(new BattleResults.Reward(responseData));
                            break;
                case ExtensionResponses.popup_new_item:
                        // Calls MenuBattleResults directly with no subscriber check and no
                        // user_loaded gate, so it runs even before the user is loaded.
                        MenuBattleResults.OnNewItemOpened(responseData);
                    break;
                case ExtensionResponses.gamebattleresults:
			        if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log ("Battle results response");
					
			        if (OnBattleResults != null)
				        OnBattleResults(responseData);
			        break;
                case ExtensionResponses.onreloaderror:
			        if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log ("Reload error");
					
			        if (OnReloadError != null)
				        OnReloadError();
                    break;
                case ExtensionResponses.restartgame:
			        if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log("Restart game event");
                    // Restart, successful leave and game end all call UseTunings(1) on the active
                    // weapon and helmet before their event. Subscribers therefore see the
                    // equipment after that call.
                    Weapons.GetActiveWeapon().UseTunings(1);
                    Helmets.GetActiveHelmet().UseTunings(1);
                    if (OnRestartGame != null)
				        OnRestartGame();
			        break;
                case ExtensionResponses.gameplayend:
			        if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log("Game over, start voting");
				
			        if(OnGameplayEnd != null)
				        OnGameplayEnd();
			        break;
                case ExtensionResponses.voteTimerTick:
			        if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log("Vote timer tick " + responseData.GetInt("timer"));
				
			        // The vote countdown value is forwarded as received. This handler does no
			        // timing of its own.
			        if(OnVoteTimerTick != null)
				        OnVoteTimerTick(responseData.GetInt("timer"));
			        break;
                case ExtensionResponses.votedforreplay:
			        // Unlike the kill messages, replay votes are not gated on user_loaded. The
			        // respawn cost is updated only when the voter is this device.
			        if(responseData.GetUtfString("player") == SAUser.DEVICE_ID)
			        {
				        SAUser.respawn_cost = responseData.GetInt("cost");
			        }
        			
			        if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log("Replay vote player: " + responseData.GetUtfString("player"));
				
			        if(OnVotedReplay != null)
				        OnVotedReplay(responseData.GetUtfString("player"));
			        break;
                case ExtensionResponses.firstblood:
			        // The first blood, headshot, one hit kill, fast kill, assist and revenge
			        // branches share one shape: gated on user_loaded, then shooter, target and rp
			        // are forwarded.
			        if (SAUser.user_loaded)
			        {
				        if (SniperArena.SOCKET_DEBUGMODE)
					        Debug.Log("First blood! shooter: " + responseData.GetUtfString("shooter") + ", target: " + responseData.GetUtfString("target"));
				
				        if(OnFirstBlood != null)
					        OnFirstBlood(responseData.GetUtfString("shooter"), responseData.GetUtfString("target"), responseData.GetInt("rp"));
			        }
			        break;
		        case ExtensionResponses.headshoot:
			        if (SAUser.user_loaded)
			        {
				        if (SniperArena.SOCKET_DEBUGMODE)
					        Debug.Log("Headshot! shooter: " + responseData.GetUtfString("shooter") + ", target: " + responseData.GetUtfString("target"));
				
				        if(OnHeadshoot != null)
					        OnHeadshoot(responseData.GetUtfString("shooter"), responseData.GetUtfString("target"), responseData.GetInt("rp"));
			        }
			        break;
		        case ExtensionResponses.onehitkill:
			        if (SAUser.user_loaded)
			        {
				        if (SniperArena.SOCKET_DEBUGMODE)
					        Debug.Log("One hit kill! shooter: " + responseData.GetUtfString("shooter") + ", target: " + responseData.GetUtfString("target"));
				
				        if(OnOneHitKill != null)
					        OnOneHitKill(responseData.GetUtfString("shooter"), responseData.GetUtfString("target"), responseData.GetInt("rp"));
			        }
			        break;
		        case ExtensionResponses.combokill:
			        if (SAUser.user_loaded)
			        {
				        if (SniperArena.SOCKET_DEBUGMODE)
					        Debug.Log("Combokill! shooter: " + responseData.GetUtfString("shooter") + ", target: " + responseData.GetUtfString("target") + ", combo: " + responseData.GetInt("combo"));
				
				        // Combo kills add the combo count between target and rp, so this event
				        // takes one more argument than the other kill events.
				        if(OnComboKill != null)
					        OnComboKill(responseData.GetUtfString("shooter"), responseData.GetUtfString("target"), responseData.GetInt("combo"), responseData.GetInt("rp"));
			        }
			        break;
		        case ExtensionResponses.fastkiller:
			        if (SAUser.user_loaded)
			        {
				        if (SniperArena.SOCKET_DEBUGMODE)
					        Debug.Log("Fast killer! shooter: " + responseData.GetUtfString("shooter") + ", target: " + responseData.GetUtfString("target"));
				
				        if(OnFastKill != null)
					        OnFastKill(responseData.GetUtfString("shooter"), responseData.GetUtfString("target"), responseData.GetInt("rp"));
			        }
			        break;
		        case ExtensionResponses.killassist:
			        if (SAUser.user_loaded)
			        {
				        if (SniperArena.SOCKET_DEBUGMODE)
					        Debug.Log("Kill assist! shooter: " + responseData.GetUtfString("shooter") + ", target: " + responseData.GetUtfString("target"));
				
				        if(OnAssistKill != null)
					        OnAssistKill(responseData.GetUtfString("shooter"), responseData.GetUtfString("target"), responseData.GetInt("rp"));
			        }
			        break;
		        case ExtensionResponses.revengekill:
			        if (SAUser.user_loaded)
			        {
				        if (SniperArena.SOCKET_DEBUGMODE)
					        Debug.Log("Revenge! shooter: " + responseData.GetUtfString("shooter") + ", target: " + responseData.GetUtfString("target"));
				
				        if(OnRevengeKill != null)
					        OnRevengeKill(responseData.GetUtfString("shooter"), responseData.GetUtfString("target"), responseData.GetInt("rp"));
			        }
			        break;
                case ExtensionResponses.successleavedgame:
			        if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log("Success leave game");
                    Weapons.GetActiveWeapon().UseTunings(1);
                    Helmets.GetActiveHelmet().UseTunings(1);
                    if (OnSuccessLeavedGame != null)
				        OnSuccessLeavedGame();
			        break;
                case ExtensionResponses.statisticupdate:
			        if (SAUser.user_loaded)
			        {
				        if (SniperArena.SOCKET_DEBUGMODE)
					        Debug.Log("Geted battle statistic");
				
				        // The per-player statistics are passed as the raw "playersstatistic"
				        // array, without parsing.
				        if (OnUpdateStatistic != null)
					        OnUpdateStatistic(responseData.GetSFSArray("playersstatistic"));
			        }
			        break;
		        case ExtensionResponses.onplayerexit:
			        if (SAUser.user_loaded)
			        {
				        if (SniperArena.SOCKET_DEBUGMODE)
					        Debug.Log("Player name: " + responseData.GetUtfString ("playername") + " exit game");
				
				        if(OnEnemyExitRoom != null)
					        OnEnemyExitRoom(responseData.GetUtfString ("playername"));
			        }
			        break;
                case ExtensionResponses.stamina:
			        if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log("Stamina data, value: " + responseData.GetFloat("value") + ", lastusingtime: " + responseData.GetInt("lastusingtime") + ", facebooktime: " + responseData.GetInt("facebooktime"));
				
			        // Stamina value is read as a float while both timestamps are ints, and all
			        // three go to the event without being stored here.
			        if(OnStaminaUpdate != null)
				        OnStaminaUpdate(responseData.GetFloat("value"), responseData.GetInt("lastusingtime"), responseData.GetInt("facebooktime"));
			        break;
				case ExtensionResponses.helmetpartinstalled:
			        // The three fields are read once into locals and reused for the log, the local
			        // install and the event.
			        int helmettype = responseData.GetInt("helmettype");
			        int helmetparttype = responseData.GetInt("helmetparttype");
			        int helmetpartstage = responseData.GetInt("helmetpartstage");

            if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log("helmet " + helmettype + " installed part " + helmetparttype + " stage " + helmetpartstage);
				
                        // The helmet and its part are resolved from the type codes, and
                        // InstallStage runs before the event so subscribers see the part at its
                        // new stage.
                        Helmet helmet2 = Helmets.GetHelmetViaType(helmettype);
                        HelmetPart.HelmetPartType helmet_parttype2 = (HelmetPart.HelmetPartType)helmetparttype;
                        Helmets.InstallStage(helmet2, helmetpartstage, Helmets.GetPart(helmet2, helmet_parttype2));

			    if(OnHelmetPartInstalled != null)
				    OnHelmetPartInstalled(helmettype, helmetparttype, helmetpartstage);
			    break;
		        case ExtensionResponses.helmetpartbuyed:
			        if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log("helmet " + responseData.GetInt("helmettype") + " buyed part " + responseData.GetInt("helmetparttype") + " stage " + responseData.GetInt("helmetpartstage"));
				
			        if(OnHelmetPartBuyed != null)
				        OnHelmetPartBuyed(responseData.GetInt("helmettype"), responseData.GetInt("helmetparttype"), responseData.GetInt("helmetpartstage"));

			        // A bought helmet part changes no local state. Two events fire in fixed order,
			        // OnHelmetPartBuyed first and OnPostHelmetPartBuyed second.
			        if (OnPostHelmetPartBuyed != null)
				        OnPostHelmetPartBuyed(responseData.GetInt("helmettype"), responseData.GetInt("helmetparttype"), responseData.GetInt("helmetpartstage"));
			        break;
		        case ExtensionResponses.helmetpartdelivered:
			        int helmettype1 = responseData.GetInt("helmettype");
			        int helmetparttype1 = responseData.GetInt("helmetparttype");
			        int helmetpartstage1 = responseData.GetInt("helmetpartstage");

            if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log("helmet " + helmettype1 + " delivered part " + helmetparttype1 + " stage " + helmetpartstage1);
				
                        Helmet helmet = Helmets.GetHelmetViaType(helmettype1);
                        HelmetPart.HelmetPartType helmet_parttype = (HelmetPart.HelmetPartType)helmetparttype1;
                        // DeliveryStage takes the stage and the part only, unlike InstallStage,
                        // which also takes the helmet as its first argument.
                        Helmets.DeliveryStage(helmetpartstage1, Helmets.GetPart(helmet, helmet_parttype));

			        if(OnHelmetPartDelivered != null)
				        OnHelmetPartDelivered(helmettype1, helmetparttype1, helmetpartstage1);

			        if (OnPostHelmetPartDelivered != null)
				        OnPostHelmetPartDelivered(helmettype1, helmetparttype1, helmetpartstage1);
			        break;
                case ExtensionResponses.weaponpartinstalled:
			        int weapontype = responseData.GetInt("weapontype");
			        int weaponparttype = responseData.GetInt("weaponparttype");
			        int weaponpartstage = responseData.GetInt("weaponpartstage");

                    if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log("Weapon " + weapontype + " installed part " + weaponparttype + " stage " + weaponpartstage);
				
				        Weapon weapon = Weapons.GetWeaponViaType(weapontype);
				        WeaponPart.WeaponPartType weapon_parttype = (WeaponPart.WeaponPartType)weaponparttype;
				
				        // The weapon part is found with the instance method weapon.GetPart. The
				        // delivery branch below uses the static Weapons.GetPart for the same
				        // lookup.
				        Weapons.InstallStage(weapon, weaponpartstage, weapon.GetPart(weapon_parttype));
				
			        if(OnWeaponPartInstalled != null)
				        OnWeaponPartInstalled(weapontype, weaponparttype, weaponpartstage);
			        break;
		        case ExtensionResponses.weaponpartbuyed:
			        if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log("Weapon " + responseData.GetInt("weapontype") + " buyed part " + responseData.GetInt("weaponparttype") + " stage " + responseData.GetInt("weaponpartstage"));
				
			        // As with helmet parts, the plain event is raised before the post event, and
			        // no local weapon state is touched.
			        if(OnWeaponPartBuyed != null)
				        OnWeaponPartBuyed(responseData.GetInt("weapontype"), responseData.GetInt("weaponparttype"), responseData.GetInt("weaponpartstage"));

			        if (OnPostWeaponPartBuyed != null)
				        OnPostWeaponPartBuyed(responseData.GetInt("weapontype"), responseData.GetInt("weaponparttype"), responseData.GetInt("weaponpartstage"));
			        break;
		        case ExtensionResponses.weaponpartdelivered:
			        int weapontype1 = responseData.GetInt("weapontype");
			        int weaponparttype1 = responseData.GetInt("weaponparttype");
			        int weaponpartstage1 = responseData.GetInt("weaponpartstage");

            if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log("Weapon " + weapontype1 + " delivered part " + weaponparttype1 + " stage " + weaponpartstage1);
				
				        Weapon weapon1 = Weapons.GetWeaponViaType(weapontype1);
				        WeaponPart.WeaponPartType weapon_parttype1 = (WeaponPart.WeaponPartType)weaponparttype1;
				        // DeliveryStage runs before either delivery event, so both events observe
				        // the delivered stage.
				        Weapons.DeliveryStage(weaponpartstage1, Weapons.GetPart(weapon1, weapon_parttype1));
				
			        if(OnWeaponPartDelivered != null)
				        OnWeaponPartDelivered(weapontype1, weaponparttype1, weaponpartstage1);

			        if (OnPostWeaponPartDelivered != null)
				        OnPostWeaponPartDelivered(weapontype1, weaponparttype1, weaponpartstage1);
			        break;
		    case ExtensionResponses.helmetinstalled:
			    if (SniperArena.SOCKET_DEBUGMODE)
				    Debug.Log("helmet " + responseData.GetInt("helmettype") + " installed");
				
			    // The helmet is resolved from its type code and passed to InstallHelmet with no
			    // null check on the lookup result.
			    Helmet helmet_installed = Helmets.GetHelmetViaType(responseData.GetInt("helmettype"));
			    Helmets.InstallHelmet(helmet_installed);

			    if(OnHelmetInstalled != null)
				    OnHelmetInstalled(responseData.GetInt("helmettype"));
			    break;
		    case ExtensionResponses.helmetbuyed:
			        if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log("helmet " + responseData.GetInt("helmettype") + " buyed");
				
			        Helmet helmet_buyed = Helmets.GetHelmetViaType(responseData.GetInt("helmettype"));
			        // BuyHelmet is applied locally before OnHelmetBuyed, so subscribers see the
			        // helmet as already bought.
			        Helmets.BuyHelmet(helmet_buyed);

			        if(OnHelmetBuyed != null)
				        OnHelmetBuyed(responseData.GetInt("helmettype"));
			        break;
		        case ExtensionResponses.helmetdelivered:
			        if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log("helmet " + responseData.GetInt("helmettype") + " delivered");
				
			        Helmet helmet_delivered = Helmets.GetHelmetViaType(responseData.GetInt("helmettype"));
			        // DeliveryHelmet runs first and the tuning fields are assigned afterwards. The
			        // server's camo and aero values therefore win over anything DeliveryHelmet set
			        // on those fields.
			        Helmets.DeliveryHelmet(helmet_delivered);

			        helmet_delivered.camo_type = responseData.GetInt("camo_type");
			        helmet_delivered.camo_leftuses = responseData.GetInt("camo_leftuses");
			        helmet_delivered.aero_type = responseData.GetInt("aero_type");
			        helmet_delivered.aero_leftuses = responseData.GetInt("aero_leftuses");

			        if(OnHelmetDelivered != null)
				        OnHelmetDelivered(responseData.GetInt("helmettype"),
					        responseData.GetInt("camo_type"),
					        responseData.GetInt("camo_leftuses"),
					        responseData.GetInt("aero_type"),
					        responseData.GetInt("aero_leftuses"));
			        break;

                case ExtensionResponses.smart_helmet_upgrade_ok:
                        if (SniperArena.SOCKET_DEBUGMODE)
                            Debug.Log("smart_helmet_upgrade_ok");

                        // On a successful smart upgrade the helmet user data is replaced wholesale
                        // from the "jsonhelmetsuser" string array before subscribers are told.
                        Helmets.SetDataUser(responseData.GetUtfStringArray("jsonhelmetsuser"));

                        if (OnSmartHelmetUpgradeOk != null)
                            OnSmartHelmetUpgradeOk();
                        break;
                case ExtensionResponses.smart_helmet_upgrade_error:
                        // The error is always logged as a warning, whatever the debug flag, and no
                        // helmet data is changed.
                        Debug.LogWarning("smart_helmet_upgrade_error");
                        if (OnSmartHelmetUpgradeError != null)
                            OnSmartHelmetUpgradeError();
                        break;

                case ExtensionResponses.weaponinstalled:
                    if (SniperArena.SOCKET_DEBUGMODE)
                        Debug.Log("Weapon " + responseData.GetInt("weapontype") + " installed");

                    Weapon weapon_installed = Weapons.GetWeaponViaType(responseData.GetInt("weapontype"));
                    Weapons.InstallWeapon(weapon_installed);

                    // Two events fire after InstallWeapon, OnWeaponInstalled first and
                    // OnWeaponAfterInstalled second. Handlers that depend on others having run
                    // belong on the second.
                    if (OnWeaponInstalled != null)
                        OnWeaponInstalled(responseData.GetInt("weapontype"));
    				
    				if(OnWeaponAfterInstalled != null)
                        OnWeaponAfterInstalled(responseData.GetInt("weapontype"));
			        break;

                case ExtensionResponses.smart_rifle_upgrade_ok:
			        if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log("smart_rifle_upgrade_ok");

                    // Mirrors the smart helmet upgrade: weapon user data is replaced from
                    // "jsonweaponsuser" before OnSmartRifleUpgradeOk.
                    Weapons.SetDataUser(responseData.GetUtfStringArray("jsonweaponsuser"));
				
			        if(OnSmartRifleUpgradeOk != null)
				        OnSmartRifleUpgradeOk();
			        break;
		        case ExtensionResponses.smart_rifle_upgrade_error:
			        Debug.LogWarning("smart_rifle_upgrade_error");
			        if(OnSmartRifleUpgradeError != null)
				        OnSmartRifleUpgradeError();
			        break;

		        case ExtensionResponses.weaponbuyed:
                    if (SniperArena.SOCKET_DEBUGMODE)
                        Debug.Log("Weapon " + responseData.GetInt("weapontype") + " buyed");

                    Weapon weapon_buyed = Weapons.GetWeaponViaType(responseData.GetInt("weapontype"));
                    Weapons.BuyWeapon(weapon_buyed);
				
			        if(OnWeaponBuyed != null)
                        OnWeaponBuyed(responseData.GetInt("weapontype"));
			        break;

                case ExtensionResponses.weapondelivered:
                    if (SniperArena.SOCKET_DEBUGMODE)
                        Debug.Log("Weapon " + responseData.GetInt("weapontype") + " delivered");

			        Weapon weapon_delivered = Weapons.GetWeaponViaType(responseData.GetInt("weapontype"));
			        // DeliveryWeapon runs before camo and handling fields are overwritten from the
			        // response, so the server values are final.
			        Weapons.DeliveryWeapon(weapon_delivered);

			        weapon_delivered.camo_type = responseData.GetInt("camo_type");
			        weapon_delivered.camo_leftuses = responseData.GetInt("camo_leftuses");
			        weapon_delivered.handling_type = responseData.GetInt("handling_type");
			        weapon_delivered.handling_leftuses = responseData.GetInt("handling_leftuses");

                    if (OnWeaponDelivered != null)
				        OnWeaponDelivered(responseData.GetInt("weapontype"),
					        responseData.GetInt("camo_type"),
					        responseData.GetInt("camo_leftuses"),
					        responseData.GetInt("handling_type"),
					        responseData.GetInt("handling_leftuses"));
			        break;

                case ExtensionResponses.crystalsupdate:
                    if (SniperArena.SOCKET_DEBUGMODE)
                        Debug.Log("Crystals update event");
                    // The currency totals go only to subscribers and are not stored by this
                    // branch.
                    if (OnCrystalsUpdate != null)
                        OnCrystalsUpdate(responseData.GetInt("crystals"));
                    break;
                case ExtensionResponses.dollarsupdate:
                    if (SniperArena.SOCKET_DEBUGMODE)
                        Debug.Log("Dollars update event");
                    if (OnDollarsUpdate != null)
                        OnDollarsUpdate(responseData.GetInt("dollars"));
                    break;

                case ExtensionResponses.money_exp_update:
                    // The dollar and crystal events fire before experience, rank points and
                    // boosters are updated. Subscribers to those events still see the old
                    // experience and rank points.
                    if (OnDollarsUpdate != null)
                        OnDollarsUpdate(responseData.GetInt("dollars"));
                    if (OnCrystalsUpdate != null)
                        OnCrystalsUpdate(responseData.GetInt("crystals"));

                    Experience.Value = responseData.GetInt("experience");
                    // Rank points are read as a long while experience is an int.
                    Rankpoints.Value = responseData.GetLong("rp");

                    SAUser.boosters = responseData.GetIntArray("boosters");
                    break;
			
			    case ExtensionResponses.criticalerror:
			        Debug.LogWarning("Server send critical error. " + responseData.GetUtfString("error"));
			        // A critical error always forces an application reload after the warning, and
			        // no event is raised first.
			        ForceReloadApp();
			        break;

                case ExtensionResponses.gameend:
                    if (SniperArena.SOCKET_DEBUGMODE)
                        Debug.Log("Game exit event");
                    Weapons.GetActiveWeapon().UseTunings(1);
                    Helmets.GetActiveHelmet().UseTunings(1);
                    if (OnGameEnd != null)
                        OnGameEnd();
                    break;
                case ExtensionResponses.respawn:
			        // The nested ifs without braces mean the respawn is forwarded only when the
			        // user is loaded and a subscriber exists.
			        if(SAUser.user_loaded)
                    		if(OnRespawn != null)
                        		OnRespawn(responseData.GetUtfString("playername"), responseData.GetInt("spawnid"), responseData.GetSFSObject("adddata"));
			        break;

                case ExtensionResponses.takeDamage:
                    if (SAUser.user_loaded)
                    {

                        if (SniperArena.SOCKET_DEBUGMODE)
                            Debug.Log("Shooter " + responseData.GetUtfString("shooter") + " generate damage to: " + responseData.GetUtfString("target") + ", health: " + responseData.GetDouble("health"));

                        if (OnTakeDamage != null)
                            OnTakeDamage(responseData.GetUtfString("shooter"), responseData.GetUtfString("target"), responseData.GetDouble("health"), responseData.GetDouble("s_h"));
			        }
			        break;

                case ExtensionResponses.enemyFire:
                        if (SAUser.user_loaded)
                        {
                            if (SniperArena.SOCKET_DEBUGMODE)
                                Debug.Log("Shooter " + responseData.GetUtfString("playershooter") + " shoot at target: " + responseData.GetUtfString("playertarget") + ", with speed of bullet " + responseData.GetDouble("bulletspeed"));

                            if (OnEnemyFire != null)
                                OnEnemyFire(responseData);
                        }
                        break;

                case ExtensionResponses.enemyLookAtTarget:
                        if (SAUser.user_loaded)
                        {
                            // Look-at messages log under their own LOOKAT_DEBUGMODE flag, so they
                            // can be traced separately from other socket traffic.
                            if (SniperArena.LOOKAT_DEBUGMODE)
                                Debug.Log("Enemy " + responseData.GetUtfString("playersource") + " look at: " + responseData.GetUtfString("playertarget"));

                            if (OnEnemyLookAtTarget != null)
                                OnEnemyLookAtTarget(responseData.GetUtfString("playersource"), responseData.GetUtfString("playertarget"));
                        }
                        break;

                case ExtensionResponses.gameTimerTick:
                        if(SAUser.user_loaded)
                        {
                            if(SniperArena.GAMETIMER_DEBUGMODE)
                                Debug.Log("Game timer tick response, time " + responseData.GetInt("timer"));

                            if(OnGameTimerTick != null)
                                OnGameTimerTick(responseData.GetInt("timer"));

                            // A game pong is reported only while the timer is positive, pairing
                            // the stored gamePingTime with the current UTC time in milliseconds. A
                            // tick with timer 0 produces no pong.
                            if ((OnGamePong != null) && (responseData.GetInt("timer") > 0))
                                OnGamePong(gamePingTime, Util.GetUTCUnixTimeMSecs());
                        }
                        break;

                    case ExtensionResponses.pong:
                        if(OnPong != null)
                            OnPong(responseData.GetLong("clientTime"), responseData.GetLong("serverTime"));

                        // The online count is stored after OnPong runs, so pong subscribers still
                        // read the previous current_online.
                        SAUser.current_online = responseData.GetInt("online");
                        break;

                case ExtensionResponses.gameCreated:
                        // With no joined room the client loads the Menu scene, and the inner break
                        // leaves the case before LastJoinedRoom is dereferenced.
                        if(smartFox.LastJoinedRoom == null)
                        {
                            SceneManager.LoadScene("Menu");
                            break;
                        }

                        if(SniperArena.SOCKET_DEBUGMODE)
                            Debug.Log ("Created game: " + smartFox.LastJoinedRoom.Name);


                        // OnGameFinded(true) is raised only when the joined room is flagged as a
                        // game room.
                        if(smartFox.LastJoinedRoom.IsGame && OnGameFinded != null)
                                            OnGameFinded(true);

                        break;
                 case ExtensionResponses.userLoadGameResponse:
  			        if (SniperArena.SOCKET_DEBUGMODE)
				        Debug.Log("Game Load Response");

                        if(OnGameLoaded != null) 
                            			OnGameLoaded (responseData.GetUtfString ("playername"), responseData.GetInt ("spawnid"), responseData.GetSFSObject ("adddata"));

 			        break;
                 case ExtensionResponses.user_team:
                        // A name mismatch is only traced. The team is still applied and
                        // user_loaded is still set, which opens every branch gated on it.
                        if(responseData.GetUtfString("playername") != SAUser.DEVICE_ID)
                        {
                            LogCallback.Instance.Trace("Player name is not equal device id", responseData.GetUtfString("playername") + "/" + SAUser.DEVICE_ID);
                        }

                        SAUser.my_team = responseData.GetInt ("team");
                        // This is the only place in this handler that sets user_loaded to true.
                        SAUser.user_loaded = true;
                        break;
                 case ExtensionResponses.findGameResponse:
                        // Both outcomes go to OnGameFinded. False tells the subscriber that no
                        // room was found so it can take the create-and-join path itself.
                        if(responseData.GetBool("success") == true)
                        {
                            if(OnGameFinded != null)
                                OnGameFinded(true);
                        }
                        else
                        {
                            if(SniperArena.SOCKET_DEBUGMODE)
				                Debug.Log("Room not found. Try to create game and instant join");
				            
                            if (OnGameFinded != null)
                                OnGameFinded(false);
                        }
                        break;
                case ExtensionResponses.dailyquestprogress:
                    Debug.Log ("Quest id: " + responseData.GetInt ("id") + " progress: " + responseData.GetInt ("progress"));

                    // The quest looked up by id is dereferenced at once, then its stored progress
                    // is updated before the event is raised.
                    var qst = ServerData.GetDailyQuestByID (responseData.GetInt ("id"));
                    qst.progress = responseData.GetInt ("progress");

                    if(OnQuestProgress != null)
                        OnQuestProgress(qst.progress, qst.amount, qst.name);

                    break;

                case ExtensionResponses.alliance_registration:
                    // The registration, register-ok and register-failed responses refresh War
                    // identically: block value, territories and registrations. They differ only in
                    // which event receives the list.
                    War.ter_block = responseData.GetLong("ter_block");
                    War.UpdateTerritories(responseData.GetSFSArray("territories"));
                    // The registration list is built once and shared between
                    // War.UpdateRegistrations and the event, so both hold the same list instance.
                    var reg = responseData.GetSFSArray("registration").GetList<WarTerritoryRegInfo>();
                    War.UpdateRegistrations(reg);
                    if(OnAllianceRegistration != null)
                        OnAllianceRegistration(reg);

                    break;

                case ExtensionResponses.alliance_register_ok:
                    War.ter_block = responseData.GetLong("ter_block");
                    War.UpdateTerritories(responseData.GetSFSArray("territories"));
                    var reg_ok = responseData.GetSFSArray("registration").GetList<WarTerritoryRegInfo>();
                    War.UpdateRegistrations(reg_ok);
                    if(OnAllianceRegisterOk != null)
                        OnAllianceRegisterOk(reg_ok);

                    break;

                 case ExtensionResponses.alliance_register_failed:
                    War.ter_block = responseData.GetLong("ter_block");
                    War.UpdateTerritories(responseData.GetSFSArray("territories"));
                    var reg_failed = responseData.GetSFSArray("registration").GetList<WarTerritoryRegInfo>();
                    War.UpdateRegistrations(reg_failed);
                    if(OnAllianceRegisterFailed != null)
                        OnAllianceRegisterFailed(reg_failed);

                    break;

                 case ExtensionResponses.alliance_qualification:
                    if(OnAllianceQualification != null)
                        OnAllianceQualification(new AllianceQualification(responseData));

                    break;

                 case ExtensionResponses.alliance_enter_qualification_ok:
                    if(OnAllianceEnterQualificationOk != null)
                        OnAllianceEnterQualificationOk(responseData.GetUtfString("map"));

                    break;

                case ExtensionResponses.alliance_enter_qualification_failed:
                    if(OnAllianceEnterQualificationFailed != null)
                        OnAllianceEnterQualificationFailed();

                    break;

                case ExtensionResponses.t_owned_ok:
                    // Both territory counters are stored before OnTerritoryOwnedOk, which carries
                    // no arguments, so subscribers must read them from SAUser.
                    SAUser.t_own = responseData.GetInt("t_own");
                    SAUser.t_owned = responseData.GetInt("t_owned");

                    if(OnTerritoryOwnedOk != null)
                        OnTerritoryOwnedOk();

                    break;
				
				
				case ExtensionResponses.merc_employer_reward_offline:
					// The offline checker is set up from the full response before the event
					// receives just the integer value.
					MercEmployerRewardOfflineChecker.Setup(responseData);

					if(OnMercEmployerRewardOffline != null)
						OnMercEmployerRewardOffline(responseData.GetInt("value"));
					break;

                 case ExtensionResponses.avatars_update:
                        // The stored list is a new List built from the array, while the event gets
                        // the array from a second read of the response.
                        SAUser.avatars = new List<int>(responseData.GetIntArray("avatars"));

                        if(OnAvatarsUpdate != null)
                            OnAvatarsUpdate(responseData.GetIntArray("avatars"));
                        break;

                 case ExtensionResponses.flags_update:
                        SAUser.flags = new List<int>(responseData.GetIntArray("flags"));

                        if(OnFlagsUpdate != null)
                            OnFlagsUpdate(responseData.GetIntArray("flags"));
                        break;


                 case ExtensionResponses.sku_item_received:
                        if(OnSkuItemReceived != null)
                            OnSkuItemReceived(responseData.GetInt("id"), responseData.GetInt("dollars"), responseData.GetInt ("crystals"), responseData.GetInt ("avatar"), responseData.GetInt ("flag"), responseData);
                        break;
				 
				 case ExtensionResponses.achievementreward:
                        // Achievements processes the reward before OnAchievementReward, so
                        // subscribers see updated achievement state.
                        Achievements.OnAchievementReward(responseData);

                        if(OnAchievementReward != null)
                            OnAchievementReward(responseData.GetInt("id"));

                        // Any exception from resetting or reloading the achievements menu is
                        // discarded, so the reward handling already done still stands.
                        try
                        {
                            MenuAchivements.Instance.Reset();
                            MenuAchivements.Instance.OnGetAchivements();
                        }
                        catch(Exception)
                        {
                            
                        }
                        break;

                case ExtensionResponses.shop_buy_ok:
                        // The item is looked up in Shop.items by group and then by id, applied to
                        // the user and then forwarded.
                        var item = Shop.items[responseData.GetInt("group")][responseData.GetInt("id")];
                        SAUser.OnBuyItem(item);

                        if(OnShopBuyOk != null)
                            OnShopBuyOk(item);

                        break;

                case ExtensionResponses.player_profile:
                        // The profile singleton is filled before the argument-less event, so
                        // subscribers read the data from PlayerProfile.Instance.
                        PlayerProfile.Instance.Setup(responseData);

                        if(OnPlayerProfileReceived != null)
                            OnPlayerProfileReceived();

                        break;
                case ExtensionResponses.player_profile_achievements:
                        if(OnPlayerProfileAchievements != null)
                            OnPlayerProfileAchievements(new Achievements(responseData.GetSFSArray("achievementprogress")));

                        break;

                case ExtensionResponses.platoon_other_data_ok:
                        if (OnPlatoon != null)
                            OnPlatoon(new Platoon(responseData));

                        break;

                case ExtensionResponses.platoon_data_ok:
                        var platoon = new Platoon(responseData);
                        // Both membership checks run before the platoon is stored below, so they
                        // test the earlier SAUser.platoons contents. Invites of this platoon's
                        // type are removed and OnJoinPlatoon raised only when MemberOfPlatoon
                        // returns null.
                        if (SAUser.MemberOfPlatoon (platoon.id) == null)
                            PlatoonTournament.RemoveInvitesByType (platoon.type);
						if (OnJoinPlatoon != null && SAUser.MemberOfPlatoon (platoon.id) == null)
							OnJoinPlatoon (platoon);
                        // The platoon is stored under its type, replacing any platoon held for
                        // that type.
                        SAUser.platoons[platoon.type] = platoon;

                        if (OnPlatoon != null)
                            OnPlatoon(platoon);

                        // The profile is flagged for refresh after platoon membership changes so
                        // it is rebuilt on the next read.
                        PlayerProfile.need_refresh = true;
                        break;

                case ExtensionResponses.platoon_create_ok:
                        var platoon_c = new Platoon(responseData);
                        SAUser.platoons[platoon_c.type] = platoon_c;

                        if(OnPlatoonCreate != null)
                            OnPlatoonCreate(platoon_c);

                        break;

                case ExtensionResponses.platoon_invite_ok:
                        if(OnPlatoonInviteOk != null)
                            OnPlatoonInviteOk();

                        break;

                case ExtensionResponses.platoon_invites_ok:
                        // The invites list is replaced, not merged, and the same list instance
                        // goes to subscribers.
                        PlatoonTournament.invites = responseData.GetSFSArray("platoon_invites").GetList<PlatoonsInvites>();

                        if(OnPlatoonsInvites != null)
                            OnPlatoonsInvites(PlatoonTournament.invites);

                        break;
                    
                case ExtensionResponses.platoon_leave_ok:
                        // Only the platoon of the type given in the response is removed.
                        SAUser.RemovePlatoonType(responseData.GetInt("type"));

                        if(OnPlatoonLeaveOk != null)
                            OnPlatoonLeaveOk();

                        break;

                case ExtensionResponses.platoon_register_ok:
                        // Platoon registrations are read with GetArray and yield an array, whereas
                        // alliance registrations use GetList.
                        var reginfo_ok = responseData.GetSFSArray("registrations").GetArray<PlatoonTournamentRegInfo>();
                        PlatoonTournament.UpdateRegistrations(reginfo_ok);

                        if(OnPlatoonRegisterOk != null)
                            OnPlatoonRegisterOk();

                        break;

                case ExtensionResponses.platoon_registration:
                        var reginfo = responseData.GetSFSArray("registrations").GetArray<PlatoonTournamentRegInfo>();
                        PlatoonTournament.UpdateRegistrations(reginfo);

                        if(OnPlatoonRegistration != null)
                            OnPlatoonRegistration();

                        break;
                        
           case ExtensionResponses.platoon_battle:
                        if(OnPlatoonBattle != null)
                            OnPlatoonBattle(responseData.ContainsKey("type") ? new PlatoonBattle(responseData) : null);

                        break;

            case ExtensionResponses.platoon_enter_battle_ok:
                        if(OnPlatoonEnterBattleOk != null)
                            OnPlatoonEnterBattleOk(responseData.GetUtfString("map"));

                        break;


            case ExtensionResponses.platoon_ratings:
                    if(OnPlatoonRatings != null)
                        OnPlatoonRatings(responseData);

                        break;
                    
                case ExtensionResponses.squad_data_ok:
                        // The new squad is stored first, and the check below compares it with the
                        // squad id and name remembered from before.
                        SAUser.squad = new Squad(responseData);

                        // OnJoinSquadOk fires only on a change. With squad_id 0 after leaving and
                        // a new squad with id 17, it fires; a later squad_data_ok with id 17 and
                        // the same name does not.
                        if (OnJoinSquadOk != null && (SAUser.squad_id != SAUser.squad.id || SAUser.squad_name != SAUser.squad.name))
                            OnJoinSquadOk();

                        SAUser.squad_id = SAUser.squad.id;
                        SAUser.squad_name = SAUser.squad.name;

                        // Pending invites and join requests are cleared once squad data arrives
                        // for the user.
                        SAUser.squad_invites.Clear();
                        SAUser.my_requests.Clear();

                        if(OnSquadDataOk != null)
                            OnSquadDataOk(SAUser.squad);

                        PlayerProfile.need_refresh = true;

                        break;
                case ExtensionResponses.squad_other_data_ok:
                        // Another squad's data is passed to the same OnSquadDataOk event but never
                        // stored on SAUser.
                        if(OnSquadDataOk != null)
                            OnSquadDataOk(new Squad(responseData));

                        break;
                case ExtensionResponses.squad_error:
                        if(OnSquadError != null)
                            OnSquadError();

                        break;
                case ExtensionResponses.squad_create_ok:
                        if(OnSquadCreateOk != null)
                            OnSquadCreateOk();

                        break;
                case ExtensionResponses.squad_leave_ok:
                        // Leaving resets territory counters, squad reference, id and name, and
                        // sets leaved_squad. Being kicked resets the same fields.
                        SAUser.t_own = 0; 
                        SAUser.t_owned = 0;
			            SAUser.squad = null;
                        SAUser.squad_id = 0;
                        SAUser.squad_name = string.Empty;
                        SAUser.leaved_squad = true;

                        if(OnSquadLeaveOk != null)
                            OnSquadLeaveOk();

                        break;
                case ExtensionResponses.squad_invite_ok:
                        if(OnSquadInviteOk != null)
                            OnSquadInviteOk();

                        break;
                case ExtensionResponses.squad_request_join_ok:
                        if(OnSquadRequestJoinOk != null)
                            OnSquadRequestJoinOk();

                        break;
                case ExtensionResponses.squad_search_ok:
				        // Every squad rating and search branch converts each entry of the
				        // "ratings" array into a Squad, in array order, before raising its event.
				        var squads = new List<Squad>(); 
				
				        foreach(ISFSObject data in responseData.GetSFSArray("ratings"))
					        squads.Add(new Squad(data));

                        if(OnSquadSearchOk != null)
                            OnSquadSearchOk(squads);

                        break;
                case ExtensionResponses.squad_requests_ok:
                        SAUser.UpdateRequests(responseData.GetSFSArray("requests"));

                        if(OnSquadRequestsOk != null)
                            OnSquadRequestsOk();

                        break;
                case ExtensionResponses.squad_invites_ok:
                        SAUser.UpdateInvites(responseData.GetSFSArray("squad_invites"));

                        if(OnSquadInvitesOk != null)
                            OnSquadInvitesOk();

                        break;
                case ExtensionResponses.squad_duplicate_name:
                        if(OnSquadDuplicateName != null)
                            OnSquadDuplicateName();

                        break;
                case ExtensionResponses.squad_kicked:
                        SAUser.t_own = 0; 
                        SAUser.t_owned = 0; 
                        SAUser.squad_id = 0; 
                        SAUser.squad_name = string.Empty; 
                        SAUser.squad = null; 
                        SAUser.leaved_squad = true;

                        if(OnSquadKicked != null)
                            OnSquadKicked();

                        break;
                case ExtensionResponses.squad_week_ratings:
				        var squads1 = new List<Squad>(); 
				
				        foreach(ISFSObject data in responseData.GetSFSArray("ratings"))
					        squads1.Add(new Squad(data));

                        if(OnSquadRatingsWeek != null)
                            OnSquadRatingsWeek(squads1);

                        break;
                case ExtensionResponses.squad_champion_ratings:
				        var squads2 = new List<Squad>(); 
				
				        foreach(ISFSObject data in responseData.GetSFSArray("ratings"))
					        squads2.Add(new Squad(data));

                        if(OnSquadRatingsChampion != null)
                            OnSquadRatingsChampion(squads2);

                        break;
                case ExtensionResponses.squad_tournament_ratings:
				        var squads3 = new List<Squad>(); 
				
				        foreach(ISFSObject data in responseData.GetSFSArray("ratings"))
					        squads3.Add(new Squad(data));

                        if(OnSquadRatingsTournament != null)
                            OnSquadRatingsTournament(squads3);

                        break;
                case ExtensionResponses.squad_alliance_ratings:
				        var squads4 = new List<Squad>(); 
				
				        foreach(ISFSObject data in responseData.GetSFSArray("ratings"))
					        squads4.Add(new Squad(data));

                        if(OnSquadRatingsAlliance != null)
                            OnSquadRatingsAlliance(squads4);

                        break;
                case ExtensionResponses.squad_prev_week_ratings:
				        var squads5 = new List<Squad>(); 
				
				        foreach(ISFSObject data in responseData.GetSFSArray("ratings"))
					        squads5.Add(new Squad(data));

                        if(OnSquadRatingsPrevWeek != null)
                            OnSquadRatingsPrevWeek(squads5);

                        break;
                case ExtensionResponses.squad_all_time_ratings:
				        var squads6 = new List<Squad>(); 
				
				        foreach(ISFSObject data in responseData.GetSFSArray("ratings"))
					        squads6.Add(new Squad(data));

                        if(OnSquadRatingsAllTime != null)
                            OnSquadRatingsAllTime(squads6);

                        break;
                case ExtensionResponses.squad_diplomacy_ok:
                        // Diplomacy state is replaced from the response on ok, alliance ok and
                        // alliance error alike, so even an error leaves the server's current
                        // diplomacy in place.
                        SAUser.diplomacy = new SquadDiplomacy(responseData);
                        if(OnSquadDiplomacyOk != null)
                            OnSquadDiplomacyOk();

                        break;
                case ExtensionResponses.squad_alliance_ok:
                        SAUser.diplomacy = new SquadDiplomacy(responseData);
                        if(OnSquadAllianceOk != null)
                            OnSquadAllianceOk();

                        Debug.Log("squad_alliance_ok");

                        break;
                case ExtensionResponses.squad_alliance_error:
                        SAUser.diplomacy = new SquadDiplomacy(responseData);
                        if(OnSquadAllianceError != null)
                            OnSquadAllianceError();

                        Debug.Log("squad_alliance_error");

                        break;

                case ExtensionResponses.tutorial_stage_ok: 
                        if(OnTutorialStageOk != null)
                            OnTutorialStageOk();
                        
                        break;

                case ExtensionResponses.progress_achievement:
                        AchievementStages achievement;
                        // An unknown achievement id is ignored. No event is raised and nothing is
                        // reported.
                        if(SAUser.achievements.achievements.TryGetValue(responseData.GetInt("id"), out achievement))
                        {
                            achievement.progress = responseData.GetInt("progress");

                            Debug.Log ("Achievement id: " + achievement.Current.id + " name: " + responseData.GetUtfString ("name") + " stage: " + achievement.current_stage + " progress: " + achievement.progress + "/" + achievement.Current.amount);

                            if(OnProgressAchievement != null)
                                OnProgressAchievement();

                            // The achievement is reported after subscribers are notified, using
                            // the id of its current stage.
                            SAUser.achievements.ReportSingleAchievement(achievement.Current.id);

                            // The Facebook app event is logged only when the current stage id is
                            // 1, progress equals 25 exactly and the Facebook SDK is initialized.
                            if(achievement.Current.id == 1 && achievement.progress == 25 && FB.IsInitialized)
                                FB.LogAppEvent("fb_mobile_achievement_unlocked");
                        }
                        break;

                case ExtensionResponses.cup_rating:
                        // The cup rating list is built only when there is a subscriber, so without
                        // one the response is not parsed at all.
                        if(OnGetCupRatings != null)
                        {
                            var tmp = new List<CupRating>();
                        	var items = responseData.GetSFSArray("rating");
                            foreach(ISFSObject data in items)
                                tmp.Add(new CupRating(data));

                            OnGetCupRatings(tmp);
                        }
                        break;

                 case ExtensionResponses.booster_on:
			        if(SAUser.user_loaded)
			        {
				        if(responseData.GetUtfString("name") == SAUser.DEVICE_ID)
				        {
					        // The stored count is updated only for a non-negative amount. An
					        // amount of -1 leaves the count as it was, yet OnBoosterOn still
					        // fires.
					        if(responseData.GetInt("amount") >= 0)
						        SAUser.boosters[responseData.GetInt("type")] = responseData.GetInt("amount");
        					
					        SAUser.OnBoosterOn(responseData.GetInt("type"));
				        }
        				
				        // The event fires for every player's booster, with the name so subscribers
				        // can tell whether it belongs to this device.
				        if(OnBoosterOn != null)
					        OnBoosterOn(responseData.GetInt("type"), responseData.GetUtfString("name"));
        				
				        Debug.Log("booster on: " + responseData.GetInt("type") + " amount left: " + responseData.GetInt("amount"));
			        }
			        break;
		        case ExtensionResponses.booster_rejected:
			        if(SAUser.user_loaded)
			        {				
				        // A rejection writes the amount without the non-negative check and without
				        // matching the name to this device.
				        SAUser.boosters[responseData.GetInt("type")] = responseData.GetInt("amount");
			        	SAUser.OnBoosterRejected(responseData.GetInt("type"));

				        if(OnBoosterRejected != null)
					        OnBoosterRejected(responseData.GetInt("type"));
				
				        Debug.Log("booster rejected: " + responseData.GetInt("type") + " amount left: " + responseData.GetInt("amount"));
			        }
			        break;
		        case ExtensionResponses.booster_off:
			        if(SAUser.user_loaded)
			        {
				        if(responseData.GetUtfString("name") == SAUser.DEVICE_ID)
				        {
                            // A permanent flag of exactly 1 takes the permanent-off path, and any
                            // other value takes the ordinary off path.
                            if(responseData.GetInt("permanent") == 1)
                                SAUser.OnBoosterPermanentOff(responseData.GetInt("type"));
                            else
					           SAUser.OnBoosterOff(responseData.GetInt("type"));
				        }
        				
				        if(OnBoosterOff != null)
					        OnBoosterOff(responseData.GetInt("type"), responseData.GetUtfString("name"));
        				
				        Debug.Log("booster off: " + responseData.GetInt("type") + "permanent: " + responseData.GetInt("permanent"));
			        }
			        break;
                case ExtensionResponses.booster_permanent:
			        if(SAUser.user_loaded)
			        {
				        // The permanent booster state is applied locally with no subscriber event,
				        // only a log line.
				        SAUser.OnBoosterPermanent(responseData.GetInt("type"));
        				
				        Debug.Log("booster permanent: " + responseData.GetInt("type"));
			        }
			        break;

				case ExtensionResponses.change_profile_data_ok:
			        if(OnChangeProfileDataOk != null)
				        OnChangeProfileDataOk();
				
			        Debug.Log("change profile data ok");

			        break;

                case ExtensionResponses.reset_progress_ok:
        			// The flag is set before the stored keys are cleared and before the logout
        			// request goes out.
        			IsResetProgress = true;
			        // One PlayerPrefs key is deleted for each achievement stage name, so locally
			        // cached achievement state does not survive the reset.
			        foreach(AchievementStages achievement_box in SAUser.achievements.sorted_achievements)
				        foreach(Achievement achievement_box1 in achievement_box.achievements)
					        PlayerPrefs.DeleteKey(achievement_box1.name);
				
			        PlayerPrefs.SetInt("BOOSTER_BULLET", 0);
			        PlayerPrefs.SetInt("BOOSTER_LOCATION", 0);
			        PlayerPrefs.SetInt("BOOSTER_HEALTH", 0);
			        // Prefs are saved before the logout request is sent, so the cleared values are
			        // already written when the session ends.
			        PlayerPrefs.Save ();
				
			        smartFox.Send(new LogoutRequest());//logout from current account and reset progress
			        break;

                case ExtensionResponses.friend_add_ok:

                        // Adding and removing a friend both rebuild the friend data from the
                        // response before their events.
                        SAUser.UpdateFriends(responseData);
                        if(OnFriendAddOk != null)
                            OnFriendAddOk();

                        break;

                case ExtensionResponses.friend_remove_ok:
                        SAUser.UpdateFriends(responseData);
                        if(OnFriendRemoveOk != null)
                            OnFriendRemoveOk();

                        break;

                case ExtensionResponses.friend_search_ok:
                        if(OnFriendSearchOk != null)
                            OnFriendSearchOk(responseData.GetBool("found"));

                        break;

		case ExtensionResponses.armory_update:
			
			break;

		case ExtensionResponses.gift_size_update:
			// Gift sizes are stored with no event, so anything showing them must read SAUser
			// again.
			SAUser.gift_dollars = responseData.GetInt("gift_dollars");
			SAUser.gift_crystals = responseData.GetInt("gift_crystals");
			
			break;

		case ExtensionResponses.gift_reward_dollars:
			if(OnGiftRewardDollars != null)
				OnGiftRewardDollars(0, responseData.GetInt("value"), responseData.GetUtfString("from"));

			break;

		case ExtensionResponses.gift_reward_crystals:
			if(OnGiftRewardCrystals != null)
				OnGiftRewardCrystals(1, responseData.GetInt("value"), responseData.GetUtfString("from"));

			break;

        case ExtensionResponses.chat_enter_ok:
                ChatRoom.UpdateMessages(responseData.GetSFSArray("messages"));

                // Every message loaded on entering chat is logged unconditionally, one line each.
                for(int i = 0; i < ChatRoom.messages.Count; i++)
                    Debug.Log("| " + ChatRoom.messages[i].name + ": " + ChatRoom.messages[i].text);

                if(OnChatEnterOk != null)
                    OnChatEnterOk();

                break;
 
            case ExtensionResponses.chat_enter_error:
                // A failed chat entry clears the stored messages before subscribers are told.
                ChatRoom.ClearMessages();

                if(OnChatEnterError != null)
                    OnChatEnterError();

                Debug.Log("chat_enter_error");

                break;

            case ExtensionResponses.chat_leave_ok:
                if(OnChatLeaveOk != null)
                    OnChatLeaveOk();

                Debug.Log("chat_leave_ok");

                break;

            case ExtensionResponses.chat_new_msg:
                ChatRoom.AddMessage(responseData);

                if(OnChatNewMessage != null)
                    OnChatNewMessage();

                // After AddMessage this log reads the last entry of ChatRoom.messages, so it
                // depends on that list holding at least one message.
                Debug.Log("New message: " + ChatRoom.messages[ChatRoom.messages.Count-1].name + ": " + ChatRoom.messages[ChatRoom.messages.Count-1].text + ", Total: " + SAUser.chat_messages);
                break;

            case ExtensionResponses.chat_message_count:
                SAUser.chat_messages = responseData.GetInt("message_count");
                break;

            case ExtensionResponses.chat_message_plus:
                int progress_room = responseData.GetInt("room");
                // The per-room counter is indexed directly by the room number from the response
                // and incremented by one.
                ChatRoom.new_message_count[progress_room]++;
                Debug.Log("Room " + progress_room + " has " + ChatRoom.new_message_count[progress_room] + " new messages");
                break;

            case ExtensionResponses.chat_count_changed:
                ChatRoom.user_count = responseData.GetInt("count");
                Debug.Log(ChatRoom.user_count + " players in chat");
                break;

            case ExtensionResponses.chat_ban:
                SAUser.chat_ban = responseData.GetInt("chat_ban");
                if(OnChatBanChanged != null)
                    OnChatBanChanged();

                break;

             case ExtensionResponses.war_bids_update:
                War.UpdateBids(responseData);

                if(OnBidsUpdate != null)
                    OnBidsUpdate();

                break;

            case ExtensionResponses.war_start_battle:
                War.StartBattle(responseData);

                if(OnBidsUpdate != null)
                    OnBidsUpdate();

                break;

            case ExtensionResponses.war_end_battle:
				// The presence of "instance_id" sends the result to Tournament. Otherwise it goes
				// to War, and only the War path raises OnBidsUpdate.
				if(responseData.ContainsKey("instance_id"))
				{
					Tournament.EndBattle(responseData);
				}
				else
				{
	                War.EndBattle(responseData);

	                if(OnBidsUpdate != null)
	                    OnBidsUpdate();
				}
                break;

            case ExtensionResponses.war_bid_ok:
                // The bid ok, error and outbid branches all refresh War's bids from the response
                // first, so each event observes current bids.
                War.UpdateBids(responseData);

                if(OnBidOk != null)
                    OnBidOk();

                break;

            case ExtensionResponses.war_bid_error:
                War.UpdateBids(responseData);

                if(OnBidError != null)
                    OnBidError();

                break;

            case ExtensionResponses.war_bid_outbid:            
                War.UpdateBids(responseData);

                if(OnBidOutbid != null)
                    OnBidOutbid();

                break;

            case ExtensionResponses.war_nodes_update:
                // Node updates are applied and announced only while _isLogged is set, so they are
                // dropped otherwise.
                if(_isLogged)
                {
                    War.UpdateNodes(responseData);

                    if(OnNodesUpdate != null)
                        OnNodesUpdate();
                }

                break;


            case ExtensionResponses.war_attack_ok:
                // The map is optional. Without it OnWarAttackOk receives an empty string instead
                // of null.
                if(responseData.ContainsKey("map"))
                {
                    var __map = responseData.GetUtfString("map");
                    Debug.Log("war_attack_ok " + __map);

                    if(OnWarAttackOk != null)
                        OnWarAttackOk(__map);
                }
                    
                else
                {
                    Debug.Log("war_attack_ok");
                    if(OnWarAttackOk != null)
                        OnWarAttackOk(string.Empty);
                }
                    

                break;

            case ExtensionResponses.war_attack_error:
                Debug.Log("war_attack_error");
                if(OnWarAttackError != null)
                    OnWarAttackError();

                break;

             case ExtensionResponses.tournament_info_ok:
                Tournament.UpdateInfo(responseData);

                if(OnTournamentInfoOk != null)
                    OnTournamentInfoOk();

                break;

             case ExtensionResponses.server_restart:
                // Subscribers hear of a restart when restart_t is -1 or when the countdown first
                // drops to 5 or below. For t of 60, then 30, then 5, then 3, the event fires at 60
                // and at 5 only.
                if((restart_t == -1) || (responseData.GetInt("t") <= 5 && restart_t > 5))
                {
                    if(OnServerRestart != null)
                        OnServerRestart(responseData.GetInt("t"), responseData.GetInt("type"));
                }

                // The latest t and type are always stored, even when no event fired, so the next
                // message compares against this one.
                restart_t = responseData.GetInt("t");
                restart_type = responseData.GetInt("type");

                break;
            
              case ExtensionResponses.spy_battle:
                // The spy id and frequency are updated only when spying is on. When it is off
                // their previous values stay as they were.
                ServerData.battle_spy_on = responseData.GetBool("on");

                if(ServerData.battle_spy_on)
                {
                    ServerData.battle_spy_id = responseData.GetInt("id");
                    ServerData.battle_spy_freq = responseData.GetInt("freq");
                }

                // Spy updates reuse OnTournamentInfoOk rather than an event of their own.
                if(OnTournamentInfoOk != null)
                    OnTournamentInfoOk();

                break;

            case ExtensionResponses.vip_status_changed:
                SAUser.vip_progress = responseData.GetInt("vip_progress");
                SAUser.vip_status = responseData.GetInt("vip_status");

                if(OnVIPPromotion != null)
                    OnVIPPromotion();

                break;

            case ExtensionResponses.daily_reward:
                if(OnDailyReward != null)
                    OnDailyReward(responseData.GetInt("event"), responseData.GetInt("day"));

                break;
			
			
			case ExtensionResponses.merc_contracts_ok:

                ISFSArray __contracts = responseData.GetSFSArray("contracts");

                // Contracts are replaced from the array and then re-read through GetContracts, so
                // subscribers get the stored form. The merc_mercs_ok branch does the same.
                Contracts.SetContracts(__contracts);

				if(OnGetMercsContracts != null)
					OnGetMercsContracts(Contracts.GetContracts());
			
				break;
			
			case ExtensionResponses.merc_contract_info:
				ServerData.contract = new Contract(responseData);
			
				if(OnMercContractInfo != null)
					OnMercContractInfo();
				Debug.Log("merc_contract_info");
				break;
			
			case ExtensionResponses.merc_employer_reward:
				int __reward = responseData.GetInt("reward");
				// The employer flag is refreshed from the response before OnMercEmployerReward.
				SAUser.is_employer = responseData.GetBool("is_employer");
				
				if(OnMercEmployerReward != null)
					OnMercEmployerReward();
			
				break;
			
			
			case ExtensionResponses.merc_employer_refund:
				int __reward2 = responseData.GetInt("reward");
				SAUser.is_employer = responseData.GetBool("is_employer");
				
				if(OnMercEmployerRefund != null)
					OnMercEmployerRefund(Money.MoneyTypes.Crystals, __reward2);

				break;
			
			
			case ExtensionResponses.merc_hire_error:
				Debug.Log("merc_hire_error");
                int error_code = responseData.GetInt("code");
				if(OnMercHireError != null)
					OnMercHireError(error_code);
				break;
			
			case ExtensionResponses.merc_hire_ok:
				Debug.Log("merc_hire_ok");

                // When a contract is present it is added to Contracts, and a separate Contract
                // object built from the same data goes to subscribers. Without one, subscribers
                // get null.
                if(responseData.ContainsKey("contract"))
                    Contracts.AddContract(responseData.GetSFSObject("contract"));

                if(OnMercHireOk != null)
                    OnMercHireOk(responseData.ContainsKey("contract") ? new Contract(responseData.GetSFSObject("contract")) : null);

				break;
			
			case ExtensionResponses.merc_rating_ok:
				ISFSArray __mercs = responseData.GetSFSArray("mercs");
			
				Debug.Log("merc_rating_ok");
				
				if(OnGetMercRatings != null)
					OnGetMercRatings(__mercs);
				
				
				break;	
			
			case ExtensionResponses.merc_mercs_ok:
				ISFSArray __contracts2 = responseData.GetSFSArray("contracts");
				
                Contracts.SetContracts(__contracts2);

				if(OnGetMyMercs != null)
					OnGetMyMercs(Contracts.GetContracts());
			
				break;
			
			case ExtensionResponses.merc_reward:
				int __reward3 = responseData.GetInt("reward");
				
				if(OnMercReward != null)
					OnMercReward(Money.MoneyTypes.Crystals, __reward3);
				break;
			
			
			case ExtensionResponses.merc_status_ok:
				// The stored mercenary is replaced only when "merc" is present. Otherwise the
				// previous ServerData.mercenary stays.
				if(responseData.ContainsKey("merc"))
                {
                    ServerData.mercenary = new Mercenary(responseData.GetSFSObject("merc"));
                }
				
				Debug.Log("merc_status_ok");
				
				if(OnMercStatusOk != null)
					OnMercStatusOk();
				
				break;
			
			
			case ExtensionResponses.merc_top5_rating:
                ISFSArray __tops5 = responseData.GetSFSArray("ratings");
			
				if(OnGetMercTop5Ratings != null)
					OnGetMercTop5Ratings(__tops5);
			
				break;


                case ExtensionResponses.merc_fishing_update:
				if(OnMercFishingUpdate != null)
					OnMercFishingUpdate(responseData.GetIntArray("free_mercs"));
			
				break;

                // Reached by parsed commands that no case above handles, including undefined
                // numeric values. These are ignored with an optional warning.
                default:
                    if(SniperArena.SOCKET_DEBUGMODE)
                        Debug.LogWarning("Cmd " + cmd.ToString("g") + " not found. Extension Response");
                    break;
            }
    }
}
