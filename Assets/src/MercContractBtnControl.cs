/*
 * Component whose only members are two static id lists, shared by every instance and reachable
 * without one.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

public class MercContractBtnControl : MonoBehaviour {
	
	public static List<int> prolonged_contracts = new List<int>();
	public static List<int> my_active_mercs = new List<int>();
}
