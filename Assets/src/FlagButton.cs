using UnityEngine;

public class FlagButton : MonoBehaviour {
    public int flag;
}
