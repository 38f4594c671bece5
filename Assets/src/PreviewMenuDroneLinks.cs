using UnityEngine;

// The parts of the drone preview block
public class PreviewMenuDroneLinks : MonoBehaviour
{
	public MenuDronesLoaded helmetsLoaded;
	public LoadingBundle helmetsLoading;
	public tk2dSprite cup;
	public tk2dTextMesh desc;

	/// <summary>
	/// Gets the localized drone name from PreviewMenuElements.UpdateDescriptions.
	/// </summary>
	public void UpdateDesc(string name)
	{
		desc.text = name;
	}
}
