/*
 * Builds localized count and countdown strings. GetNumEnding picks one of three word forms for a
 * number, and the GetEndingTime overloads turn the gap between two timestamps in seconds into text
 * with up to two units (minutes and seconds, hours and minutes, or days and hours), passing each
 * number through GetNumEnding with unit words fetched from Localization. GetEndingTimeHour instead
 * formats the gap as a clock-style HH:MM:SS string. All three countdown methods share the same
 * worded fallback when the end is not after the current time.
 */
using UnityEngine;

public static class Words
{
    /// <summary>
    /// Selects the style prefixes GetEndingTime puts before numbers and unit words, and for shop
    /// also a shorter one-unit output.
    /// </summary>
    public enum ColorTypes
    {
        upgrade,
        shop

    }

    /// <summary>
    /// Chooses among three forms by the last two digits: index 0 when the number ends in 1, index 1
    /// when it ends in 2 to 4, index 2 otherwise, with 11 to 19 always taking index 2; endingArray
    /// needs at least three entries.
    /// </summary>
    public static string GetNumEnding(int number, string[] endingArray)
    {
        string ending = string.Empty;
        // Only the last two digits matter: 121 becomes 21 and takes index 0, 112 becomes 12 and
        // takes index 2, 104 becomes 4 and takes index 1; a negative number leaves a negative
        // remainder and falls to index 2.
        number %= 100;
        if (number >= 11 && number <= 19)
        {
            ending = endingArray[2];
        }
        else
        {
            switch (number % 10)
            {
                case 1:
                    ending = endingArray[0];
                    break;
                case 2:
                case 3:
                case 4:
                    ending = endingArray[1];
                    break;
                default:
                    ending = endingArray[2];
                    break;
            }
        }
        return ending;
    }

    /// <summary>
    /// Returns the time left from current to end, both in seconds, as number-and-unit pairs; each
    /// number is preceded by separatorSytles[0] and each unit word by separatorSytles[1].
    /// </summary>
    public static string GetEndingTime(int current, int end, Words.ColorTypes colorType)
    {
        string string_time = string.Empty;
        int seconds = end - current;
        // A colorType other than the two below keeps this array of two nulls, which concatenate as
        // empty text.
        string[] separatorSytles = new string[2];
        if (colorType == ColorTypes.upgrade)
        {
            // upgrade uses different prefixes for the number and the unit word; shop uses one
            // prefix for both.
            separatorSytles = new string[] {"^Cffffffff","^Cbbbbbbff"};
        }
        if (colorType == ColorTypes.shop)
        {
            separatorSytles = new string[] { "^Cffb400ff", "^Cffb400ff" };
        }

        if(seconds > 0)
        {

                // seconds / 60 is integer division, so this branch covers 1 to 3599 seconds and
                // the minutes are already truncated before RoundToInt.
                if ((seconds / 60) < 60)
                {
                    int min = Mathf.RoundToInt(seconds / 60);
                    if (colorType == ColorTypes.upgrade)
                    {
                        // Example: 125 seconds gives min = 2 and, after the subtraction below, 5
                        // seconds, so the text is 02, the minute word, 05, the second word; each
                        // unit word is passed three times, so GetNumEnding returns the same word
                        // for any count.
                        string_time += separatorSytles[0] + string.Format("{0:00}", min) + " " + separatorSytles[1] + Words.GetNumEnding(min, new string[] { Localization.GetTranslationForWord(Localization.GetWord("TIME_MIN")), Localization.GetTranslationForWord(Localization.GetWord("TIME_MIN")), Localization.GetTranslationForWord(Localization.GetWord("TIME_MIN")) }) + " ";

                        seconds -= (min * 60);
                        string_time += separatorSytles[0] + string.Format("{0:00}", seconds) + " " + separatorSytles[1] + Words.GetNumEnding(seconds, new string[] { Localization.GetTranslationForWord(Localization.GetWord("TIME_SEC")), Localization.GetTranslationForWord(Localization.GetWord("TIME_SEC")), Localization.GetTranslationForWord(Localization.GetWord("TIME_SEC")) });
                    }
                    if (colorType == ColorTypes.shop)
                    {
                        // shop shows one unit only: the minutes when there is at least one,
                        // otherwise the seconds; min is 0 in the else branch, so the subtraction
                        // leaves seconds unchanged.
                        if (min > 0)
                        {
                            string_time += separatorSytles[0] + string.Format("{0:00}", min) + " " + separatorSytles[1] + Words.GetNumEnding(min, new string[] { Localization.GetTranslationForWord(Localization.GetWord("TIME_MIN")), Localization.GetTranslationForWord(Localization.GetWord("TIME_MIN")), Localization.GetTranslationForWord(Localization.GetWord("TIME_MIN")) }) + " ";
                        }
                        else
                        {
                            seconds -= (min * 60);
                            string_time += separatorSytles[0] + string.Format("{0:00}", seconds) + " " + separatorSytles[1] + Words.GetNumEnding(seconds, new string[] { Localization.GetTranslationForWord(Localization.GetWord("TIME_SEC")), Localization.GetTranslationForWord(Localization.GetWord("TIME_SEC")), Localization.GetTranslationForWord(Localization.GetWord("TIME_SEC")) });
                        }
                    }
                }
                else if ((seconds/3600) < 24)
                {
                    // Reached for 3600 to 86399 seconds, so hours runs from 1 to 23.
                    int hours = Mathf.RoundToInt((float)(seconds / 3600));
                    if (colorType == ColorTypes.upgrade)
                    {
                        string_time += separatorSytles[0] + string.Format("{0:00}", hours) + " " + separatorSytles[1] + Words.GetNumEnding(hours, new string[] { Localization.GetTranslationForWord(Localization.GetWord("TIME_HOUR")), Localization.GetTranslationForWord(Localization.GetWord("TIME_HOURS2")), Localization.GetTranslationForWord(Localization.GetWord("TIME_HOURS5")) }) + " ";

                        // The remainder after whole hours becomes whole minutes, truncating
                        // leftover seconds, and a zero result adds no minutes part: 7500 seconds
                        // gives 02 hours 05 minutes, while 7259 seconds gives 02 hours alone.
                        seconds -= (hours * 60 * 60);
                        seconds = Mathf.RoundToInt((float)(seconds / 60));

                        if (seconds != 0)
                        {
                            string_time += separatorSytles[0] + string.Format("{0:00}", seconds) + " " + separatorSytles[1] + Words.GetNumEnding(seconds, new string[] { Localization.GetTranslationForWord(Localization.GetWord("TIME_MIN")), Localization.GetTranslationForWord(Localization.GetWord("TIME_MIN")), Localization.GetTranslationForWord(Localization.GetWord("TIME_MIN")) });
                        }
                    }

                    if (colorType == ColorTypes.shop)
                    {
                        // In this branch hours is at least 1, so shop output is the hours part
                        // alone.
                        if (hours > 0)
                        {
                            string_time += separatorSytles[0] + string.Format("{0:00}", hours) + " " + separatorSytles[1] + Words.GetNumEnding(hours, new string[] { Localization.GetTranslationForWord(Localization.GetWord("TIME_HOUR")), Localization.GetTranslationForWord(Localization.GetWord("TIME_HOURS2")), Localization.GetTranslationForWord(Localization.GetWord("TIME_HOURS5")) }) + " ";
                        }
                        else
                        {
                            seconds -= (hours * 60 * 60);
                            seconds = Mathf.RoundToInt((float)(seconds / 60));

                            if (seconds != 0)
                            {
                                string_time += separatorSytles[0] + string.Format("{0:00}", seconds) + " " + separatorSytles[1] + Words.GetNumEnding(seconds, new string[] { Localization.GetTranslationForWord(Localization.GetWord("TIME_MIN")), Localization.GetTranslationForWord(Localization.GetWord("TIME_MIN")), Localization.GetTranslationForWord(Localization.GetWord("TIME_MIN")) });
                            }
                        }
                    }
                }
                else if ((seconds / 86400) >= 1)
                {
                    // Reached for 86400 seconds or more, so days is at least 1; counts above 99
                    // still print in full, since {0:00} only sets a minimum of two digits.
                    int days = Mathf.RoundToInt((float)(seconds / 86400));
                    if (colorType == ColorTypes.upgrade)
                    {
                        string_time += separatorSytles[0] + string.Format("{0:00}", days) + " " + separatorSytles[1] + Words.GetNumEnding(days, new string[] { Localization.GetTranslationForWord(Localization.GetWord("TIME_DAY")), Localization.GetTranslationForWord(Localization.GetWord("TIME_DAYS2")), Localization.GetTranslationForWord(Localization.GetWord("TIME_DAYS5")) }) + " ";

                        // Leftover hours are truncated the same way: 90000 seconds gives 01 day 01
                        // hour, and a remainder under 3600 seconds shows days alone.
                        seconds -= (days * 24 * 60 * 60);
                        seconds = Mathf.RoundToInt((float)(seconds / 3600));

                        if (seconds != 0)
                        {
                            string_time += separatorSytles[0] + string.Format("{0:00}", seconds) + " " + separatorSytles[1] + Words.GetNumEnding(seconds, new string[] { Localization.GetTranslationForWord(Localization.GetWord("TIME_HOUR")), Localization.GetTranslationForWord(Localization.GetWord("TIME_HOURS2")), Localization.GetTranslationForWord(Localization.GetWord("TIME_HOURS5")) });
                        }
                    }

                    if (colorType == ColorTypes.shop)
                    {
                        // days is at least 1 here, so shop shows the days part alone.
                        if (days > 0)
                        {
                            string_time += separatorSytles[0] + string.Format("{0:00}", days) + " " + separatorSytles[1] + Words.GetNumEnding(days, new string[] { Localization.GetTranslationForWord(Localization.GetWord("TIME_DAY")), Localization.GetTranslationForWord(Localization.GetWord("TIME_DAYS2")), Localization.GetTranslationForWord(Localization.GetWord("TIME_DAYS5")) }) + " ";
                        }
                        else
                        {
                            seconds -= (days * 24 * 60 * 60);
                            seconds = Mathf.RoundToInt((float)(seconds / 3600));

                            if (seconds != 0)
                            {
                                string_time += separatorSytles[0] + string.Format("{0:00}", seconds) + " " + separatorSytles[1] + Words.GetNumEnding(seconds, new string[] { Localization.GetTranslationForWord(Localization.GetWord("TIME_HOUR")), Localization.GetTranslationForWord(Localization.GetWord("TIME_HOURS2")), Localization.GetTranslationForWord(Localization.GetWord("TIME_HOURS5")) });
                            }
                        }
                    }
                }
        }
        else
        {
            // Zero or negative time left yields a fixed zero-minutes, zero-seconds text in the
            // chosen style.
            string_time += separatorSytles[0] + "00 " + separatorSytles[1] + Localization.GetTranslationForWord(Localization.GetWord("TIME_MIN")) + " " + separatorSytles[0] + "00 " + separatorSytles[1] + Localization.GetTranslationForWord(Localization.GetWord("TIME_SEC")) + " ";
        }
        return string_time;
    }

    /// <summary>
    /// Same breakdown as the upgrade style of the overload above, but with empty prefixes, so the
    /// text carries no style markup.
    /// </summary>
    public static string GetEndingTime(int current, int end)
    {
        string string_time = string.Empty;
        int seconds = end - current;
        string[] separatorSytles = new string[] { string.Empty, string.Empty };

        if (seconds > 0)
        {
            
            if ((seconds / 60) < 60)
            {
                // Under one hour: minutes then seconds, for example 59 seconds gives 00 minutes 59
                // seconds.
                int min = Mathf.RoundToInt(seconds / 60);
                string_time += separatorSytles[0] + string.Format("{0:00}", min) + " " + separatorSytles[1] + Words.GetNumEnding(min, new string[] { Localization.GetTranslationForWord(Localization.GetWord("TIME_MIN")), Localization.GetTranslationForWord(Localization.GetWord("TIME_MIN")), Localization.GetTranslationForWord(Localization.GetWord("TIME_MIN")) }) + " ";

                seconds -= (min * 60);
                string_time += separatorSytles[0] + string.Format("{0:00}", seconds) + " " + separatorSytles[1] + Words.GetNumEnding(seconds, new string[] { Localization.GetTranslationForWord(Localization.GetWord("TIME_SEC")), Localization.GetTranslationForWord(Localization.GetWord("TIME_SEC")), Localization.GetTranslationForWord(Localization.GetWord("TIME_SEC")) });
            }
            else if ((seconds / 3600) < 24)
            {
                // One to 23 hours: hours plus whole minutes, with the minutes omitted when zero.
                int hours = Mathf.RoundToInt((float)(seconds / 3600));
                string_time += separatorSytles[0] + string.Format("{0:00}", hours) + " " + separatorSytles[1] + Words.GetNumEnding(hours, new string[] { Localization.GetTranslationForWord(Localization.GetWord("TIME_HOUR")), Localization.GetTranslationForWord(Localization.GetWord("TIME_HOURS2")), Localization.GetTranslationForWord(Localization.GetWord("TIME_HOURS5")) }) + " ";

                seconds -= (hours * 60 * 60);
                seconds = Mathf.RoundToInt((float)(seconds / 60));

                if (seconds != 0)
                {
                    string_time += separatorSytles[0] + string.Format("{0:00}", seconds) + " " + separatorSytles[1] + Words.GetNumEnding(seconds, new string[] { Localization.GetTranslationForWord(Localization.GetWord("TIME_MIN")), Localization.GetTranslationForWord(Localization.GetWord("TIME_MIN")), Localization.GetTranslationForWord(Localization.GetWord("TIME_MIN")) });
                }
            }
            else if ((seconds / 86400) >= 1)
            {
                // A day or more: days plus whole hours, with the hours omitted when zero.
                int days = Mathf.RoundToInt((float)(seconds / 86400));
                string_time += separatorSytles[0] + string.Format("{0:00}", days) + " " + separatorSytles[1] + Words.GetNumEnding(days, new string[] { Localization.GetTranslationForWord(Localization.GetWord("TIME_DAY")), Localization.GetTranslationForWord(Localization.GetWord("TIME_DAYS2")), Localization.GetTranslationForWord(Localization.GetWord("TIME_DAYS5")) }) + " ";

                seconds -= (days * 24 * 60 * 60);
                seconds = Mathf.RoundToInt((float)(seconds / 3600));

                if (seconds != 0)
                {
                    string_time += separatorSytles[0] + string.Format("{0:00}", seconds) + " " + separatorSytles[1] + Words.GetNumEnding(seconds, new string[] { Localization.GetTranslationForWord(Localization.GetWord("TIME_HOUR")), Localization.GetTranslationForWord(Localization.GetWord("TIME_HOURS2")), Localization.GetTranslationForWord(Localization.GetWord("TIME_HOURS5")) });
                }
            }
        }
        else
        {
            string_time += separatorSytles[0] + "00 " + separatorSytles[1] + Localization.GetTranslationForWord(Localization.GetWord("TIME_MIN")) + " " + separatorSytles[0] + "00 " + separatorSytles[1] + Localization.GetTranslationForWord(Localization.GetWord("TIME_SEC")) + " ";
        }
        return string_time;
    }

    /// <summary>
    /// Formats the time left as HH:MM:SS with no unit words; hours are not wrapped into days, so
    /// 90061 seconds gives 25:01:01.
    /// </summary>
    public static string GetEndingTimeHour(int current, int end)
    {
        string string_time = string.Empty;
        int seconds = end - current;
        string[] separatorSytles = new string[] { string.Empty, string.Empty };

        if (seconds > 0)
        {
            // Integer division truncates each unit before its share is subtracted, so the three
            // fields always add back up to the original number of seconds.
            int hours = Mathf.RoundToInt((float)(seconds / 3600));
            string_time += string.Format("{0:00}", hours) + ":";
            seconds -= (hours * 60 * 60);

            int min = Mathf.RoundToInt((float)(seconds / 60));
            string_time += string.Format("{0:00}", min) + ":";
            seconds -= (min * 60);

            string_time += string.Format("{0:00}", seconds);
        }
        else
        {
            // Zero or negative time left uses the same worded fallback as GetEndingTime rather
            // than a clock-style zero.
            string_time += separatorSytles[0] + "00 " + separatorSytles[1] + Localization.GetTranslationForWord(Localization.GetWord("TIME_MIN")) + " " + separatorSytles[0] + "00 " + separatorSytles[1] + Localization.GetTranslationForWord(Localization.GetWord("TIME_SEC")) + " ";
        }
        return string_time;
    }

}
