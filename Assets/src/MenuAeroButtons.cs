/*
 * Adds no members; MenuAeroButton reads its inherited menu and buttons through it.
 */
using UnityEngine;

public class MenuAeroButtons : MenuStateButtons
{

}
