/*
 * Component whose constructor, Start and Update are all empty, so it carries no behaviour or data.
 */
using UnityEngine;

public class SpawnPoses : MonoBehaviour
{
	public SpawnPoses ()
	{
	}

	private void Start ()
	{
	}
	
	private void Update ()
	{
	}
}
