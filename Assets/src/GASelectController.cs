/*
 * Lists account strings as selectable cells and shows the chosen one in the current text mesh. The
 * account from NativePlugin.GetGoogleEmail is marked, given zero height and deactivated, so only
 * the other accounts appear in the list. Picking a cell updates the label and raises OnSelect.
 */
using UnityEngine;
using System.Linq;

using System;
public class GASelectController : GUISelectorBase<string>
{
	public string[] accounts;
	
	public Action<string> OnSelect;
	
	private string last = string.Empty;
	
	protected override void OnStart()
	{
		// Counts one fewer cell than there are accounts, for the hidden current account, capped at
		// five. At a cellHeight of 120, 3 accounts give 240 and 10 accounts give 600.
		scroll.VisibleAreaLength = Mathf.Min((accounts.Length - 1) * cellHeight, 5 * cellHeight);
		
		last = NativePlugin.GetGoogleEmail();
		
		// When no email is returned, accounts.First() throws on an empty array.
		setCurrent (
			string.IsNullOrEmpty(last) ?
				accounts.First() :
				last);
	}
	
	void OnEnable()
	{
		// Skips the refresh while accounts has not been assigned yet.
		if (accounts != null) {
			last = NativePlugin.GetGoogleEmail ();
			
			setCurrent (
				string.IsNullOrEmpty (last) ?
					accounts.First () :
					last);
		}
	}
	
	protected override int OnCount()
	{
		return accounts.Length;
	}
	
	protected override float OnHeight(int i)
	{
		var account = accounts[i];
		
		if (account == last) {
			return 0f;
		} else {
			return cellHeight;
		}
	}
	
	protected override GameObject OnCell(int i)
	{
		var item = Resources.Load<GameObject>("Prefabs/GUI/ServerSelectDialogElement");
		var account = accounts[i];
		
		var obj = (GameObject)GameObject.Instantiate(item);
		
		obj.GetComponentInChildren<tk2dTextMesh>().text = account;
		
		var cell = obj.GetComponent<GUICellElement>();
		
		cell.objectValue = account;
		cell.OnSelect += OnSelectItem;
		
		if (account == last) {
			var mark = obj.GetComponent<GUIUpDownFillButton>();
			mark.fill.SetActive(true);
		}
		
		obj.gameObject.SetActive(account != last);
		
		return obj;
	}
	
	void setCurrent(string account)
	{
		current.GetComponent<tk2dTextMesh>().text = account;
	}
	
	void OnSelectItem (object element)
	{
		setCurrent(element as string);
		
		if (OnSelect != null) {
			OnSelect(element as string);
		}
	}
}
