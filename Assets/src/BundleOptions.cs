/*
 * Plain data holders: a base with a model and version, extended for weapons with game models, case
 * model and default pose.
 */
using UnityEngine;
using System.Collections.Generic;

public class BundleOptions
{
	public GameObject model;
	public int version = 1;
}


public class WeaponBundleOptions : BundleOptions
{
    public List<GameObject> gameModel;
    public GameObject caseModel;
    public int caseversion = 88;
    public Vector3 modelDefaultPos;
    public Quaternion modelDefaultRot;
}
