/*
 * A table of alliance qualification pairs that reloads whenever a qualification arrives, either
 * pushed by the socket link while enabled or passed in through SetAllianceQualification.
 */
using UnityEngine;

public class PairsList : TableView
{
	private AllianceQualification aq;
	public System.Action<ServerConnectionData> OnSelect;

	protected override void OnStart(){}
	
	public void SetAllianceQualification(AllianceQualification _aq){
		OnAllianceQualification(_aq);
	}
	
	void OnEnable(){
		SocketServerLink.Instance.OnAllianceQualification += OnAllianceQualification;
	}
	
	void OnDisable(){
		SocketServerLink.Instance.OnAllianceQualification -= OnAllianceQualification;
	}
	
	private void OnAllianceQualification ( AllianceQualification _aq ){
		aq = _aq;
		ReloadContent();
	}
	
	protected override int OnCount (){
		// Zero rows until a qualification has been received.
		return aq != null ? aq.Pairs().Length : 0;
	}
	
	protected override float OnHeight ( int i ){
		return cellHeight;
	}
	
	protected override GameObject OnCell ( int i ){
		// The row prefab is loaded from Resources for each cell and given its pair by index.
		GameObject prefab = (GameObject) Resources.Load("Prefabs/GUI/SquadPairRow");
		AllianceQualification.Pair pair = aq.Pairs()[i];
		GameObject go = Instantiate( prefab ) as GameObject;
		go.GetComponent<SquadPairRow>().pair = pair;
		return go;
	}
	
	private void OnSelectItem ( object element ){
		// The `as` cast yields null for elements that are not ServerConnectionData.
		if( OnSelect != null ) OnSelect(element as ServerConnectionData);
	}
}
