/*
 * Each frame copies the example sprite's dimensions onto this object's sliced sprite, writing only
 * when they differ.
 */
using UnityEngine;

public class GUISlicedSpriteCopyDimension : MonoBehaviour {

	public tk2dSlicedSprite example;
	private tk2dSlicedSprite current;
	
	private void Start () {
		current = GetComponent<tk2dSlicedSprite>();
	}

	private void Update () {
	
		if(current.dimensions != example.dimensions)
		{
			current.dimensions = example.dimensions;
		}
	}
}
