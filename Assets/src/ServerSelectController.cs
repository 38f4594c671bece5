/*
 * Lists the available servers in a GUISelectorBase and shows the chosen one as the current label.
 * The last-used server becomes the label and its row is hidden at zero height, so the list offers
 * only the others; picking a row updates the label and passes the server to OnSelect.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

using System;
public class ServerSelectController : GUISelectorBase<ServerConnectionData>
{
	public Dictionary<int, ServerConnectionData> servers;
	
	public Action<ServerConnectionData> OnSelect;
	
	private int last = -1;
	
	protected override void OnStart()
	{
		// The visible area fits every row but the hidden one, capped at five; e.g. 8 servers give
		// 5 rows and 3 servers give 2.
		scroll.VisibleAreaLength = Mathf.Min((servers.Count - 1) * cellHeight, 5 * cellHeight);
		
		last = ConnectionControl.get_last_server_id();
		
		setCurrent(servers.ContainsKey(last) ? servers[last] : servers.Values.First());
	}
	
	protected override int OnCount()
	{
		return servers.Count;
	}
	
	protected override float OnHeight(int i)
	{
		// ElementAt walks the values in the same order OnCell uses, so heights and cells line up
		// by index.
		return servers.Values.ElementAt(i).id == last ? 0f : cellHeight;
	}
	
	protected override GameObject OnCell(int i)
	{
		var item = Resources.Load<GameObject>("Prefabs/GUI/ServerSelectDialogElement");
		var server = servers.Values.ElementAt(i);
		
		var obj = (GameObject)GameObject.Instantiate(item);
		
		obj.GetComponentInChildren<tk2dTextMesh>().text = server.name;
		
		var cell = obj.GetComponent<GUICellElement>();
		
		cell.objectValue = server;
		cell.OnSelect += OnSelectItem;
		
		if (server.id == last) {
			var mark = obj.GetComponent<GUIUpDownFillButton>();
			mark.fill.SetActive(true);
		}
		
		obj.gameObject.SetActive(server.id != last);
		
		return obj;
	}
	
	void setCurrent(ServerConnectionData server)
	{
		current.GetComponent<tk2dTextMesh>().text = server.name;
	}
	
	void OnSelectItem (object element)
	{
		setCurrent(element as ServerConnectionData);
		
		if (OnSelect != null) {
			OnSelect(element as ServerConnectionData);
		}
	}
}
