/*
 * An empty component with only an empty constructor, and no fields or Unity callbacks.
 */
using UnityEngine;

public class Menu3DCameraBlurControl : MonoBehaviour
{
	#region MonoBehaviour Methods
	public Menu3DCameraBlurControl ()
	{
	}
	#endregion
}
