/*
 * Holds view references shared by the weapon and buff windows; each window hides the other's
 * template card and toggles the description, guide and role groups.
 */
using TMPro;
using UnityEngine;

public class WndAdConfirmationMono : BaseMono
{
    public GameObject goTitle;
    public TextMeshProUGUI txtTitle;
    [Space]
    public GameObject btnClose;
    public TextMeshProUGUI txtClose;
    public GameObject btnRandom;
    public TextMeshProUGUI txtRandom;
    [Space]
    public Transform transGrid;
    public WndItemWeaponMono wndItemWeapon;
    public WndItemBuffMono wndItemBuff;
    [Space]
    public GameObject goDesc;
    public TextMeshProUGUI txtDesc;
    [Space]
    public GameObject goGuide;
    [Space]
    public GameObject goRole;
    public TextMeshProUGUI txtRoleName;
    public TextMeshProUGUI txtRoleAttr;
}
