/*
 * Time helpers built on the server-synchronised millisecond clock in SniperArena.synctime, plus
 * number formatting, colour-coded player name building and an in-place list shuffle. The "now"
 * helpers truncate that clock to whole seconds and rebuild a UTC DateTime from it. Daily and
 * weekly boundaries are shifted by ServerData.RESTART_TIME_UTC hours, and the weekly one also by
 * ServerData.RATING_RECALC_DAY days. Formatting and name helpers depend only on their arguments
 * and the localisation tables.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

public static class Util
{
	private static System.Globalization.NumberFormatInfo numberFormatInfo;
        private static readonly DateTime UnixEpoch = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	static System.Random rng = new System.Random();

	public static long GetUTCUnixTimeSecs ()
	{
		// Reads the device clock, not the synced clock the other helpers use, so the two can
		// disagree.
		return (long)(DateTime.UtcNow - UnixEpoch).TotalSeconds;
	}


	public static long GetUTCUnixTimeMSecs ()
	{
		return SniperArena.synctime;
	}


	public static int GetUTCUnixTimeSecsLikeInt ()
	{
		// Truncates the synced milliseconds to whole seconds before narrowing to int.
		return (int)(SniperArena.synctime/1000);
	}

	public static DateTime Now ()
	{
		int t = Util.GetUTCUnixTimeSecsLikeInt ();
		DateTime ret =  Util.UnixEpoch.AddSeconds (t);
		return ret;
	}

	public static int GetUTCUnixTimeSecsLikeIntDay ()
	{
		// Returns the next restart moment. With a restart hour of 3, 10:00 on day D gives D+1
		// 03:00 and 01:00 gives D 03:00. From the start of the restart hour onward it already
		// moves to the next day.
		int t = Util.GetUTCUnixTimeSecsLikeInt ();
		DateTime d = Util.UnixEpoch.AddSeconds(t);
		t = (int)(d.Date - Util.UnixEpoch).TotalSeconds;
		if (d.Hour >= ServerData.RESTART_TIME_UTC) {
			t += 24 * 3600 + ServerData.RESTART_TIME_UTC * 3600;
		} else {
			t += ServerData.RESTART_TIME_UTC * 3600;
		}

		return t;
	}

	public static int DeltaTimeOfDay(int time_of_day_seconds)
	{
		DateTime now = Util.Now ();
		// Seconds until the given time of day. Landing exactly on it counts as a full day ahead,
		// because zero is pushed to 24h.
		int delta = time_of_day_seconds-((int)now.TimeOfDay.TotalSeconds);
		if (delta <= 0) {
			delta += 24*3600;
		}
		return delta;
	}
	
	
	public static NumberFormatInfo GetNumberFormat()
	{

		// Clones the invariant format on every call, so callers get a fresh object and the static
		// field only holds the latest one.
		numberFormatInfo = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
		numberFormatInfo.NumberGroupSeparator = " ";
		numberFormatInfo.NumberDecimalDigits = 0;
		
		return numberFormatInfo;
	}

	public static int EndOfTheWeek()
	{
		int now = GetUTCUnixTimeSecsLikeInt();
                // The modulo gives the seconds elapsed since the last weekly boundary on the
                // epoch-aligned grid shifted by the recalc day and restart hour. Subtracting it
                // yields that boundary, and adding a week gives the next one.
                int mon = now - (now - ServerData.RATING_RECALC_DAY*24*3600 - ServerData.RESTART_TIME_UTC*3600) % (7 * 24 * 3600);

                int end = mon + 7 * 24 * 3600;
		return end;
	}

	public static int ToSeconds(int prime_time)
	{
		// Expects HHMM packed into an int: 2130 gives 21*3600 + 30*60 = 77400 seconds.
		int hour = prime_time / 100;
		int minutes = prime_time % 100;
		return hour*3600 + minutes*60;
	}


	public static string TimeToString(int delta)
	{
		// Hours are not wrapped at 24. 3725 gives "1:02:05", and negative input prints "0:00:00".
		int hour = delta/3600;
		int min = (delta%3600)/60;
		int sec = (delta%60);
		
		if (delta < 0) {
			hour = 0;
			min = 0;
			sec = 0;
		}
		
		return "" + hour+":"+String.Format ("{0:00}", min)+":" + String.Format("{0:00}",sec);
	}
	
	
	
	public static string TimeToString(long delta)
	{
		// Takes milliseconds and appends them as a four-digit field: 3725123 gives "1:02:05:0123".
		long msecs = delta%1000;
		delta = delta/1000;
		
		long hour = delta/3600;
		long min = (delta%3600)/60;
		long sec = delta%60;
		
		if (delta < 0) {
			hour = 0;
			min = 0;
			sec = 0;
		}
		
		return "" + hour+":"+String.Format ("{0:00}", min)+":" + String.Format("{0:00}",sec)+":"+String.Format("{0:0000}",msecs);
	}
	
	public static string GetFullName(string name, string squadName, bool mercenary, int merc_league, int t_own, bool t_owned=false)
	{
		// Each prefix goes in front of the previous result. The final order is territory tag,
		// mercenary tag, squad tag, then the upper-cased name, and the ^C codes colour each tag.
		string fullName = name.ToUpper();
		if (squadName!=string.Empty) {
			fullName="["+squadName.ToUpper()+"] "+fullName;
		}
		if (mercenary) {
			// The mercenary tag shows 4 minus the league, so league 1 displays 3.
			int h=4-merc_league; 
                    fullName = "^CE13E2DFF[" + Localization.GetTranslationForWordIndex("MERC_TAG_2") + h.ToString() + "] ^CffffffFF" + fullName;
		}
		if (t_own!=0) {
			if (t_owned) {
				List<string> ts = new List<string>();
				// When t_owned is set, t_own is read as a bitmask of bits 30 down to 1, each
				// mapping to a "T"+bit word. Bit 0 is never read. Otherwise t_own itself is the
				// single word index.
				for (int i = 30; i > 0; i--) {
					if ((t_own & (1<<i))>0) {
						ts.Add(Localization.GetTranslationForWordIndex ("T"+i));
					}
				}
				fullName="^CFEB300FF["+string.Join (",", ts.ToArray())+"] ^CffffffFF"+fullName;
			} else {
				fullName="^CFEB300FF["+Localization.GetTranslationForWordIndex ("T"+t_own.ToString ())+"] ^CffffffFF"+fullName;
			}
		}
		
		return fullName;
	}

	public static void Shuffle<T>(this IList<T> list)
	{
		// Fisher–Yates: walks from the end, swapping each slot with a random one at or before it,
		// using the shared static Random.
		int n = list.Count;
		while (n > 1) {
			n--;
			int k = rng.Next(n + 1);
			T value = list[k];
			list[k] = list[n];
			list[n] = value;
		}
	}
}
