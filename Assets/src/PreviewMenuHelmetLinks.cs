using UnityEngine;

// The parts of the helmet preview block
public class PreviewMenuHelmetLinks : MonoBehaviour
{
	public MenuHelmetsLoaded helmetsLoaded;
	public LoadingBundle helmetsLoading;
	public tk2dTextMesh desc;

	/// <summary>
	/// The name replaces the whole description text.
	/// </summary>
	public void UpdateDesc(string name)
	{
		desc.text = name;
	}
}
