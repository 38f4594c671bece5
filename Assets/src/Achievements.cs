/*
 * Builds the player's achievement list from a JSON catalogue and a server progress array, grouping
 * the stages of each achievement and keeping a display order. Setup must run first: it joins the
 * string chunks into the static node that the Achievements constructor reads, then stores the
 * result on SAUser. Each AchievementStages holds the stage entries for one id plus the player's
 * current stage, rewarded stage and progress, which OnAchievementProgress and OnAchievementReward
 * update from later server messages. Sort positions are shifted by 100000 so rewardable
 * achievements come first and finished ones come last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SimpleJSON;
using System.Text;
using Sfs2X.Entities.Data;

/// <summary>
/// One stage of one achievement, read from a catalogue entry with single-letter keys.
/// </summary>
public class Achievement
{
    public int id;
    public int stage;
    public int amount;
    public string name;
	public string name_gc;
    public string reward_type;
    public int reward_value;
    public int sort_pos;
    public int category;
    public bool cycle_last;
    public int[] reward_vip;

    private bool m_shown = false;

    public Achievement(JSONNode o)
    {
        id = o["i"].AsInt;
        stage = o["s"].AsInt;
        amount = o["a"].AsInt;
        // Key built from id and stage, e.g. id 12 stage 3 gives "ACHIEVEMENT_12_3"; it is also the
        // PlayerPrefs key for the shown flag.
        name = "ACHIEVEMENT_" + id + "_" + stage;
		name_gc = (string)o["g"];
        reward_type = (string)o["r"];
        reward_value = o["v"].AsInt;
        sort_pos = o["p"].AsInt;

        // One-letter reward codes become full words; any other code is kept unchanged.
        switch (reward_type)
        {
            case "E": reward_type = "EXPERIENCE"; break;
            case "D": reward_type = "DOLLARS"; break;
            case "C": reward_type = "CRYSTALS"; break;
            case "R": reward_type = "RANKPOINTS"; break;
        } 

        category = o["c"].AsInt;

        // Any nonzero "l" value counts as true.
        cycle_last = (o["l"].AsInt != 0);

        var vipArray = o["vip"].AsArray;
        reward_vip = new int [vipArray.Count];
        for (int k = 0; k < vipArray.Count; ++k)
            reward_vip[k] = vipArray[k].AsInt;

        // Restores the persisted shown flag; a missing key reads as 0, meaning not shown.
        m_shown = PlayerPrefs.GetInt(name, 0) > 0;
    }

    public bool shown
    {
        get
        {
            return m_shown;
        }

        // Writes through to PlayerPrefs as 1 or 0 and saves at once.
        set
        {
            m_shown = value;

            PlayerPrefs.SetInt(name, Convert.ToInt32(value));
            PlayerPrefs.Save();
        }
    }
}

/// <summary>
/// All stages of one achievement id, plus the player's position in them.
/// </summary>
public class AchievementStages
{
    /// <summary>
    /// One-based: Current reads achievements[current_stage - 1], so the value must lie between 1
    /// and the number of stages.
    /// </summary>
    public int current_stage;
    public int rewarded_stage;
    public Achievement[] achievements;
    public int progress;

    public int sort_pos;
    /// <summary>
    /// First stage's sort position, kept so SortAchievements can recompute sort_pos from scratch.
    /// </summary>
    public int base_sort_pos;

    public enum Stage
    {
        InProgress,
        GetReward,
        Completed
    }

    public Achievement this[int index]
    {
        get { return achievements[index]; }
    }

    public Achievement Current
    {
        get { return achievements[current_stage - 1]; }
    }

    public string IconName
    {
        get
        {
            // A first stage that is not yet reached shows the generic "ACHIEVEMENT_0" icon.
            if (current_stage == 1 && progress < Current.amount)
                return "ACHIEVEMENT_0";

            string name = Current.name;

            // Strips a one- or two-digit stage suffix, so "ACHIEVEMENT_12_3" and
            // "ACHIEVEMENT_12_10" both give "ACHIEVEMENT_12".
            if (name[name.Length - 2] == '_' && Char.IsDigit(name[name.Length - 1]))
                return name.Substring(0, name.Length - 2);

            if (name[name.Length - 3] == '_' && Char.IsDigit(name[name.Length - 1]))
                return name.Substring(0, name.Length - 3);

            return name;
        }
    }

    /// <summary>
    /// InProgress until progress reaches the current stage's amount, then GetReward while
    /// rewarded_stage lags current_stage, otherwise Completed.
    /// </summary>
    public Stage stage
    {
        get
        {
            if (progress < Current.amount)
                return Stage.InProgress;

            if (rewarded_stage < current_stage)
                return Stage.GetReward;

            return Stage.Completed;
        }
    }
}

public class Achievements
{
    public Dictionary<int, AchievementStages> achievements;
    public List<AchievementStages> sorted_achievements;
    public int max_count;

    /// <summary>
    /// Expects catalogue entries ordered so that all stages of one id are adjacent, because each
    /// new id closes the previous group. The final group is added after the loop, so the catalogue
    /// needs at least one entry for stages[0] to exist.
    /// </summary>
    public Achievements(ISFSArray acp)
    {
        max_count = node["achievements"].Count;

        achievements = new Dictionary<int, AchievementStages>();
        var stages = new List<Achievement>();
        // -1 marks that no group has started yet.
        int cid = -1;
        for (int i = 0; i < max_count; ++i)
        {
            var achievement = new Achievement(node["achievements"][i]);

            if (achievement.id != cid)
            {
                if (cid != -1)
                {
                    var aStages = new AchievementStages();
                    aStages.current_stage = 1;
                    aStages.rewarded_stage = 0;
                    aStages.achievements = stages.ToArray();
                    aStages.sort_pos = stages[0].sort_pos;
                    aStages.base_sort_pos = aStages.sort_pos;
                    achievements.Add(cid, aStages);
                }

                stages.Clear();
                cid = achievement.id;
            }

            stages.Add(achievement);
        }

        var ss = new AchievementStages();
        ss.current_stage = 1;
        ss.rewarded_stage = 0;
        ss.achievements = stages.ToArray();
        ss.sort_pos = stages[0].sort_pos;
        ss.base_sort_pos = ss.sort_pos;
        achievements.Add(cid, ss);

        // Progress rows whose achievement_id is not in the catalogue are skipped.
        foreach (ISFSObject result in acp)
        {
            AchievementStages achievementStages;
			if (!achievements.TryGetValue(result.GetInt("achievement_id"), out achievementStages))
                continue;

            achievementStages.current_stage = result.GetInt("stage");
            achievementStages.rewarded_stage = result.GetInt("rewarded_stage");
            achievementStages.progress = result.GetInt("progress");

            // Reward-first ordering is applied only when the viewed id is the player's own or 0.
            if (SAUser.USER_DB_ID == MenuAchivements.id || MenuAchivements.id == 0)
            {
                if (achievementStages.progress >= achievementStages.Current.amount)
                {
                    // Subtracting 100000 pulls rewardable achievements ahead of all others, and
                    // adding it pushes completed ones to the end; e.g. base 5 becomes -99995 or
                    // 100005.
                    if (achievementStages.rewarded_stage < achievementStages.current_stage)
                        achievementStages.sort_pos = achievementStages.sort_pos - 100000;
                    else
                        achievementStages.sort_pos = achievementStages.sort_pos + 100000;
                }
            }
        }
        sorted_achievements = achievements.Values.ToList();
        sorted_achievements.Sort((a, b) => a.sort_pos.CompareTo(b.sort_pos));
    }

    /// <summary>
    /// Parsed catalogue, set by Setup and read by the constructor.
    /// </summary>
    private static SimpleJSON.JSONNode node = null;
    public static void Setup(Sfs2X.Entities.Data.ISFSObject responseData)
    {
        // The catalogue arrives split across several strings, which are concatenated before
        // parsing.
        string[] json_array = responseData.GetUtfStringArray("jachievements");
        string json = string.Empty;

        foreach (string s in json_array)
            json += s;

        json_array = null;

        node = JSON.Parse(json);

        SAUser.achievements = new Achievements(responseData.GetSFSArray("achievementprogress"));
    }

    /// <summary>
    /// Counts finished stages in one category as current_stage - 1 earlier stages, plus the current
    /// stage if it is reached; e.g. current_stage 3 with progress at its amount gives 3. The
    /// category comes from each achievement's current stage.
    /// </summary>
    public int GetCompletedStages(int category = 0)
    {
        int complete_count = 0;

        foreach (var achievem in achievements.Values)
        {
            if (achievem.Current.category == category)
            {
                complete_count += (achievem.current_stage - 1);

                if (achievem.progress >= achievem.Current.amount)
                    ++complete_count;
            }
        }

        return complete_count;
    }

    /// <summary>
    /// Sums the stage counts of every achievement whose current stage is in the category.
    /// </summary>
    public int GetTotalNumberOfStages(int category = 0)
    {
        int total_stages_count = 0;

        foreach (var achievem in achievements.Values)
        {
            if (achievem.Current.category == category)
                total_stages_count += achievem.achievements.Length;
        }

        return total_stages_count;
    }

    /// <summary>
    /// Recomputes every sort_pos from base_sort_pos with the same shift the constructor uses, then
    /// re-sorts; starting from the base keeps repeated calls from stacking shifts.
    /// </summary>
    public void SortAchievements()
    {
        foreach (var achievement in sorted_achievements)
        {
            if (achievement.progress >= achievement.Current.amount)
            {
                if (achievement.rewarded_stage < achievement.current_stage)
                    achievement.sort_pos = achievement.base_sort_pos - 100000;
                else
                    achievement.sort_pos = achievement.base_sort_pos + 100000;
            }
            else
                achievement.sort_pos = achievement.base_sort_pos;
        }

        sorted_achievements.Sort((a, b) => a.sort_pos.CompareTo(b.sort_pos));
    }

    public static void OnAchievementProgress(ISFSObject o)
    {
        int achievementId = o.GetInt("id");
        int achievementStage = o.GetInt("stage");

        // The id must be a key built by the constructor; the dictionary indexer throws otherwise.
        AchievementStages achievementStages = SAUser.achievements.achievements[achievementId];
        // Only progress changes here; stage and sort order stay as they are until a reward message
        // arrives.
        achievementStages.progress = o.GetInt("progress");
    }

    public static void OnAchievementReward(ISFSObject o)
    {
        int achievementId = o.GetInt("id");
        AchievementStages achievementStages = SAUser.achievements.achievements[achievementId];
        achievementStages.rewarded_stage = o.GetInt("rewarded_stage");
        achievementStages.current_stage = o.GetInt("stage");
        // reset_progress clears progress for the new stage.
        if (o.GetBool("reset_progress"))
            achievementStages.progress = 0;
        // Re-sorts because the new stage or rewarded stage can move the achievement between the
        // reward, normal and completed groups.
        SAUser.achievements.SortAchievements();
    }

    private static bool IsReportAchievementInProgress = false;

    /// <summary>
    /// On iOS only, sends first-stage progress for the listed ids as newline-separated lines that
    /// alternate id and percent.
    /// </summary>
    public void CheckAchievementsToReport()
    {
        if (!NativePlugin.IsIOS())
            return;

        StringBuilder achievementIDs = new StringBuilder(16384);
        List<int> achIdsToReport = new List<int>() { 
            1, 2, 4, 5, 6, 7, 8, 9, 10, 
            11, 12, 14, 15, 16, 17, 19, 20, 32, 33, 34 
        };

        int count = 0;
        foreach (AchievementStages a in achievements.Values)
        {
            // Only entries whose current stage is 1 and that have some progress are sent.
            if (achIdsToReport.Contains(a.Current.id) && a.Current.stage == 1 && a.progress > 0)
            {
                achievementIDs.Append(a.Current.id);
                achievementIDs.Append('\n');

                // Integer percent capped at 100; e.g. 30 of 40 gives 75, and 50 of 40 gives 125,
                // then 100.
                achievementIDs.Append(Math.Min(100, a.progress * 100 / a.Current.amount));
                achievementIDs.Append('\n');
            }
        }

        Debug.Log("Reporting ach: " + achievementIDs.ToString());

        if (achievementIDs.Length == 0)
            return;

        // Drops the trailing newline so the text ends on the last percent.
        achievementIDs.Length--;
        GameKitPlugin.ReportAchievements(achievementIDs.ToString());
    }

    /// <summary>
    /// Same format as CheckAchievementsToReport, restricted to the given id.
    /// </summary>
    public void ReportSingleAchievement(int id)
    {
        if (!NativePlugin.IsIOS())
            return;

        StringBuilder achievementIDs = new StringBuilder(16384);
        List<int> achIdsToReport = new List<int>() { 
            1, 2, 4, 5, 6, 7, 8, 9, 10, 
            11, 12, 14, 15, 16, 17, 19, 20, 32, 33, 34 
        };

        int count = 0;
        foreach (AchievementStages a in achievements.Values)
        {
            if (achIdsToReport.Contains(a.Current.id) && a.Current.stage == 1 && a.progress > 0 && a.Current.id == id)
            {
                achievementIDs.Append(a.Current.id);
                achievementIDs.Append('\n');

                achievementIDs.Append(Math.Min(100, a.progress * 100 / a.Current.amount));
                achievementIDs.Append('\n');
            }
        }

        // Returns before logging when nothing matched.
        if (achievementIDs.Length == 0)
            return;

        Debug.Log("Reporting ach: " + achievementIDs.ToString());

        achievementIDs.Length--;
        GameKitPlugin.ReportAchievements(achievementIDs.ToString());
    }

    /// <summary>
    /// Polls GameKitPlugin once a second while it reports 0, then clears
    /// IsReportAchievementInProgress.
    /// </summary>
    private System.Collections.IEnumerable WaitForResult()
    {
        while (GameKitPlugin.GetResult() == 0)
            yield return new WaitForSeconds(1);

        if (GameKitPlugin.GetResult() == 1)
        {
        }

        IsReportAchievementInProgress = false;
    }

}
