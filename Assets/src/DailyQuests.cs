using UnityEngine;

// The daily quest label: on the map menu (the selected map's active quest) and in the battle statistic
public class DailyQuests : MonoBehaviour
{
	public tk2dTextMesh text;

	public void SetInGameDailyQuest(DailyQuestSimple quest)
	{
		gameObject.SetActive(quest != null);
		if (quest != null)
			text.text = quest.name + " " + quest.progress + "/" + quest.amount;
	}

	public void SetDailyQuests(string mapName, SniperArena.BattleMode type)
	{
		// Only deathmatch with a known map shows a quest; otherwise the label is hidden.
		DailyQuest quest = type == SniperArena.BattleMode.DeathMatch && mapName != null ? ServerData.GetActiveQuestForMap(mapName) : null;
		SetInGameDailyQuest(quest != null ? new DailyQuestSimple(quest) : null);
	}
}
