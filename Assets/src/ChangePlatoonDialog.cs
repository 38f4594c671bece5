using UnityEngine;

// Rename of a platoon: the nickname dialog with the price and the platoon's name.
public class ChangePlatoonDialog : NicknameDialog
{
	public tk2dTextMesh crystalsCount;

	public void SetCrystallsCount(int count)
	{
		crystalsCount.text = count.ToString();
	}

	/// <summary>
	/// Sets the real input value, unlike SetDisplayName, which only fills the placeholder shown
	/// while the field is empty.
	/// </summary>
	public void SetDefaultName(string name)
	{
		nameinput.Text = name;
	}

	public void SetDisplayName(string name)
	{
		nameinput.emptyDisplayText = name;
	}
}
