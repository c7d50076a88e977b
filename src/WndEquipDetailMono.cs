/*
 * Holds the scene references for the equipment detail window. WndEquipDetail wires the buttons in
 * OnInit and fills texts and visibility in Open. [Space] only groups fields in the Inspector.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndEquipDetailMono : BaseMono
{
	public GameObject btnClose;

	public TextMeshProUGUI txtTitle;

	[Space]
	public WndItemBag wndItem;

	public GameObject goUsed;
	public TextMeshProUGUI txtUsed;

	public Slider slider;
	public Slider sliderAdd;
	public TextMeshProUGUI txtSlider;

	[Space]
	public TextMeshProUGUI txtIntensify;
	public GameObject btnInput;
	public TextMeshProUGUI txtInput;
	public Transform gridMaterial;
	public WndMatSelectionMono matSelection;

	[Space]
	public GameObject goMaterial;
	/// <summary>
	/// The same component type serves both slots: one shows the material count through SetMatItem,
	/// and the gold slot shows the upgrade cost in its txtExp.
	/// </summary>
	public WndItemMaterialMono wndItemMaterial;
	public WndItemMaterialMono wndItemGold;

	[Space]
	public GameObject btnRepalce;
	public GameObject goRedPointRepalce;
	public TextMeshProUGUI txtRepalce;

	public GameObject btnUse;
	public TextMeshProUGUI txtUse;

	public GameObject btnUpgrade;
	public TextMeshProUGUI txtUpgrade;

	[Space]
	public GameObject goMask;
}
