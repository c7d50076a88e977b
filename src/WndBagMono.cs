/*
 * References to the bag window's close button, title text and grid view.
 */
using SuperScrollView;
using TMPro;
using UnityEngine;

public class WndBagMono : BaseMono
{
    public GameObject btnClose;
    public TextMeshProUGUI txtTitle;

    public LoopGridView gridView;
}
