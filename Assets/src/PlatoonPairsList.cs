/*
 * Table of the current platoon battle's pairs. Battle data arrives through SetPlatoonBattle or,
 * while enabled, through the server link's battle event; each arrival stores it and reloads the
 * table. Each cell instantiates the PlatoonPairRow prefab and hands its pair to SquadPairRow.
 */
using UnityEngine;
using System;

public class PlatoonPairsList : TableView {

	PlatoonBattle aq;

	public Action<ServerConnectionData> OnSelect;

	protected override void OnStart() {
	}

	public void SetPlatoonBattle(PlatoonBattle _aq) {
		OnPlatoonBattle(_aq);
	}

	void OnEnable() {
		SocketServerLink.Instance.OnPlatoonBattle += OnPlatoonBattle;
	}

	void OnDisable() {
		SocketServerLink.Instance.OnPlatoonBattle -= OnPlatoonBattle;
	}

	void OnPlatoonBattle(PlatoonBattle _aq) {
		aq = _aq;
		ReloadContent();
	}

	protected override int OnCount() {
        // Zero rows until a battle has been received.
        return (aq != null) ? aq.Pairs().Length : 0;
	}

	protected override float OnHeight(int i) {
		return cellHeight;
	}

	protected override GameObject OnCell(int i) {
		// The prefab is loaded from Resources each time a cell is built.
		GameObject rowprefab = Resources.Load<GameObject>("Prefabs/GUI/PlatoonPairRow");
        AllianceQualification.Pair pair = aq.Pairs()[i];

		GameObject go = GameObject.Instantiate(rowprefab) as GameObject;
        go.GetComponent<SquadPairRow>().pair = pair;
		return go;
	}

	private void OnSelectItem(object element) {
		if (OnSelect != null)
			OnSelect(element as ServerConnectionData);
	}
}
