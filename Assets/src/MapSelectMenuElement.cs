/*
 * Carries per-page references for the carousel: MapSelectMenu toggles Content and animates
 * HeaderName, while Start sets borderX from the camera's screen extents.
 */
using System.Globalization;
using UnityEngine;

public class MapSelectMenuElement : MonoBehaviour
{
	public Transform border;
	public float borderX;

	public GameObject leftPos;
	public GameObject rigtPos;

	private tk2dCamera guicamera;

	public GameObject Content;
	public GameObject HeaderName;
    public Vector3 posCorrection;
    private NumberFormatInfo numberFormatInfo;
	
	private void Start()
	{
		guicamera = tk2dCamera.Instance;
        borderX = guicamera.ScreenExtents.xMax-272;
	}

    private void OnEnable()
    {
    }
	
	private void Update()
	{
	}
}
