using UnityEngine;

// Squad settings: picks which of the squad's cups is shown beside its name (Squad.sel_cup).
public class CupUpdaterSquad : MonoBehaviour {
    public tk2dSprite cupIcon;
    public tk2dUIItem nextButton;
    private Squad squad;
    private int selected;

    void Awake()
    {
        nextButton.OnClick += Next;
    }

    public void SetData(Squad s)
    {
        squad = s;
        Select(s.sel_cup);
    }

    // next cup the squad holds, 0 (none) between the last and the first
    void Next()
    {
        int i = selected;
        // Skips cups the squad lacks (count 0). Index 0 is always accepted, so the loop ends even
        // with no cups; with cups {0,2,0,1}, 1 goes to 3, then 3 to 0.
        do i = (i + 1) % squad.cups.Length; while (i != 0 && squad.cups[i] == 0);
        Select(i);
    }

    void Select(int cup)
    {
        selected = cup;
        cupIcon.gameObject.SetActive(cup > 0);
        if (cup > 0) cupIcon.SetSprite("Cup_" + cup);
    }

    public bool IsChanged()
    {
        // False before SetData, so UpdateRemote sends nothing then.
        return squad != null && selected != squad.sel_cup;
    }

    public void UpdateRemote()
    {
        if (IsChanged()) SocketServerLink.Instance.SquadSelectCup(selected);
    }
}
