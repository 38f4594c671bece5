/*
 * A plain data holder with no methods: the inspector sets each hands controller and the shell-case
 * prefab, while the rifle list starts empty.
 */
using System.Collections;
using UnityEngine;

// Scene-held assets of the first-person weapon: hands animator per rifle, rifle settings, shell case
public class Storage : MonoBehaviour
{
	public RuntimeAnimatorController AS50HandsController;
	public RuntimeAnimatorController AWMHandsController;
	public RuntimeAnimatorController BarretHandsController;
	public RuntimeAnimatorController CheytacHandsController;
	public RuntimeAnimatorController L42EnfieldHandsController;
	public RuntimeAnimatorController M21HandsController;
	public RuntimeAnimatorController PGMHandsController;
	public RuntimeAnimatorController PSG1HandsController;
	public RuntimeAnimatorController SR25HandsController;
	public RuntimeAnimatorController SVDHandsController;
	public RuntimeAnimatorController VyhlopHandsController;
	public RuntimeAnimatorController OrsisHandsController;
	public RuntimeAnimatorController DSR50HandsController;
	public RuntimeAnimatorController TRAC300HandsController;
	public RuntimeAnimatorController Vyhlop2HandsController;
	public RuntimeAnimatorController Barret2HandsController;
	public RuntimeAnimatorController PGM2HandsController;
	/// <summary>
	/// An untyped ArrayList, so each entry must be cast when read.
	/// </summary>
	public ArrayList RiflesArray = new ArrayList();
	public GameObject CasePrefab;
}
