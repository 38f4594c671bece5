using UnityEngine;

public class ChatRoomCount : MonoBehaviour {
    public enum Rooms {
        all,
        squad,
        alliance,
        all_platoon,
        platoon2x2,
        platoon3x3,
        platoon4x4,
        platoon5x5,
        platoon6x6
    }

    public ChatRoomCount.Rooms roomToCount;
    int oldValueOne = 0;
    int oldValueTwo = 0;
    int oldValue3 = 0;
    int oldValue4 = 0;
    int oldValue5 = 0;
    int oldValue6 = 0;
    int oldValue7 = 0;
    int top = 99;
    tk2dTextMesh textMesh;
    MeshRenderer[] getRenderers;
	// Use this for initialization
	void Awake () {
        textMesh = GetComponent<tk2dTextMesh>();
        getRenderers = GetComponentsInChildren<MeshRenderer>();
        SetValue();
        oldValueOne = ChatRoom.new_message_count[1];
        oldValueTwo = ChatRoom.new_message_count[2];
        oldValue3 = ChatRoom.new_message_count[3];
        oldValue4 = ChatRoom.new_message_count[4];
        oldValue5 = ChatRoom.new_message_count[5];
        oldValue6 = ChatRoom.new_message_count[6];
        oldValue7 = ChatRoom.new_message_count[7];
	}

    void Update() {
        if (oldValueOne != ChatRoom.new_message_count[1]) {
            SetValue();
            oldValueOne = ChatRoom.new_message_count[1];
        }
        if (oldValueTwo != ChatRoom.new_message_count[2]) {
            SetValue();
            oldValueTwo = ChatRoom.new_message_count[2];
        }
        if (oldValue3 != ChatRoom.new_message_count[3]) {
            SetValue();
            oldValue3 = ChatRoom.new_message_count[3];
        }
        if (oldValue4 != ChatRoom.new_message_count[4]) {
            SetValue();
            oldValue4 = ChatRoom.new_message_count[4];
        }
        if (oldValue5 != ChatRoom.new_message_count[5]) {
            SetValue();
            oldValue5 = ChatRoom.new_message_count[5];
        }
        if (oldValue6 != ChatRoom.new_message_count[6]) {
            SetValue();
            oldValue6 = ChatRoom.new_message_count[6];
        }
        if (oldValue7 != ChatRoom.new_message_count[7]) {
            SetValue();
            oldValue7 = ChatRoom.new_message_count[7];
        }
    }

    void SetValue() {
        int val = 0;
        switch (roomToCount) {
            case ChatRoomCount.Rooms.all: {
                    val += ChatRoom.new_message_count[1];
                    val += ChatRoom.new_message_count[2];
                } break;
            case ChatRoomCount.Rooms.all_platoon: {
                    val += ChatRoom.new_message_count[3];
                    val += ChatRoom.new_message_count[4];
                    val += ChatRoom.new_message_count[5];
                    val += ChatRoom.new_message_count[6];
                    val += ChatRoom.new_message_count[7];
                } break;
            case ChatRoomCount.Rooms.squad: {
                    val += ChatRoom.new_message_count[1];
                } break;
            case ChatRoomCount.Rooms.alliance: {
                    val += ChatRoom.new_message_count[2];
                } break;
            case ChatRoomCount.Rooms.platoon2x2: {
                    val += ChatRoom.new_message_count[3];
                } break;
            case ChatRoomCount.Rooms.platoon3x3: {
                    val += ChatRoom.new_message_count[4];
                } break;
            case ChatRoomCount.Rooms.platoon4x4: {
                    val += ChatRoom.new_message_count[5];
                } break;
            case ChatRoomCount.Rooms.platoon5x5: {
                    val += ChatRoom.new_message_count[6];
                } break;
            case ChatRoomCount.Rooms.platoon6x6: {
                    val += ChatRoom.new_message_count[7];
                } break;
            default: break;
        }
        if (val <= 0) {
            for (int i = 0; i < getRenderers.Length; i++) {
                getRenderers[i].enabled = false;
            }
        }else{
            for (int i = 0; i < getRenderers.Length; i++) {
                getRenderers[i].enabled = true;
            }
        }

        if (val >= 99) {
            textMesh.text = top.ToString();
        } else {
            textMesh.text = val.ToString();
        }
        Debug.Log("SetValue");
    }
}
