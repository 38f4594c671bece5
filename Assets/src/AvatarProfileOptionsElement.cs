/*
 * Draws one avatar choice and marks it owned or locked depending on whether its id appears in
 * SAUser.avatars. OnEnable re-runs this, so ownership is refreshed each time the element is shown.
 */
using UnityEngine;

public class AvatarProfileOptionsElement : MonoBehaviour
{
    public int avatarId;
    public ProfileOptionsMenuBase profileOptionsMenuBase;
    public bool avatarEnable;

    public GameObject locked;

    public void OnEnable()
    {
        Init(avatarId);
    }

    public void Init(int id)
    {
        avatarId = id;

        GetComponent<Renderer>().enabled = false;

        avatarEnable = false;

        foreach (int avs in SAUser.avatars)
        {
            if (avs == avatarId)
            {
                avatarEnable = true;
            }
        }

        tk2dSlicedSprite bg = GetComponentInChildren<tk2dSlicedSprite>();
        // Owned avatars get a background alpha of 200 out of 255; locked ones get 80.
        bg.color = avatarEnable ? new Color32(255, 255, 255, 200) : new Color32(255, 255, 255, 80);

        GetComponent<Renderer>().enabled = true;

        tk2dSprite avatarSprite = GetComponent<tk2dSprite>();
        avatarSprite.SetSprite(Shop.avatars[avatarId].name);

        locked.SetActive(!avatarEnable);
    }
}
