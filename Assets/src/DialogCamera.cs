/*
 * Keeps the open dialogs in a list sorted by priority. It loads dialog prefabs by name from
 * Resources under Prefabs/GUI and places each one at the center transform. Closing a dialog
 * removes it from the list and destroys it; the bulk close methods loop over a copy of the list so
 * they can remove items while looping.
 */
using System.Collections.Generic;
using UnityEngine;

// Holds the open dialogs (lowest priority first) under the dialog camera; creates dialogs from their prefabs.
public class DialogCamera : MonoBehaviour
{
    private const string DIALOG_PREFABS_PATH = "Prefabs/GUI/";

    public static DialogCamera Instance;

    public tk2dCamera guicamera;
    public Transform centerPosition;
    public List<GameObject> dialogs = new List<GameObject>();

    void Awake()
    {
        Instance = this;
    }

    public T CreateDailog<T>() where T : DialogBasic
    {
        // Uses the type's name as the prefab name, so the prefab must be named after its class.
        return CreateDailog<T>(typeof(T).Name);
    }

    public T CreateDailog<T>(string prefabName) where T : DialogBasic
    {
        T dialog = Instantiate(Resources.Load<T>(DIALOG_PREFABS_PATH + prefabName));
        dialog.transform.parent = centerPosition;
        dialog.transform.localPosition = Vector3.zero;
        return dialog;
    }

    public void TryAddDialog(GameObject dialog)
    {
        if (dialogs.Contains(dialog))
        {
            return;
        }
        int priority = dialog.GetComponent<DialogBasic>().priority;
        int i = dialogs.Count;
        // Walks back past dialogs with a higher priority, so the new one goes after every dialog
        // of equal or lower priority; priorities 1, 3, 5 plus a new 3 give 1, 3, 3, 5.
        while (i > 0 && dialogs[i - 1].GetComponent<DialogBasic>().priority > priority)
        {
            i--;
        }
        dialogs.Insert(i, dialog);
    }

    public void TryShowDialog(GameObject dialog)
    {
        TryAddDialog(dialog);
    }

    public void CloseDialog(GameObject dialog)
    {
        dialogs.Remove(dialog);
        Destroy(dialog);
    }

    public void CloseAllWarningDialogs()
    {
        foreach (GameObject dialog in dialogs.ToArray())
        {
            if (dialog.GetComponent<WarningDialog>() != null)
            {
                CloseDialog(dialog);
            }
        }
    }

    public void CloseAllSpinerDialogs()
    {
        foreach (GameObject dialog in dialogs.ToArray())
        {
            if (dialog.GetComponent<SpinerDialog>() != null)
            {
                CloseDialog(dialog);
            }
        }
    }

    public void DestroyAllDialogs()
    {
        foreach (GameObject dialog in dialogs)
        {
            Destroy(dialog);
        }
        dialogs.Clear();
    }
}
