/*
 * Opens a friend search dialog on click and, once the entered number passes the check, asks the
 * socket server link to search for that user. A found user leads to the profile menu with that
 * user_id; otherwise the dialog shows a not-found error. The pending flag blocks new dialogs and
 * new searches while a reply is awaited.
 */
using UnityEngine;
using System.Collections.Generic;

public class SearchFriends : MonoBehaviour
{
    private tk2dUIItem button;
    public GameObject prefab;
    private FriendsSearchDialog dialog;
    private bool pending = false;

    private void Start()
    {
        button = GetComponent<tk2dUIItem>();
        button.OnClick += HandleOnClick;
    }

    private void HandleOnClick()
    {
        if (pending)
            return;

        GameObject obj = (GameObject)Instantiate(prefab);
        obj.transform.parent = GameObject.FindGameObjectWithTag("DialogCamera").GetComponent<DialogCamera>().centerPosition;
        obj.transform.localPosition = Vector3.zero;

        dialog = obj.GetComponent<FriendsSearchDialog>();
        dialog.Show();

        // Each click creates a fresh dialog with its own handlers; the shared pending flag lets
        // only one search run at a time.
        dialog.button.OnClick += () =>
        {
            if (pending)
                return;

            if (!dialog.CheckEnteredNumber())
                return;

            pending = true;

            SocketServerLink.Instance.FriendSearch(int.Parse(dialog.UserInput.Text));

            // Clearing the callback first leaves only this handler attached, so handlers from
            // earlier dialogs cannot run on this reply.
            SocketServerLink.Instance.OnFriendSearchOk = null;
            SocketServerLink.Instance.OnFriendSearchOk += b =>
            {
                pending = false;

                if (b)
                {
                    dialog.Hide();

                    int user_id = (int)long.Parse(dialog.UserInput.Text);

                    MenuNavigator navigator = FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
                    MenuElements nextmenu = GameObject.Find("ProfileMenu").GetComponent<MenuElements>();
                    Dictionary<string, object> parameters = new Dictionary<string, object> {{"user_id", user_id}};
                    navigator.SetNextmenu(nextmenu, parameters);
                }
                else
                {
                    dialog.SetError("USER_ID_ERROR_NOT_FOUND");
                }
            };

        };

        dialog.OnDialogOpened += () => 
        {
            dialog.UserInput.Text = string.Empty;
        };
    }
}
