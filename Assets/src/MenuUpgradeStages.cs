/*
 * Stage selector with left and right arrows: SetStage clamps the value to 1..maxStage, hides an
 * arrow at either end, shows the number with two digits, and raises OnStageChange only for
 * user-driven changes.
 */
using UnityEngine;

public class MenuUpgradeStages : MonoBehaviour
{
	public delegate void OnStageChangeDelegate(int currentStage);
	public OnStageChangeDelegate OnStageChange;

	public tk2dTextMesh valueText;
	
	public tk2dUIItem leftBtn;
	public tk2dUIItem rightBtn;

	public int stage;
	public int maxStage;
	int oldStage;

	float leftSpace = 70;

	void Start()
	{
		transform.localPosition = new Vector3(((tk2dCamera.Instance.ScreenExtents.xMax - leftSpace)* -1f),  transform.localPosition.y, transform.localPosition.z);
		leftBtn.OnClick += OnLeftClick;
		rightBtn.OnClick += OnRightClick;
		
		// Effectively no upper limit until an install handler lowers it.
		maxStage = 999999;
		
		oldStage = stage;
		
		SetStage(stage, false);
	}
	
	void OnLeftClick ()
	{
		SetStage(stage - 1, true);
	}
	
	void OnRightClick ()
	{
		SetStage(stage + 1, true);
	}
	
	
	/// <summary>
	/// Example: stage 5 with maxStage 4 clamps to 4, hides the right arrow and shows "04".
	/// </summary>
	public void SetStage(int value, bool castevent)
	{
		stage = value;
		
		if(stage < 1)
		{
			stage = 1;
		}
		
		if(stage > maxStage)
		{
			stage = maxStage;
		}
		
		if(stage == 1)
		{
			leftBtn.gameObject.SetActive(false);
		}
		if(stage > 1 && !leftBtn.gameObject.activeSelf)
		{
			leftBtn.gameObject.SetActive(true);
		}
		
		if(stage == maxStage)
		{
			rightBtn.gameObject.SetActive(false);
		}
		if(stage < maxStage && !rightBtn.gameObject.activeSelf)
		{
			rightBtn.gameObject.SetActive(true);
		}
		
		valueText.text = string.Format("{0:00}", stage);
		valueText.Commit();
		
		// The event fires only when castevent is true and the value differs from the previous one,
		// so clamped clicks at an end do not raise it.
		if(Mathf.Abs(stage - oldStage) >= 1 && castevent && OnStageChange != null)
		{
			OnStageChange(stage);
		}
		
		oldStage = stage;
	}
}
