/*
 * Groups the five stat rows that an upgrade screen fills in.
 */
using UnityEngine;

public class MenuUpgradeStats : MonoBehaviour
{
    public MenuUpgradeStat damage;
    public MenuUpgradeStat speed;
    public MenuUpgradeStat zoom;
    public MenuUpgradeStat stability;
    public MenuUpgradeStat amount;
}
