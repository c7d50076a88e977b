/*
 * Renders one day cell of the login bonus grid and handles its ad double-up. SetData loads the
 * day's reward from GlobalSetting.DailyBonus and fills the title, icon and amount. WndDailyBonus
 * sets the recv and received markers. A click on the received marker plays an ad for a second
 * payout.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndItemDailyBonus : MonoBehaviour
{
    public RewardData Data { get; private set; }
    public int Index { get; private set; }

    public TextMeshProUGUI txtTitle;
    public Image imgQuality;
    public Image imgIcon;
    public TextMeshProUGUI txtItem;

    public GameObject goRecv;
    public GameObject goRecved;
    
    public GameObject goWatchAds;
    public TextMeshProUGUI txtWatchAds;
    public GameObject goClaimed;
    public TextMeshProUGUI txtClaimed;
    
    private void Awake()
    {
        // Registered once in Awake but reads Data and Index at click time, so it uses the latest
        // SetData. The goClaimed check blocks a second double-up. The grant passes 1 and records
        // Index in DoubleRecv, so RefreshData keeps the cell marked.
        goRecved.SetClickEvent(() =>
        {
            if (goClaimed.activeSelf) return;
            AdsManager.instance.ShowRewardVideo(ADType.Ads_Common_DailyBonus, new Callback(() =>
            {
                CommonFunction.AddNewReward(Data, 1);
                BasePrefData<PlayerData>.Instance.DoubleRecv.Add(Index);
                BasePrefData<PlayerData>.Instance.Save();
                goWatchAds.SetActive(false);
                goClaimed.SetActive(true);
            }));
        });
    }

    public void SetData(int index)
    {
        Index = index;
        Data = new RewardData(GlobalSetting.Instance.DailyBonus[index]);
        //隐藏占位
        if(Data == null)
        {
            gameObject.SetActive(false);
            return;
        }
        
        // Day numbers are shown one-based: index 0 is labeled as day 1.
        CommonFunction.SetTxt(txtTitle, 1018, index + 1);
        
        //2236广告翻倍 2120已领取
        CommonFunction.SetTxt(txtWatchAds, 2236);
        CommonFunction.SetTxt(txtClaimed, 2120);
        
        switch (Data.RewardType)
        {
            default:
                break;
            case RewardType.Gold:
                CommonFunction.SetTxt(txtItem, "x" + Data.Num.ToString());
                CommonFunction.SetSprite(imgIcon, "Icon_Gold");
                break;
            case RewardType.Diamond:
                CommonFunction.SetTxt(txtItem, "x" + Data.Num.ToString());
                break;
            // Looks the id up in the item list for the name, count and quality colour. If the same
            // id also exists in the role list, the role's icon and name replace them and the count
            // drops out of the label. The icon is then centered at 140 by 140.
            case RewardType.Item:
                ItemData item = BaseRefDataSingleton<RefItemList, ItemData>.Instance.Get(Data.Id);

                CommonFunction.SetTxt(txtItem, item.Name_Local + "x" + Data.Num.ToString());
                imgQuality.SetColor(CommonFunction.GetQualityColor(item.Quality));
                
                RoleData role = BaseRefDataSingleton<RefRoleList, RoleData>.Instance.Get(Data.Id);
                if (role != null)
                {
                    CommonFunction.SetSprite(imgIcon,role.Icon);
                    CommonFunction.SetTxt(txtItem, role.Name_Local);
                }
                else
                {
                    CommonFunction.SetSprite(imgIcon, item.IconName);
                }


                imgIcon.SetLocalPosition(Vector3.zero);
                imgIcon.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal , 140);
                imgIcon.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical , 140);
                break;
        }
    }
}
