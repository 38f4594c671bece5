using UnityEngine;

// Shows its value, counted up by the battle results screen, on its text mesh.
public class GUINumberAnimator : MonoBehaviour
{
	public float value;
	/// <summary>
	/// Starts at -1 to force the first write; the cast truncates, so 2.9 shows as 2.
	/// </summary>
	private int shown = -1;

	void Update()
	{
		if ((int)value != shown)
		{
			shown = (int)value;
			tk2dTextMesh text = GetComponent<tk2dTextMesh>();
			text.text = shown.ToString("n", Util.GetNumberFormat());
			text.Commit();
		}
	}
}
