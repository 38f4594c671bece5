/*
 * Drives one map card in the map menu: it shows or hides the card's play and lock buttons and
 * fills its text meshes for one of four modes. The mode is picked in a fixed priority: platoon_id
 * other than -1, then territory_id above 0, then tournamentMatch, and otherwise a normal map gated
 * by player level, forceLocked and, in team battles, squad membership. OnEnable starts the
 * coroutine for the war, tournament or platoon mode (Tick, TourneyTick or PlatoonTick), which
 * restarts itself to redraw the card about once a second, and OnDisable stops such coroutines by
 * name. UpdateUI runs from Start and sets the static texts and the first lock state.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MenuMapElement : MonoBehaviour {
	public tk2dTextMesh nameMesh;
	public GameObject image;
	
	public tk2dTextMesh staminaLabelMesh;
	public tk2dTextMesh staminaValueMesh;
	public tk2dTextMesh levelLabelMesh;
	public tk2dTextMesh levelValueMesh;

	public tk2dUIItem playButton;
	public tk2dUIItem lockButton;
	public tk2dTextMesh mapDifficulty;
	public tk2dTextMesh maxPlayers;

	public tk2dSlicedSprite darkerImage;
	public tk2dSlicedSprite darkerFull;

	/// <summary>
	/// Player count shown on the card; UpdateUI also uses it to pick the difficulty label.
	/// </summary>
	public int max_players;
	/// <summary>
	/// Experience level needed to unlock a normal map; below it the card is locked and the level
	/// label stays visible.
	/// </summary>
	public int requiredLevel = 1;
	public int requiredStamina = 3;
	/// <summary>
	/// Locks a normal map regardless of the player's level.
	/// </summary>
	public bool forceLocked = false;
	public string map_name = string.Empty;
	public bool image_ok;
	/// <summary>
	/// Above 0 selects war-territory mode and is the key into War.territories.
	/// </summary>
	public int territory_id = 0;
	public int t_image_id = 0;
	public tk2dTextMesh squadControl;
	public tk2dTextMesh squadControlTime;
	public tk2dTextMesh income;

	public tk2dTextMesh toAttackText;
	public int prime_time;
	public tk2dTextMesh timeText;

	public tk2dTextMesh bid_squad_id;
	public int min_bid;

	public tk2dTextMesh attacker_squad_text;

	/***PvP Settings***/
	public tk2dTextMesh cupsReqLabel;
	public tk2dTextMesh cupsReqValue;
	/// <summary>
	/// Selects tournament mode only when neither platoon_id nor territory_id selects another mode
	/// first.
	/// </summary>
	public bool tournamentMatch = false;
	public tk2dTextMesh endSeasonText;
	public tk2dTextMesh endSeasonTime;
	public tk2dTextMesh toBattleText;
	public tk2dTextMesh toBattleTimer;
	public tk2dTextMesh lastEnemyText;
	public tk2dTextMesh lastEnemyName;
	public tk2dTextMesh lastResultText;
	public tk2dTextMesh lastResultValue;
	public tk2dTextMesh lastScoreText;
	public tk2dTextMesh lastScoreValue;
	public tk2dTextMesh seasonBattlesText;
	public tk2dTextMesh seasonBattlesValue;
	public tk2dTextMesh seasonScoreText;
	public tk2dTextMesh seasonScoreValue;
	public tk2dTextMesh membersOnlineText;
	public tk2dTextMesh membersOnlineValue;

	[SerializeField]
	private GameObject special_offer;
	[SerializeField]
	private GameObject owner_bonus;
	[SerializeField]
	private LocalizationTextMesh special_offerText;
	[SerializeField]
	private LocalizationTextMesh owner_bonusText;
	/**/

	public int index = 0;
	/// <summary>
	/// Found on the grandparent transform in UpdateUI; its type tells whether the list is for team
	/// battles.
	/// </summary>
	private MenuMapsScroll mms;

	public void UpdateUI() {
		// Cached here so that OnEnable can check the battle type on later enables.
		mms = transform.parent.parent.GetComponent<MenuMapsScroll>();
		// The platoon and war modes leave buttons and texts to their coroutines, which set them on
		// every tick.
		if(platoon_id != -1) {
			//platoon match ui will be updated instead
		} else if(territory_id > 0) {
			//war mode, ui will be updated instead
		} else if (tournamentMatch == true) {
			SetDefaultTourneyVals();
			// Both buttons follow the same test: play only when a tournament instance and a season
			// end are both known, lock otherwise.
			playButton.gameObject.SetActive( (Tournament.instance_id != 0 && Tournament.season_end != 0) ? true : false);
			lockButton.gameObject.SetActive( (Tournament.instance_id == 0 || Tournament.season_end == 0) ? true : false);
		} else if (mms.type == SniperArena.BattleMode.TeamVsTeam && SAUser.squad_id == 0) {
			playButton.gameObject.SetActive(false);
			lockButton.gameObject.SetActive(true);
			levelValueMesh.text = requiredLevel.ToString();
		}
		else if(Experience.GetLevel(Experience.Value) < requiredLevel || forceLocked) { // locked
			playButton.gameObject.SetActive(false);
			lockButton.gameObject.SetActive(true);
		}
		else { // playable
			// Hides the required-level text once the player qualifies.
			levelLabelMesh.gameObject.SetActive(false);
			levelValueMesh.gameObject.SetActive(false);
			playButton.gameObject.SetActive(true);
			lockButton.gameObject.SetActive(false);
		}

		// These fields are set in every mode, so the optional meshes are null-checked.
		if (levelValueMesh != null)
			levelValueMesh.text = requiredLevel.ToString();

		if (staminaValueMesh != null)
			staminaValueMesh.text = requiredStamina.ToString();

		if (maxPlayers != null)
			maxPlayers.text = max_players.ToString();

		// Under 6 players is easy, 6 or 7 is medium and 8 or more is hard; e.g. max_players 7
		// gives MAP_DIFFICULTY_MEDIUM.
		if (mapDifficulty != null)
			mapDifficulty.GetComponent<LocalizationTextMesh>().setWordIndex(max_players < 6 ? "MAP_DIFFICULTY_EASY" : max_players < 8 ? "MAP_DIFFICULTY_MEDIUM" : "MAP_DIFFICULTY_HARD");
	}

	void Start() {
		UpdateUI();
	}

	void OnEnable() {
		// Same mode priority as UpdateUI, so at most one coroutine is started.
		if (platoon_id != -1) {
			StartCoroutine("PlatoonTick");
		} else if (territory_id > 0) {
			StartCoroutine("Tick");
		} else if (tournamentMatch == true) {
			StartCoroutine("TourneyTick");
		} else {
			bool hasLevel = Experience.GetLevel(Experience.Value) >= requiredLevel;

			// Unity calls OnEnable before Start, so on the first enable mms is still null and only
			// later enables reach this team-battle check.
			if (mms != null && mms.type == SniperArena.BattleMode.TeamVsTeam) {
				bool canPlay = (SAUser.squad_id != 0) && hasLevel;
				playButton.gameObject.SetActive(canPlay);
				lockButton.gameObject.SetActive(!canPlay);
			}

			// Level labels show only while the player is under requiredLevel, overriding what
			// UpdateUI set.
			levelLabelMesh.gameObject.SetActive(!hasLevel);
			levelValueMesh.gameObject.SetActive(!hasLevel);

		}
	}

	void OnDisable() {
		// Each check is separate, so every coroutine whose mode field is set is stopped, not just
		// the one for the top-priority mode.
		if (platoon_id != -1) {
			StopCoroutine("PlatoonTick");
		}
		if (territory_id > 0) {
			StopCoroutine("Tick");
		}
		if (tournamentMatch == true) {
			StopCoroutine("TourneyTick");
		}
	}

	/*
	 * war territory ui
	 */
	IEnumerator Tick() {
		// The territory is read again on each tick, so changes to War data appear within about a
		// second.
		WarTerritory territory = War.territories[territory_id];
		int delta = territory.next_prime_time;
		// Qualification counts as open when no qualifier has won yet, the time to prime time is
		// under the qualification window and at least one squad has registered.
		bool qualification_time = territory.qualify_winner == 0 && delta < WarTerritory.qualification_time && territory.registered_count > 0;

		// Play needs a squad plus either an assigned attacker or an open qualification.
		bool canPlay = (SAUser.squad_id != 0) && (territory.attacker_squad_id != 0 || qualification_time);

		playButton.gameObject.SetActive(canPlay);
		lockButton.gameObject.SetActive(!canPlay);

		squadControl.text = territory.owner_squad_name.ToString();

		// Status text priority: a decided winner, then an assigned attacker, then a qualifier,
		// then the registration countdowns.
		if(territory.winner > 0) {
			// Winner 2 reads as captured; any other positive winner reads as defended.
			if(territory.winner == 2)
				toAttackText.text = Localization.GetTranslationForWordIndex("WAR_TERRITORY_CAPTURED");
			else
				toAttackText.text = Localization.GetTranslationForWordIndex("WAR_TERRITORY_DEFENDED");
			timeText.text = "";
		} else if(territory.attacker_squad_id != 0) {
			toAttackText.text = Localization.GetTranslationForWordIndex("HOLDS_ATTACK");
			timeText.text = "";
		} else if(territory.qualify_winner > 0) {
			toAttackText.text = Localization.GetTranslationForWordIndex("TO_ATTACK");
			timeText.text = Util.TimeToString(delta);
		} else {
			// Between the register start and the qualification window, the countdown runs to the
			// start of qualification, so the window length is removed; e.g. delta 900 with a
			// qualification_time of 600 shows 300.
			if(delta <= WarTerritory.register_start_time && delta > WarTerritory.qualification_time) {
				delta -= WarTerritory.qualification_time;
				toAttackText.text = Localization.GetTranslationForWordIndex("TO_QUALIFICATION");
				timeText.text = Util.TimeToString(delta);
			} else if(territory.registered_count == 0) {
				// With nobody registered, a delta beyond register_start_time is cut down to the
				// time until registration opens; otherwise 2700 is added.
				delta += (delta > WarTerritory.register_start_time) ? -WarTerritory.register_start_time : 2700 ;
				toAttackText.text = Localization.GetTranslationForWordIndex("TO_REGISTER_QUALIFICATION");
				timeText.text = Util.TimeToString(delta);
			} else {
				// When squads are registered and the qualification window has not yet been reached
				// by the checks above, no status text is shown.
				toAttackText.text = "";
				timeText.text = "";
			}
		}

		// Localization keys embed the territory id and the bonus value, e.g. id 3 and owner_bonus
		// 2 give WAR_TERRITORY_3_OWNER_BONUS_2.
		owner_bonus.SetActive(territory.owner_bonus != 0);
		if(territory.owner_bonus != 0) {
			owner_bonusText.setWordIndex("WAR_TERRITORY_" + territory.id + "_OWNER_BONUS_" + territory.owner_bonus);
		}
		special_offer.SetActive(territory.special_offer != 0);
		if(territory.special_offer != 0) {
			special_offerText.setWordIndex("WAR_TERRITORY_" + territory.id + "_SPECIAL_OFFER_" + territory.special_offer);
		}

		// Each tick waits a second and then starts a fresh Tick under the same name, so
		// StopCoroutine("Tick") can end the loop.
		yield return new WaitForSeconds(1.0f);
		StartCoroutine("Tick");
	}

	/*
	 * tournament ui
	 */
	IEnumerator TourneyTick() {
		
		long now_msec = Util.GetUTCUnixTimeMSecs();
		// Milliseconds times 10000 gives 100-ns ticks; counted from year 1 instead of 1970, the
		// offset is whole days, so the hour, minute and second read here are the UTC time of day.
		DateTime now = new DateTime(now_msec * 10000, DateTimeKind.Utc);
		int dayNow = now.Day;
		int hourNow = now.Hour;
		int minuteNow = now.Minute;
		int secondNow = now.Second;
		// match_time holds HHMM, e.g. 1830 gives hour 18 and minute 30.
		int hourPT = MenuMapsScroll.match_time / 100;
		int minutePT = MenuMapsScroll.match_time % 100;
		// Seconds from now until today's match time in UTC; negative once that time has passed.
		int delta = (hourPT * 3600) + (minutePT * 60) - ((hourNow * 3600) + (minuteNow * 60) + secondNow);

		// More than an hour after the match time, it rolls to tomorrow; e.g. a match at 18:30
		// checked at 20:00:00 gives -5400, plus 86400 is 81000, shown as 22:30:00.
		if (delta <= -3600) {
			delta += 24 * 3600;
		}

		int hour = delta / 3600;
		int minute = (delta % 3600) / 60;
		int second = delta % 60;

		// Within the hour after the match time, the timer holds at 0:00:00.
		if (delta < 0) {
			hour = 0;
			minute = 0;
			second = 0;
		}

		bool canPlay = Tournament.instance_id != 0 && Tournament.season_end != 0;
		playButton.gameObject.SetActive(canPlay);
		lockButton.gameObject.SetActive(!canPlay);
		
		toBattleText.text = Localization.GetTranslationForWord(Localization.GetWord("TO_BATTLE"));
		// Hours are unpadded, while minutes and seconds always have two digits.
		toBattleTimer.text = "" + hour + ":" + string.Format("{0:00}", minute) + ":" + string.Format("{0:00}", second);

		// Counts down to the season end if it is known, else to the season start, else shows an
		// info text.
		if (ServerData.t_season_end != 0) {
			endSeasonText.text = Localization.GetTranslationForWord(Localization.GetWord("SEASON_END"));
			// Milliseconds become whole seconds, then split into days and a clock; e.g. 90061
			// gives 1 day and 1:01:01.
			int diff_sec = (int)((ServerData.t_season_end - now_msec) / 1000);
			int dayEnd = diff_sec / 86400;
			int hourEnd = (diff_sec % 86400) / 3600;
			int minuteEnd = (diff_sec % 3600) / 60;
			int secondEnd = diff_sec % 60;
			// Under a day the day part is dropped, so the text then begins with the space before
			// the clock.
			if (dayEnd > 0) {
				endSeasonTime.text = dayEnd + " " + Words.GetNumEnding(dayEnd, new string[] {
					Localization.GetTranslationForWord(Localization.GetWord("TIME_DAY")),
					Localization.GetTranslationForWord(Localization.GetWord("TIME_DAYS2")),
					Localization.GetTranslationForWord(Localization.GetWord("TIME_DAYS5"))
				});
			} else {
				endSeasonTime.text = "";
			}
			endSeasonTime.text += " " + hourEnd + ":" + string.Format("{0:00}", minuteEnd) + ":" + string.Format("{0:00}", secondEnd);
		} else if (ServerData.t_season_end == 0 && ServerData.t_season_start != 0) {
			endSeasonText.text = Localization.GetTranslationForWord(Localization.GetWord("SEASON_START"));
			int diff_sec = (int)((ServerData.t_season_start - now_msec) / 1000);
			int dayEnd = diff_sec / 86400;
			int hourEnd = (diff_sec % 86400) / 3600;
			int minuteEnd = (diff_sec % 3600) / 60;
			int secondEnd = diff_sec % 60;
			if (dayEnd > 0) {
				endSeasonTime.text = dayEnd + " " + Words.GetNumEnding(dayEnd, new string[] {
					Localization.GetTranslationForWord(Localization.GetWord("TIME_DAY")),
					Localization.GetTranslationForWord(Localization.GetWord("TIME_DAYS2")),
					Localization.GetTranslationForWord(Localization.GetWord("TIME_DAYS5"))
				});
			} else {
				endSeasonTime.text = "";
			}
			endSeasonTime.text += " " + hourEnd + ":" + string.Format("{0:00}", minuteEnd) + ":" + string.Format("{0:00}", secondEnd);
		}else {
			endSeasonText.text = Localization.GetTranslationForWord(Localization.GetWord("SEASON_END_INFO"));
			endSeasonTime.text = "";
		}
		
		lastEnemyText.text = Localization.GetTranslationForWord(Localization.GetWord("LAST_ENEMY"));
		lastResultText.text = Localization.GetTranslationForWord(Localization.GetWord("LAST_RESULT"));
		lastScoreText.text = Localization.GetTranslationForWord(Localization.GetWord("LAST_SCORE"));

		seasonBattlesText.text = Localization.GetTranslationForWord(Localization.GetWord("SEASON_BATTLES"));
		seasonScoreText.text = Localization.GetTranslationForWord(Localization.GetWord("SEASON_SCORE"));

		membersOnlineText.text = Localization.GetTranslationForWord(Localization.GetWord("MEMBERS_ONLINE"));

		// values
		if (SAUser.squad_id != 0 && MenuMapsScroll.match_time != 0) {
			// Any field whose condition fails keeps its previous text.
			if (Tournament.last_enemy_squad_name != null) {
				lastEnemyName.text = Tournament.last_enemy_squad_name;
			}
			if (Tournament.last_enemy_result != 0 && Tournament.t_battles != 0) {
				// The sign of last_enemy_win picks defeat, victory or draw; only a victory
				// prefixes the score with +.
				if (Tournament.last_enemy_win < 0) {
					lastResultValue.text = Localization.GetTranslationForWord(Localization.GetWord("LAST_DEFEAT"));
					lastScoreValue.text = "" + Tournament.last_enemy_result;
				}
				else if (Tournament.last_enemy_win > 0) {
					lastResultValue.text = Localization.GetTranslationForWord(Localization.GetWord("LAST_VICTORY"));
					lastScoreValue.text = "+" + Tournament.last_enemy_result;
				}
				else {
					lastResultValue.text = Localization.GetTranslationForWord(Localization.GetWord("LAST_DRAW"));
					lastScoreValue.text = "" + Tournament.last_enemy_result;
				}
			}
			else if (Tournament.last_enemy_result == 0 && Tournament.t_battles != 0) {
				lastResultValue.text = Localization.GetTranslationForWord(Localization.GetWord("ABSENCE"));
				lastScoreValue.text = "" + Tournament.last_enemy_result;
			}

			if (Tournament.t_battles != 0) {
				seasonBattlesValue.text = "" + Tournament.t_wins + "/" + Tournament.t_battles;
			}
			if (Tournament.mmr != 0) {
				seasonScoreValue.text = "" + Tournament.mmr;
			}

			// With no members online the value reads N/A rather than 0.
			if (SAUser.squad.GetOnlineMembersCount() != 0) {
				membersOnlineValue.text = "" + SAUser.squad.GetOnlineMembersCount();
			}
			else {
				membersOnlineValue.text = "N/A";
			}
		} else {
			SetDefaultTourneyVals();
		}

		yield return new WaitForSeconds(1.0f);
		StartCoroutine("TourneyTick");
	}
	/// <summary>
	/// Placeholders for the tournament values, used by UpdateUI and by ticks without a squad or
	/// match time.
	/// </summary>
	private void SetDefaultTourneyVals() {
		lastEnemyName.text = "N/A";
		lastResultValue.text = "N/A";
		lastScoreValue.text = "N/A";

		seasonBattlesValue.text = "N/A";
		seasonScoreValue.text = "N/A";

		membersOnlineValue.text = "N/A";
	}

	#region platoon

	/// <summary>
	/// -1 means this is not a platoon card; any other value selects platoon mode and indexes
	/// PlatoonTournament.types.
	/// </summary>
	public int platoon_id = -1;
	public void UpdatePlatoon()
	{
		PlatoonType type = PlatoonTournament.types[platoon_id];
		int delta = type.next_prime_time;

		// Play needs an assigned platoon and an open qualification.
		bool canPlay = type.platoon_id != 0 && type.qualification_time;
		playButton.gameObject.SetActive(canPlay);
		lockButton.gameObject.SetActive(!canPlay);

		squadControl.text = type.owner_platoon_name;
		// Shows the platoon's place, or - when there is no platoon or its place is not positive.
		squadControlTime.text = type.platoon != null ? type.platoon.p_place > 0 ? type.platoon.p_place.ToString() : "-" : "-";

		// The countdown shows only while qualification is closed.
		if(!type.qualification_time) {
			toAttackText.text = Localization.GetTranslationForWordIndex("TO_PLATOON_QUALIFICATION");
			timeText.text = Util.TimeToString(delta);
		} else {
			toAttackText.text = "";
			timeText.text = "";
		}

		income.text = type.income.ToString();
		// Hides the income row's parent when income is zero or less.
		income.transform.parent.gameObject.SetActive(type.income > 0);

		// The war-only badges are always hidden on platoon cards.
		owner_bonus.SetActive(false);
		special_offer.SetActive(false);
	}
	/// <summary>
	/// Same one-second self-restart as Tick.
	/// </summary>
	IEnumerator PlatoonTick() {
		UpdatePlatoon();

		yield return new WaitForSeconds(1.0f);
		StartCoroutine("PlatoonTick");
	}
	#endregion
}
