/*
 * Holds the rank reward window's scene references: close button, texts and list.
 */
using SuperScrollView;
using TMPro;
using UnityEngine;

public class WndRankRewardMono : BaseMono
{
    public GameObject btnClose;
    public TextMeshProUGUI txtClose;
    [Space]
	public TextMeshProUGUI txtTitle;
    public LoopListView2 LoopListView;
}
