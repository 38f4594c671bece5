// The nickname dialog of the options menu, where the new name costs crystals.
public class ChangeNicknameDialog : NicknameDialog
{
	public tk2dTextMesh crystallsCount;

	/// <summary>
	/// Commit rebuilds the text mesh right away, so the new price shows in the same frame.
	/// </summary>
	public void SetCrystallsCount(int count)
	{
		crystallsCount.text = count.ToString();
		crystallsCount.Commit();
	}
}
