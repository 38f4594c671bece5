using UnityEngine;

// The avatar options screen (its AvatarProfileOptionsElements point at it).
public class ProfileOptionsMenuBase : MonoBehaviour
{
}
