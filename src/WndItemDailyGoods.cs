/*
 * Shows one daily-shop good and sells it. SetData takes the Info, looks up its item data and
 * derives a price from currency and quality. RefreshCurrency then chooses between the bought
 * marker, the normal buy button and an ad-buy button. A click charges the matching currency,
 * grants the item, then calls OnPurchased with the slot's Uid. Because Good is the same Info
 * object the shop holds, the purchased flag set by that handler is what RefreshCurrency shows
 * afterward.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndItemDailyGoods : MonoBehaviour
{
    public TextMeshProUGUI txtName;
    public Image imgQuality;
    public Image imgIcon;
    public TextMeshProUGUI txtNum;

    [Space]
    public GameObject goBuy;
    public Image imgCost;
    public TextMeshProUGUI txtCost;

    public GameObject goAdBuy;
    public TextMeshProUGUI txtAdBuy;

    public GameObject goPurchased;
    public TextMeshProUGUI txtPurchased;

    public DailyShopGoods.Info Good { get; private set; }
    public ItemData Data { get; private set; }

    public int Cost { get; private set; }
    public System.Action<int> OnPurchased;

    public void Awake()
    {
        // The listener is removed in OnDestroy. Both buttons share one handler, which tells them
        // apart by which one is visible.
        Messenger.AddListener("RefreshCurrency", RefreshCurrency);

        goBuy. SetClickEvent(ItemOnClick);
        goAdBuy.SetClickEvent(ItemOnClick);
    }

    public void OnDestroy()
    {
        Messenger.RemoveListener("RefreshCurrency", RefreshCurrency);
    }

    public void SetData(DailyShopGoods.Info info)
    {
        Good = info;
        Data = BaseRefDataSingleton<RefItemList, ItemData>.Instance.Get(info.Id);

        CommonFunction.SetSprite(imgIcon, Data.IconName);
        imgQuality.SetColor(CommonFunction.GetQualityColor(Data.Quality));
        // Single items show no count; Num 10 shows "x10".
        CommonFunction.SetTxt(txtNum, info.Num == 1 ? string.Empty : 'x' + info.Num.ToString());

        if (info.Currency == RewardType.Gold)
        {
            // Gold prices are five times the base: quality 2 costs 2500, quality 3 costs 10000,
            // and any other quality costs 0.
            if (Data.Quality == 2)
                Cost = 500;
            else if (Data.Quality == 3)
                Cost = 2000;
            else
                Cost = 0;

            Cost *= 5;
        }
        else if (info.Currency == RewardType.Diamond)
        {
            // In Diamond, quality 2 costs 100 and every other quality costs 250.
            if (Data.Quality == 2)
                Cost = 100;
            else
                Cost = 250;
        }
        else if (info.Currency == RewardType.SkinCoin)
        {
            // In skin coin, items with an Id above 1004 cost 75 and the rest cost 50.
            Cost = Data.Id > 1004 ? 75 : 50;
        }

        // The cost icon name comes from the enum name, for example "Icon_Gold".
        CommonFunction.SetSprite(imgCost, "Icon_" + info.Currency);
        CommonFunction.SetTxt(txtCost, Cost.ToString());

        RefreshCurrency();
        RefreshLocalText();
    }

    public void RefreshLocalText()
    {
        CommonFunction.SetTxt(txtName, Data.Name_Local);
        CommonFunction.SetTxt(txtPurchased, 1009);
    }

    public void RefreshCurrency()
    {
        // There is nothing to show before SetData; this guard also covers RefreshCurrency messages
        // that arrive early.
        if (Good == null)
            return;

        if (Good.Purchased)
        {
            goPurchased.SetVisible(true);
            goBuy.SetVisible(false);
            goAdBuy.SetVisible(false);
        }
        else
        {
            if (Good.Currency == RewardType.Gold)
            {
                // A gold good the player cannot afford turns into an ad offer instead of a plain
                // buy button.
                bool canBuy = CommonFunction.CanBuyByGD(Cost);

                goBuy.SetVisible(canBuy);
                goAdBuy.SetVisible(!canBuy);

                goPurchased.SetVisible(false);
            }
            else
            {
                goBuy.SetVisible(true);
                goAdBuy.SetVisible(false);

                goPurchased.SetVisible(false);
            }
        }
    }

    void ItemOnClick(object obj)
    {
        // Goods that are already bought ignore clicks.
        if (goPurchased.activeSelf) return;

        if (Good.Currency == RewardType.Gold)
        {
            // A visible ad button means the player could not afford the price at the last refresh.
            if (goAdBuy.activeSelf)
            {
                AdsManager.instance.ShowRewardVideo(ADType.Ads_DaliyShop_Buy, new Callback(() =>
                {
                    // 全部扣光

                    CommonFunction.ProcessingPlayerGold(BasePrefData<PlayerData>.Instance.InfiniteGold, false, () =>
                    {
                        CommonFunction.AddNewReward(new RewardData() { RewardType = RewardType.Item, Id = Good.Id, Num = Good.Num });

                        // OnPurchased must run before RefreshCurrency: it sets Good.Purchased, and
                        // the refresh then shows the bought marker.
                        OnPurchased?.Invoke(Good.Uid);

                        RefreshCurrency();
                    });
                }));
            }
            else
            {
                CommonFunction.ProcessingPlayerGold(Cost, false, () =>
                {
                    CommonFunction.AddNewReward(new RewardData() { RewardType = RewardType.Item, Id = Good.Id, Num = Good.Num });

                    OnPurchased?.Invoke(Good.Uid);

                    RefreshCurrency();
                });
            }
        }
        else if (Good.Currency == RewardType.Diamond)
        {
            CommonFunction.ProcessingPlayerCT(Cost, false, () =>
            {
                CommonFunction.AddNewReward(new RewardData() { RewardType = RewardType.Item, Id = Good.Id, Num = Good.Num });

                OnPurchased?.Invoke(Good.Uid);

                RefreshCurrency();
            });
        }
        else if (Good.Currency == RewardType.SkinCoin)
        {
            CommonFunction.ProcessingSkinCoin(Cost, false, () =>
            {
                // Skin goods grant Good.Num units, as the other currencies do.
                CommonFunction.AddNewReward(new RewardData() { RewardType = RewardType.Item, Id = Good.Id, Num = Good.Num });

                // Skin purchases also redraw the role view.
                WndRole.Instance.RefreshRoleView();

                OnPurchased?.Invoke(Good.Uid);

                RefreshCurrency();
            });
        }
    }
}
