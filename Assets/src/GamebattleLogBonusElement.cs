/*
 * Lays out one battle-log line for a picked-up map bonus, placing the flag, shooter name, action
 * text, bonus icon and value from left to right. Setup chooses the icon sprite and colours from
 * bonustype, and for some types a reduced scale. It then translates the action text and walks a
 * running x offset across the parts. Finally it shifts the whole element left by half the total so
 * the line is centred on its parent. bonustype and the text meshes' text must be set before Setup
 * runs.
 */
using UnityEngine;
public class GamebattleLogBonusElement:MonoBehaviour
{
	public GameBattleLog.ElementTypes elementType;
	public MapBonus.MapBonusType bonustype ;
	public tk2dSprite bonusSprt;
	public tk2dSprite shooterFlagSprt;
		
	public string cryName;
	public string dollarName;
	public string staminaName;
	public string healthName;
	public string batteryName;
	public string adrenalineName;
	public string bulletName;
	public string assistantName;
	public string pumpkinName;

	public Color HealthColor;
	public Color dollarColor;
	public Color staminaColor;
	public Color cryColor;
	public Color batteryColor;
	public Color busterColor;
	public tk2dTextMesh valueText;
	public tk2dTextMesh shooterText;
	public tk2dTextMesh actionText;
	
	public float leftaddoffset;
	public float flagoffset = 17f;
	public float actionoffset = 20;
	public float afteractionoffset = 3;
	public float leftaddoncharacteroffset = 4.5f;
	
	public GamebattleLogBonusElement()
	{

	}
	public void Setup()
	{
		// Types without a case keep the prefab's sprite and colours. Adrenaline, Bullet, Assistant
		// and Pumpkin share busterColor and a 0.8 scale.
		switch (bonustype) 
		{
		case MapBonus.MapBonusType.Dollars01:
				valueText.color = dollarColor;
				bonusSprt.SetSprite(dollarName);
				bonusSprt.color = Color.white;
				break;
		case MapBonus.MapBonusType.Crystals:
				valueText.color = cryColor;
				bonusSprt.SetSprite(cryName);
				bonusSprt.color = Color.white;
				break;
		case MapBonus.MapBonusType.Stamina:
				valueText.color = staminaColor;
				bonusSprt.SetSprite(staminaName);
				bonusSprt.color = staminaColor;
				break;
		case MapBonus.MapBonusType.Health:
				valueText.color = HealthColor;
				bonusSprt.SetSprite(healthName);
				bonusSprt.color = HealthColor;
				break;
		case MapBonus.MapBonusType.Battery:
				valueText.color = batteryColor;
				bonusSprt.SetSprite(batteryName);
				bonusSprt.color = batteryColor;
				break;
		case MapBonus.MapBonusType.Adrenaline:
			valueText.color = staminaColor;
			bonusSprt.SetSprite(adrenalineName);
			bonusSprt.color = busterColor;
			bonusSprt.scale = new Vector3(0.8f, 0.8f, 1f);
			break;
		case MapBonus.MapBonusType.Bullet:
			valueText.color = staminaColor;
			bonusSprt.SetSprite(bulletName);
			bonusSprt.color = busterColor;
			bonusSprt.scale = new Vector3(0.8f, 0.8f, 1f);
			break;
		case MapBonus.MapBonusType.Assistant:
			valueText.color = staminaColor;
			bonusSprt.SetSprite(assistantName);
			bonusSprt.color = busterColor;
			bonusSprt.scale = new Vector3(0.8f, 0.8f, 1f);
			break;
		case MapBonus.MapBonusType.Pumpkin:
			valueText.color = staminaColor;
			bonusSprt.SetSprite(pumpkinName);
			bonusSprt.color = busterColor;
			bonusSprt.scale = new Vector3(0.8f, 0.8f, 1f);
			break;
		}
		
		// actionText.text is read as a word key and replaced by its translation, so a second Setup
		// call would look up the already translated text as a key. maxChars is then set to the
		// translated length so the text is not cut off.
		actionText.text = Localization.GetTranslationForWord(Localization.GetWord(actionText.text));
		actionText.maxChars = actionText.text.Length;
		
		
		// Each part's x is the running total before its own width is added. For example, a flag 20
		// wide with flagoffset 17 puts the shooter name at x 37.
		float totallenght = 0;
		totallenght += shooterFlagSprt.GetBounds().size.x + flagoffset;
		shooterText.transform.localPosition = new Vector3(totallenght,shooterText.transform.localPosition.y,shooterText.transform.localPosition.z);
		totallenght += shooterText.GetEstimatedMeshBoundsForString(shooterText.text).size.x + actionoffset;
		actionText.transform.localPosition = new Vector3(totallenght,actionText.transform.localPosition.y,actionText.transform.localPosition.z);
		totallenght += actionText.GetEstimatedMeshBoundsForString(actionText.text).size.x + actionoffset + afteractionoffset;
		// These three boosters get 30 extra units before the icon. Pumpkin is scaled like them but
		// gets no extra space.
		if (bonustype == MapBonus.MapBonusType.Adrenaline || bonustype == MapBonus.MapBonusType.Bullet || bonustype == MapBonus.MapBonusType.Assistant)
		{
			totallenght+= 30;
		}

		bonusSprt.transform.localPosition = new Vector3(totallenght,bonusSprt.transform.localPosition.y,bonusSprt.transform.localPosition.z);
		totallenght += bonusSprt.GetBounds().size.x;
		valueText.transform.localPosition = new Vector3(totallenght,valueText.transform.localPosition.y,valueText.transform.localPosition.z);
		totallenght += valueText.GetEstimatedMeshBoundsForString(actionText.text).size.x;
		totallenght += leftaddoffset;
		
		// A per-character allowance for all three texts is added on top of the measured widths, so
		// longer lines get more padding. At 4.5 per character, 30 characters add 135.
		totallenght += shooterText.text.Length*leftaddoncharacteroffset + actionText.text.Length *leftaddoncharacteroffset + valueText.text.Length*leftaddoncharacteroffset;
		// Moving left by half the total centres the line, so a total of 400 gives x = -200.
		transform.localPosition = new Vector3(totallenght/2*-1,transform.localPosition.y,transform.localPosition.z);
	}



}
