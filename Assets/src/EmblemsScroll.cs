using System;
using System.Collections.Generic;
using UnityEngine;

// Looping scroll of squad emblems; the cell in the middle is the chosen one.
public class EmblemsScroll : DynamicTableView {
    public GameObject cellPrefab;
    public List<int> items;
    public Action<GameObject, int> OnCellUpdate;

    protected override int OnCount()
    {
        // Without an items list the scroll is empty.
        return items != null ? items.Count : 0;
    }

    protected override GameObject OnCell(int i)
    {
        GameObject go = (GameObject)Instantiate(cellPrefab);
        // OnCellUpdate is given the emblem id, not the cell index.
        if (OnCellUpdate != null) OnCellUpdate(go, items[i]);
        return go;
    }
}
