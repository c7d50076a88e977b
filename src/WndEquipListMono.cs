/*
 * Scene references for the equipment replacement list window driven by WndEquipList.
 */
using SuperScrollView;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndEquipListMono : BaseMono
{
	public GameObject btnClose;
	public TextMeshProUGUI txtTitle;

	public LoopGridView gridView;
	public TextMeshProUGUI txtEmpty;
}
