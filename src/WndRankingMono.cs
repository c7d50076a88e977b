/*
 * Scene references for the ranking window: title, close button, four column headers, the entry
 * grid and three texts for the player's own row.
 */
using TMPro;
using UnityEngine;
using SuperScrollView;

public class WndRankingMono : BaseMono
{
    public TextMeshProUGUI txtTitle;

    public GameObject btnClose;

    [Space]
    public TextMeshProUGUI txtRankTitle1;
    public TextMeshProUGUI txtRankTitle2;
    public TextMeshProUGUI txtRankTitle3;
    public TextMeshProUGUI txtRankTitle4;

    [Space]
    public LoopGridView gridView;

    [Space]
    public TextMeshProUGUI txtSelf1;
    public TextMeshProUGUI txtSelf2;
    public TextMeshProUGUI txtSelf3;
}
