/*
 * Creates the server selection dialog through DialogCamera, passes the server dictionary and the
 * selection callback to its ServerSelectController, and shows it. Start binds the anchor to the
 * dialog camera and hooks the back button to Hide.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ServerSelectDailog : DialogBasic
{
	public tk2dCameraAnchor anchor;
	
	public tk2dUIItem backButton;
	
	[SerializeField]
	private ServerSelectController controller;
	
	public static DialogBasic Instantiate(Dictionary<int, ServerConnectionData> servers, Action<ServerConnectionData> OnSelect)
	{
		var d = DialogCamera.Instance.CreateDailog<ServerSelectDailog>("ServerSelectDialog");
		
		d.controller.servers = servers;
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
