/*
 * Creates the account selection dialog through DialogCamera, hands the accounts and the selection
 * callback to its controller, and shows it. Start binds the anchor to the dialog camera and makes
 * the back button hide the dialog.
 */
using System;
using UnityEngine;

public class GASelectDialog : DialogBasic
{
	public tk2dCameraAnchor anchor;
	
	public tk2dUIItem backButton;
	
	[SerializeField]
	private GASelectController controller;
	
	public static DialogBasic Instantiate(string[] accounts, Action<string> OnSelect)
	{
		var d = DialogCamera.Instance.CreateDailog<GASelectDialog>("GASelectDialog");
		
		d.controller.accounts = accounts;
		d.controller.OnSelect += OnSelect;
		
		d.Show();
		
		return d;
	}
	
	public override void Start()
	{
		base.Start ();
		
		anchor.AnchorCamera = dialogCamera.GetComponent<Camera> ();
		backButton.OnClick += Hide;
	}
}
