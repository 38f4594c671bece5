/*
 * A row in a squad invite list whose only behavior is its profile button, which opens the squad
 * menu on squad_id through MenuNavigator.
 */
using UnityEngine;

public class SquadInviteRow : MonoBehaviour
{
    private tk2dCamera guicamera;

    public tk2dSlicedSprite border;
    public GameObject[] element;
    public float Multiplier = 0.92f;
    public tk2dSprite squadEmblem;
    public tk2dTextMesh squadName;
    public tk2dTextMesh squadRankpoint;
    public tk2dSprite userBadge;
    public tk2dSprite userFlag;
    public tk2dSprite userAvatar;
    public tk2dTextMesh userName;
    public Button ProfileButton;

    public int squad_id;

    void OnEnable()
    {
    }

    public void Init(int battle)
    {

    }

    private void Awake ()
    {
        // ProfileButton is optional, and the same null check guards the unsubscribe in OnDestroy.
        if (ProfileButton != null)
        {
            ProfileButton.OnPressed += OnProfileButton;
        }
    }

    private void OnProfileButton()
    {
        // squad_id must be set by whoever fills the row before the button is pressed, since it
        // becomes the squad the menu shows.
        MenuSquad.squadID = squad_id;
        MenuNavigator menu = FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
        MenuElements next = GameObject.Find("SquadMenu").GetComponent<MenuElements>();
        menu.SetNextmenu(next);
    }

    private void OnDestroy()
    {
        if (ProfileButton != null)
        {
            ProfileButton.OnPressed -= OnProfileButton;
        }
    }
}
