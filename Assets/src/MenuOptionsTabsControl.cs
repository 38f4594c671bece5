/*
 * Overrides the base tab control's tabsWeight with a fixed 1600.
 */
using UnityEngine;

public class MenuOptionsTabsControl : MenuTabsControl {
	protected override float tabsWeight(){
		return 1600f;
	}	
}
