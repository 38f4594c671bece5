/*
 * Keeps, in one static field, which profile section to show on opening.
 */
using UnityEngine;

public class ProfileTab : MonoBehaviour
{
    public static ProfileMenuBase.Sections tabWhenProfileOpen;
}
