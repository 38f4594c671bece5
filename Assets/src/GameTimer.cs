/*
 * Counts a round down once per second, shows the remaining time on the HUD timer and tints the
 * timer background by the winning team. Start loads the round length and draws it. Counting begins
 * only when StartTimer is called. Each TimerTick waits a second, decrements and starts the next
 * tick until time reaches zero.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameTimer:MonoBehaviour
{
	public tk2dTextMesh timerMesh;

	public int time = ServerData.ROUND_TIME;
	public Color gray = new Color32(0,0,0,127);
	public Color blue = new Color(0, 0.12f, 0.27f, 0.6f);
	public Color red = new Color(0.23f, 0f, 0, 0.6f);

	DateTime dateTime;

	tk2dSlicedSprite sprite;

	void Start()
	{
		if(HudSkin.current == HudSkin.Skin.custom)
		{
			gray = new Color32(0,0,0,0);
		}

		sprite = HudBridge.instance.timerBack;
		sprite.SetSprite("white1px");
		time = ServerData.GetRoundTime(SniperArena.gametoload);
		SetupDateTime();
		UpdateTimerMesh();
	}

	void Update () {
		// team_winner 0 selects gray, 1 selects blue and any other value selects red.
		sprite.color = PlayerBattleStats.team_winner == 0 ? gray : PlayerBattleStats.team_winner == 1 ? blue : red;
	}

	public void StartTimer() {		
		StartCoroutine("TimerTick");			
	}

	public void SetupDateTime()
	{
		// Seconds are added to the Unix epoch so the HUD can format the remaining time as a clock,
		// so 75 seconds becomes 00:01:15.
		dateTime = new DateTime(1970,1,1,0,0,0,DateTimeKind.Utc);
		dateTime = dateTime.AddSeconds(time);
	}

	public void UpdateTimerMesh()
	{
		HudBridge.instance.UpdateTimerMesh(dateTime);
	}

	IEnumerator TimerTick()
	{
		yield return new WaitForSeconds(1);
		if(time > 0)
		{
			time--;
			StartCoroutine("TimerTick");			
		} else {
			Debug.Log("Timer end client");
		}

		// Ticks that leave 1 to 10 seconds play the red animation. The tick that reaches 0 does
		// not.
		if(time <= 10 && time > 0)
			HudBridge.instance.AnimateTimerMesh("red_sound");

		SetupDateTime();
		UpdateTimerMesh();
	}
}
