/*
 * Fills a credits-style cell. The role label is shown only when it differs from the previous row's
 * role. The name text lists the war times of each tournament type, converted from server HHMM
 * values into the device's local time, and uses 12-hour AM/PM format for English or Spanish in
 * some UTC offsets.
 */
using UnityEngine;
using System;

public class PlatoonInfoMenu : InfoMenu {

	protected override void OnPrepareCell(CreditsElement newelement,int i) {
		// The first row always gets a role label; later rows get one only when the role changes.
		if (i > 0) {
			if (workers[i].role != workers[i - 1].role) {
				LocalizationTextMesh entext = newelement.role.gameObject.AddComponent<LocalizationTextMesh>();
				entext.wordIndex = workers[i].role;
			}
			else {
				// Same role as the row above, so the label is left blank to group the rows.
				newelement.role.text = string.Empty;
			}
		}
		else {
			LocalizationTextMesh entext = newelement.role.gameObject.AddComponent<LocalizationTextMesh>();
			entext.wordIndex = workers[i].role;
		}
		
		tk2dTextMesh tmin = newelement.peoplename.gameObject.GetComponent<tk2dTextMesh>();
		string time = Localization.GetTranslationForWordIndex(workers[i].name) + "\n";
		TimeZone tzone = TimeZone.CurrentTimeZone;
		TimeSpan tspan = tzone.GetUtcOffset(DateTime.Now);
		int delta_hour = tspan.Hours;

		int width = 0;
		int height = 0;
		foreach (var l in PlatoonTournament.GetTypes()) {
			foreach (PlatoonsTimes pt in l.times) {
				int time2 = pt.time;
				// The time is packed as HHMM, so 1930 splits into hour 19 and minute 30.
				int hour = time2 / 100;
				int min = time2 % 100;
				int min2 = min + tspan.Minutes;
				// Minute overflow carries into the hour. For example, 1930 at +5:30 gives min2 =
				// 60 and hour2 = 19 + 5 + 1 = 25, then min2 becomes 0 and hour2 wraps to 1, which
				// is shown as 1:00. At -5:30, 1915 gives min2 = -15, a borrow of 1, and minute 45.
				int hour2 = hour + delta_hour + (min2 < 0 ? -1 : (min2 >= 60 ? 1 : 0));
				min2 = (min2 + 60) % 60;
				if (hour2 < 0) {
					hour2 = 24 + hour2;
				}
				if (hour2 >= 24) {
					hour2 -= 24;
				}
				// Repacked as HHMM and split again, so width is the hour and height is the minute.
				int minutes = hour2 * 100 + min2;
				width = minutes / 100;
				height = minutes % 100;
				if (
					(Application.systemLanguage == SystemLanguage.English ||
					Application.systemLanguage == SystemLanguage.Spanish) &&
					((delta_hour >= -11 && delta_hour <= -3) || (delta_hour >= 8 && delta_hour <= 10))
				) {
					// Hour 12 shows as 12 PM, 13 to 23 lose 12 and show PM (1730 becomes 5:30 PM),
					// 0 shows as 12 AM, and 1 to 11 show AM.
					if (width == 12) {
						string t = "" + width + ":" + string.Format("{0:00}", height) + " PM";
						time += Localization.GetTranslationForWordIndex("PLATOON_WAR_" + l.type) + ": " + t + "\n";
					}
					else if (width > 12) {
						width -= 12;
						string t = "" + width + ":" + string.Format("{0:00}", height) + " PM";
						time += Localization.GetTranslationForWordIndex("PLATOON_WAR_" + l.type) + ": " + t + "\n";
					}
					else if (width == 0) {
						width = 12;
						string t = "" + width + ":" + string.Format("{0:00}", height) + " AM";
						time += Localization.GetTranslationForWordIndex("PLATOON_WAR_" + l.type) + ": " + t + "\n";
					}
					else {
						string t = "" + width + ":" + string.Format("{0:00}", height) + " AM";
						time += Localization.GetTranslationForWordIndex("PLATOON_WAR_" + l.type) + ": " + t + "\n";
					}
				}
				else {
					// 24-hour form, with the minute padded to two digits and the hour left
					// unpadded.
					string t = "" + width + ":" + string.Format("{0:00}", height);
					time += Localization.GetTranslationForWordIndex("PLATOON_WAR_" + l.type) + ": " + t + "\n";
				}
			}
		}
		tmin.text = time;
    }

}
