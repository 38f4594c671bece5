/*
 * Declares GamePlayer, a MonoBehaviour with no fields or methods.
 */
using UnityEngine;

public class GamePlayer : MonoBehaviour
{
}
