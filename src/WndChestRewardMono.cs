/*
 * Holds scene references for the chest reward window: the effect anchor, the title, three reward
 * layouts (a single item, an item array, and the hatching pack with its own title), the open
 * button with its cost or ad variants, the return button, the effect renderer and mask, the
 * chest-opening effects, and the lucky-wheel chest counter with its mask. Other code fills and
 * toggles these fields.
 */
using Coffee.UIEffectInternal;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndChestRewardMono : BaseMono
{
    public Transform transFx;//动画位置 根据UI大小调整

    public TextMeshProUGUI TxtTitle;
    
    [Space]public GameObject goReward;
    public GameObject goRewardItem;
    public WndItemRewardMono wndItem;

    public GameObject goRewardItems;
    public WndItemRewardMono[] wndItems;

    public GameObject gopackRewards;//孵化背包
    public GameObject gopackTitle;//孵化背包
    public TextMeshProUGUI txtpackTitle;//孵化背包
    public WndItemRewardMono[] wndRewards;

    [Space]
    public GameObject goButton;
    public Button btnOpen;
    public GameObject goCost;
    public Image imgCost;
    public TextMeshProUGUI txtCost;

    public GameObject goAds;
    public TextMeshProUGUI txtOpen;

    public Button btnReturn;
    public TextMeshProUGUI txtReturn;
    
    [Space]//复制的组件变换 需要同时修改
    public GameObject fxRenderer;
    public RawImage fxMask;
    [Space]//这些element有固定的sortingOrder，排列顺序修改的时候要注意sortingOrder的设置（添加前景效果特效就要同时修改sortingOrder）
    public GameObject[] fxOpenChest;//打开前为0，打开后为1，可以再加一个打开时和打开后的时候播放的特效
    
    //幸运转盘赠送的宝箱
    public GameObject goGameChestCount;
    public TextMeshProUGUI txtGameChestCount;
    public Image imgGameChestMask;
}
