/*
 * Sets up the bottom bar of a map-selection page. In squad war, squad tournament and platoon modes
 * it also polls the socket server while the page is enabled. OnEnable takes the battle mode from
 * the parent's MenuMapsScroll. InitMapSelect then toggles the MapSelectMenuBottom objects from the
 * four flags, picks the chat section and asks the scroll to refresh war, quest or platoon data.
 * Tick reruns itself every second but sends requests only after update_span has passed.
 */
using System.Collections;
using UnityEngine;
using BattleMode = SniperArena.BattleMode;

public class MapsMenu : MonoBehaviour
{
	public bool dailyQuestsActive, warBidActive, checkInActive, platoonActive;

	/// <summary>
	/// Counts enables; squad war data is refreshed only from the second enable on.
	/// </summary>
	private int first_start;

	void Start ()
	{
		
		InitMapSelect ();
	}

	private BattleMode type;

	private int last_update;

	private int update_span = 60;

	void OnEnable ()
	{
		// Set before InitMapSelect runs, so its mode checks use the current mode.
		type = transform.parent.GetComponent<MenuMapsScroll> ().type;

		this.first_start++;

		InitMapSelect ();

		if (type == BattleMode.SquadWar ||
			type == BattleMode.SquadTournament ||
			type == BattleMode.Platoon) {

			StartCoroutine ("Tick");

			Debug.Log ("MMS Enable");
		}
	}

	void OnDisable ()
	{
		if (type == BattleMode.SquadWar ||
			type == BattleMode.SquadTournament ||
			type == BattleMode.Platoon) {

			StopCoroutine ("Tick");

			Debug.Log ("MMS Disable");
		}
	}

	void InitMapSelect ()
	{
		MapSelectMenuBottom sd = GetComponentInParent<MapSelectMenuBottom> ();

		sd.checkIn.SetActive (this.checkInActive);
		sd.dailyQuests.SetActive (this.dailyQuestsActive);
		sd.warBid.SetActive (this.warBidActive);

		sd.chatBtn.SetActive (this.warBidActive ||
			this.checkInActive ||
			this.platoonActive);

		sd.infoWarBtn.SetActive (this.warBidActive);
		sd.infoTournnamentBtn.SetActive (this.checkInActive);

		// Shown only when no flag is set and the user has no squad.
		sd.noTeamDeathmatch.SetActive (
			!this.platoonActive &&
			!this.dailyQuestsActive &&
			!this.warBidActive &&
			!this.checkInActive &&
			SAUser.squad_id == 0);

		sd.infoPlatoonBtn.SetActive (this.platoonActive);
		sd.platoonBid.SetActive (this.platoonActive);


		if (type == BattleMode.Platoon) {
			ChatMenuTab.currentSection = ChatMenuElements.Sections.platoons;
		}

		if (type == BattleMode.SquadWar) {
			ChatMenuTab.currentSection = ChatMenuElements.Sections.alliance;
		}

		if (type == BattleMode.TeamVsTeam || type == BattleMode.SquadTournament) {
			ChatMenuTab.currentSection = ChatMenuElements.Sections.squad;
		}

		if (this.warBidActive) {
			MenuMapsScroll ms = transform.parent.GetComponent<MenuMapsScroll> ();	

			if (this.first_start >= 2) {
				ms.UpdateSquadWar ();
			}
		} else if (this.dailyQuestsActive) {
			MenuMapsScroll ms = transform.parent.GetComponent<MenuMapsScroll> ();

			ms.SetDailyQuests ();
		}

		if (this.platoonActive) {
			MenuMapsScroll ms = transform.parent.GetComponent<MenuMapsScroll> ();

			ms.UpdatePlatoon ();
		}
	}

	IEnumerator Tick ()
	{
		int now_sec = Util.GetUTCUnixTimeSecsLikeInt ();

		// last_update starts at 0, so the first tick sends at once; at time 1000 it stores 960, so
		// the next send waits until the time passes 1020.
		if ((now_sec - this.last_update) > this.update_span) {

			this.last_update = Util.GetUTCUnixTimeSecsLikeInt () / this.update_span * this.update_span;

			if (SAUser.squad_id != 0) {
				if (type == BattleMode.SquadWar) {
					SocketServerLink.Instance.AllianceGetRegistration ();
				}

				if (type == BattleMode.SquadTournament) {
					SocketServerLink.Instance.TournamentGetInfo ();
				}
			}

			if (type == BattleMode.Platoon) {
				SocketServerLink.Instance.PlatoonGetRegistration ();
			}
		}

		yield return new WaitForSeconds (1.0f);

		StartCoroutine ("Tick");
	}
}
