/*
 * Button that opens a fresh mercenary hire dialog on every click, wired up in Start.
 */
using UnityEngine; 
 
 
 
public class MercHireButton : MonoBehaviour { 
	tk2dUIItem button; 
	MercHireDialog dialog; 
	 
	void Start () { 
		button = GetComponent<tk2dUIItem>(); 
		button.OnClick += HandleOnClick; 
	} 
	 
	void HandleOnClick () { 
		dialog = DialogCamera.Instance.CreateDailog<MercHireDialog>(); 
		dialog.Show(); 
	} 
} 
