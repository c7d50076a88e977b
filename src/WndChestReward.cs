/*
 * Shows reward results in one window for four kinds of opening: paid or ad-watched chests, reward
 * packs, in-game chests and a single reward string. Each public entry point calls OnOpen, rebuilds
 * the shared drops list, fills the mono's item slots and then plays a DOTween sequence that
 * reveals them. The spawned chest effect in m_goChestAni is shared by all modes; it is destroyed
 * before a new one is made and again on close. OpenChest and OpenPack grant rewards right away
 * through CommonFunction.AddNewReward. OpenGameChest rebinds both buttons, reveals items one per
 * mask click and grants nothing until GameChestOnClose runs.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndChestReward : BaseWndSingleton<WndChestReward, WndChestRewardMono>
{
    /// <summary>
    /// openType, openCost and rewardCount are kept so that OpenOnClick can repeat the same opening
    /// after payment or an ad.
    /// </summary>
    private int openType;
    private int openCost;
    private int rewardCount;

    /// <summary>
    /// Shared reward list that each entry point rebuilds; entry i is shown in mono.wndItems[i].
    /// </summary>
    private readonly List<RewardData> drops = new List<RewardData>();

    /// <summary>
    /// Created once in OnInit; PlayChestFx and the reveal animations read its Model, so OnInit must
    /// run before any opening.
    /// </summary>
    private UIModelRenderer modelRenderer;
    private GameObject m_goChestAni;

    public override void OnInit(WndChestRewardMono _wnd)
    {
        base.OnInit(_wnd);

        // These are the default handlers; OpenGameChest swaps them out and GameChestOnClose puts
        // them back.
        mono.btnReturn.SetClickEvent(OnClose);
        mono.btnOpen.SetClickEvent(OpenOnClick);

        modelRenderer = UIModelRenderer.Create(mono.fxRenderer, 1638, 2458);
        modelRenderer.EnableCulling = false;

        // Mask clicks drive the step-by-step in-game chest reveal. OnOpen turns the mask's raycast
        // off so the clicks only register once OpenGameChest's timer enables it.
        mono.imgGameChestMask.SetClickEvent(GameChestOnClick);
    }

    public override void OnOpen()
    {
        base.OnOpen();

        mono.TxtTitle.SetTxt(BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(2085));
        mono.txtOpen.SetTxt(BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(2018));
        mono.txtReturn.SetTxt(BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(1107));

        // Moves the window to the end of its parent's children so it draws over its siblings.
        mono.transform.SetAsLastSibling();

        // Clears the in-game chest counter and mask input, so the other modes start without them.
        mono.goGameChestCount.SetActive(false);
        mono.imgGameChestMask.raycastTarget = false;
    }

    /// <summary>
    /// type selects both the drop table and the chest effect. diamond is the cost of opening again,
    /// where 0 means an ad is offered. count is how many rewards to roll.
    /// </summary>
    public void OpenChest(int type, int diamond, int count)
    {
        OnOpen();

        openType = type;
        openCost = diamond;
        rewardCount = count;

        mono.goReward.SetVisible(false);
        mono.gopackRewards.SetVisible(false);
        mono.goButton.SetVisible(false);

        // Only types 3 and above play the reward sound and count toward the chest-opening task.
        if (openType >= 3)
        {
            MgrMusic.Instance.SoundPlayShot("Clip_Reward", MgrMusic.PlayType.Normal);
            MgrTask.Record(MgrTask.TaskType.OpenChest);
        }

        // A single reward uses the one large wndItem slot; several rewards use the wndItems grid.
        if (rewardCount == 1)
        {
            mono.goRewardItem.SetVisible(true);
            mono.goRewardItems.SetVisible(false);

            // A null reward closes the window before anything is granted.
            var reward = GetDrop(openType).GetReward();
            if (reward == null)
            {
                OnClose();
                return;
            }

            // Each rolled reward is adjusted by the chest type before it is shown or granted.
            reward.OverrideReward(openType);

            mono.wndItem.SetData(reward);
            mono.wndItem.AttachFx();

            // The reward is granted here, before any animation has played.
            CommonFunction.AddNewReward(reward);

            // Type 3 uses the Punch_1 effect, 4 uses Punch_2 and 5 and above use Punch. Lower
            // types skip the chest model and reveal the reward at once.
            if (openType == 3)
            {
                PlayChestFx("Punch_1", PlayRewardAnim);
            }
            else if (openType == 4)
            {
                PlayChestFx("Punch_2", PlayRewardAnim);
            }
            else if (openType >= 5)
            {
                PlayChestFx("Punch", PlayRewardAnim);
            }
            else
            {
                PlayRewardAnim();
            }
        }
        else
        {
            mono.goRewardItem.SetVisible(false);
            mono.goRewardItems.SetVisible(true);

            // Each pass calls GetDrop again, so every reward may come from a different randomly
            // chosen DropData.
            drops.Clear();

            // As on the single-reward path, a null reward closes the window before anything is granted.
            for (int i = 0; i < count; i++)
            {
                var reward = GetDrop(openType).GetReward();
                if (reward == null)
                {
                    OnClose();
                    return;
                }
                drops.Add(reward);
            }

            // While CombatGuideOver is set, the first reward is replaced by fixed item 112002
            // before anything is granted.
            if (WndToutorial.CombatGuideOver)
            {
                drops[0] = new RewardData()
                {
                    RewardType = RewardType.Item,
                    Id = 112002,
                    Num = 1,
                };
            }

            for (int i = 0; i < drops.Count; i++)
            {
                var td = drops[i];
                td.OverrideReward(openType);

                // Slots start inactive; PlayRewardsAnim activates them one at a time.
                mono.wndItems[i].gameObject.SetActive(false);
                mono.wndItems[i].SetData(td);
                mono.wndItems[i].AttachFx();

                CommonFunction.AddNewReward(td);
            }

            // Slots beyond the rolled count are hidden so that leftovers from an earlier opening
            // do not show.
            for (int i = drops.Count; i < mono.wndItems.Length; i++)
            {
                mono.wndItems[i].SetVisible(false);
            }

            if (openType == 3)
            {
                PlayChestFx("Punch_1", PlayRewardsAnim);
            }
            else if (openType == 4)
            {
                PlayChestFx("Punch_2", PlayRewardsAnim);
            }
            else if (openType >= 5)
            {
                PlayChestFx("Punch", PlayRewardsAnim);
            }
            else
            {
                PlayRewardsAnim();
            }
        }

        // Type 2 never offers the open-again button.
        if (openType == 2)
        {
            mono.btnOpen.SetVisible(false);
        }
        else
        {
            mono.btnOpen.SetVisible(true);
        }

        // The cost group shows for a paid opening and the ad group for a free one. For example,
        // diamond 50 shows cost "50" and hides the ad icon.
        mono.goCost.SetVisible(openCost > 0);
        mono.imgCost.SetVisible(true);
        mono.txtCost.SetTxt($"{openCost}");

        mono.goAds.SetVisible(openCost == 0);

        // While CombatGuideOver is set, the open button stays hidden whatever the type.
        if (WndToutorial.CombatGuideOver)
        {
            mono.btnOpen.SetVisible(false);
        }

        mono.btnReturn.SetVisible(true);
        // The return button's image is fully transparent while the open button shows and opaque
        // when it is hidden.
        SetBtnImage(mono.btnReturn, !mono.btnOpen.gameObject.activeSelf);
    }

    private void SetBtnImage(Button btn, bool visible)
    {
        // Only alpha changes; the RGB of the button image is kept.
        var color = btn.image.color;
        color.a = visible ? 1f : 0f;
        btn.image.color = color;
    }

    //抽取道具奖励
    private DropData GetDrop(int type, bool guarant = false)
    {
        // Picks a random DropData for the type from the drop reference table.
        return BaseRefDataSingleton<RefDropList, DropData>.Instance.Random(type, guarant);
    }

    //播放宝箱动画
    private void PlayChestFx(string fxName, System.Action action)
    {
        // The asset loads asynchronously. If it is null, the callback returns without invoking
        // action, so no reveal follows.
        AddressableLoader.Load<GameObject>(fxName, fx =>
        {
            if (fx == null)
            {
                return;
            }

            // The previous effect is destroyed so that only one chest effect exists at a time.
            if ((bool)m_goChestAni)
            {
                Object.Destroy(m_goChestAni);
            }

            m_goChestAni = Object.Instantiate(fx, Vector3.zero, Quaternion.identity);

            modelRenderer.SetModel(m_goChestAni, 12f, 1f, -4f, 15f);

            // Turns the model 180 degrees about the vertical axis.
            modelRenderer.Model.transform.localEulerAngles = Vector3.up * 180;

            mono.fxRenderer.SetActive(true);
            modelRenderer.Model.SetActive(true);

            // The reveal animation starts only after the model is in place, because it checks
            // m_goChestAni.
            action?.Invoke();
        });
    }

    //播放奖励动画
    private void PlayRewardAnim()
    {
        // With a chest effect, the timeline waits 1.5 s, grows the white mask from scale 3 to 10
        // over 0.5 s, then hides the model. Next the item pops to 1.2 and back to 1 (0.3 s each),
        // the name and count come in, and the buttons scale in last.
        var seq = DOTween.Sequence();
        if ((bool)m_goChestAni)
        {
            seq.AppendInterval(1.5f);
            mono.fxMask.transform.SetLocalScale(Vector3.one * 3);
            mono.fxMask.color = Color.white;

            seq.Append(mono.fxMask.transform.DOScale(10, 0.5f).OnStart(() =>
            {
                mono.fxMask.SetVisible(true);
            }).OnComplete(() =>
            {
                m_goChestAni.SetActive(false);
                mono.fxRenderer.SetActive(false);
                modelRenderer.Model.SetVisible(false);

                // This fade is not part of seq, so it runs alongside the item pop rather than
                // delaying it.
                mono.fxMask.DOFade(0, 0.3f).OnComplete(() =>
                {
                    mono.fxMask.SetVisible(false);
                });
            }));
        }

        // Name and count are hidden and reset when this step starts: the name is set to scale 1.2
        // and the count to alpha 0. The later steps scale the name down to 1 and fade the count
        // back in.
        seq.Append(mono.wndItem.transform.DOScale(1.2f, 0.3f).OnStart(() =>
        {
            mono.wndItem.txtName.SetVisible(false);
            mono.wndItem.txtNum.SetVisible(false);
            mono.goReward.SetVisible(true);

            if (mono.wndItem.txtName)
            {
                mono.wndItem.txtName.transform.localScale = Vector3.one * 1.2f;
            }

            if (mono.wndItem.txtNum)
            {
                mono.wndItem.txtNum.DOFade(0, 0.1f);
            }

            if (mono.goButton)
            {
                mono.goButton.transform.localScale = Vector3.zero;
            }
        }));
        seq.Append(mono.wndItem.transform.DOScale(1f, 0.3f));

        seq.Append(mono.wndItem.txtName.transform.DOScale(1f, 0.25f).OnStart(() =>
        {
            mono.wndItem.txtName.SetVisible(true);
        }));

        // Whether the count fades in is decided when the sequence is built, from the text SetData
        // has already set. Empty count text skips this step.
        if (mono.wndItem.txtNum && !string.IsNullOrEmpty(mono.wndItem.txtNum.text))
        {
            seq.Append(mono.wndItem.txtNum.DOFade(1, 0.25f).OnStart(() =>
            {
                mono.wndItem.txtNum.SetVisible(true);
            }));
        }
        // The chest effect is destroyed only after transFx has shrunk away.
        seq.Append(mono.transFx.DOScale(0f, 0.25f).OnComplete(() =>
        {
            if ((bool)m_goChestAni)
            {
                Object.Destroy(m_goChestAni);
            }
        }));

        // goButton was set to scale zero in the earlier OnStart, so this step grows it in last.
        seq.Append(mono.goButton.transform.DOScale(1, 0.25f).OnStart(() =>
        {
            mono.goButton.SetVisible(true);
        }));

        seq.Play();
    }

    //播放多个道具奖励动画
    private void PlayRewardsAnim()
    {
        var seq = DOTween.Sequence();
        if ((bool)m_goChestAni)
        {
            seq.AppendInterval(1.5f);

            mono.fxMask.transform.SetLocalScale(Vector3.one * 3);
            mono.fxMask.color = Color.white;

            seq.Append(mono.fxMask.transform.DOScale(10, 0.5f).OnStart(() =>
            {
                mono.fxMask.SetVisible(true);
            }).OnComplete(() =>
            {
                m_goChestAni.SetActive(false);
                mono.fxRenderer.SetActive(false);
                modelRenderer.Model.SetVisible(false);

                mono.fxMask.DOFade(0, 0.3f).OnComplete(() =>
                {
                    mono.fxMask.SetVisible(false);
                });
            }));
        }

        // This 0.5 s step mainly shows goReward and zeroes the button scale before the slots
        // appear one by one.
        seq.Append(mono.wndItem.transform.DOScale(1.2f, 0.5f).OnStart(() =>
        {
            mono.goReward.SetVisible(true);
            if (mono.goButton)
            {
                mono.goButton.transform.localScale = Vector3.zero;
            }
        }).OnComplete(() =>
        {
        }));

        // Each slot pops to 1.2 and back in 0.6 s, with a sound at the peak. Three drops add 1.8
        // s. td is declared inside the loop so each callback gets its own slot.
        for (int i = 0; i < drops.Count; i++)
        {
            WndItemRewardMono td = mono.wndItems[i];

            if (td == null)
            {
                continue;
            }

            seq.Append(td.transform.DOScale(1.2f, 0.3f).OnStart(() =>
            {
                td.gameObject.SetActive(true);
            }).OnComplete(() =>
            {
                MgrMusic.Instance?.SoundPlayShot("Clip_GetItemInChest", MgrMusic.PlayType.Normal);
            }));

            seq.Append(td.transform.DOScale(1f, 0.3f));
        }

        seq.Append(mono.goButton.transform.DOScale(1, 0.25f).OnStart(() =>
        {
            mono.goButton.SetVisible(true);
        }));
        seq.Play();
    }

    private void OpenOnClick()
    {
        // A paid opening spends openCost through ProcessingPlayerCT and, in its callback, repeats
        // OpenChest with the stored parameters.
        if (openCost > 0)
        {
            CommonFunction.ProcessingPlayerCT(openCost, false, () =>
            {
                OpenChest(openType, openCost, rewardCount);
            });
            return;
        }

        // A free opening maps the type to an ad placement; types other than 2 to 5 keep
        // ADType.NULL.
        var adType = ADType.NULL;
        switch (openType)
        {
            case 2:
                adType = ADType.Ads_Shop_FreeItem;
                break;
            case 3:
                adType = ADType.Ads_Shop_FreeChestSilver;
                break;
            case 4:
                adType = ADType.Ads_Shop_FreeChestGold;
                break;
            case 5:
                adType = ADType.Ads_Shop_FreeChestGlory;
                break;
        }

        // After the rewarded video, the same chest is opened again with the stored parameters.
        AdsManager.instance.ShowRewardVideo(adType, new Callback(() =>
        {
            OpenChest(openType, openCost, rewardCount);
        }));
    }

    public override void OnClose()
    {
        base.OnClose();
        if ((bool)m_goChestAni)
        {
            // A chest effect still on screen is destroyed so it does not outlive the window.
            Object.Destroy(m_goChestAni);
        }
        // Lets the tutorial move on once the window has closed.
        WndToutorial.CheckStep();
    }

    public void OpenPack(string rewardStr, int chestType = 0)
    {
        OnOpen();

        drops.Clear();

        // Entries are separated by '|' and each one is parsed by RewardData. For example, "a|b"
        // yields two rewards.
        var reward = rewardStr.Split('|');
        foreach (var info in reward)
        {
            drops.Add(new RewardData(info));
        }

        mono.goReward.SetVisible(false);
        mono.goButton.SetVisible(false);

        mono.goRewardItem.SetVisible(false);
        mono.goRewardItems.SetVisible(true);
        mono.gopackRewards.SetVisible(false);

        for (int i = 0; i < drops.Count; i++)
        {
            var td = drops[i];

            mono.wndItems[i].gameObject.SetActive(false);
            mono.wndItems[i].SetData(td);
            mono.wndItems[i].AttachFx();

            // Pack rewards are granted immediately, as in OpenChest.
            CommonFunction.AddNewReward(td);
        }

        for (int i = drops.Count; i < mono.wndItems.Length; i++)
        {
            mono.wndItems[i].SetVisible(false);
        }

        openType = chestType;

        // A positive chestType adds a second row of chest rolls under title text 2147, and sets
        // cost 0 and count 3 for a later reopen.
        if (chestType > 0)
        {
            openCost = 0;
            rewardCount = 3;

            mono.txtpackTitle.SetTxt(2147);

            // One reward is rolled per wndRewards slot from the chestType drop table, and each is
            // granted at once.
            for (int i = 0; i < mono.wndRewards.Length; i++)
            {
                var reward2 = GetDrop(openType).GetReward();

                mono.wndRewards[i].gameObject.SetActive(false);
                mono.wndRewards[i].SetData(reward2);
                mono.wndRewards[i].AttachFx();

                CommonFunction.AddNewReward(reward2);
            }

            // Both branches load the MysteryBox effect; they differ only in which reveal animation
            // follows.
            AddressableLoader.Load<GameObject>("MysteryBox", fx =>
            {
                if (fx == null)
                {
                    return;
                }

                if ((bool)m_goChestAni)
                {
                    Object.Destroy(m_goChestAni);
                }

                m_goChestAni = Object.Instantiate(fx);
                // SetParent keeps the world position, so local position and scale are reset
                // afterwards to centre the effect in the window at unit scale.
                m_goChestAni.transform.SetParent(mono.transform);
                m_goChestAni.transform.localPosition = new Vector3(0f, 0, 0);
                m_goChestAni.transform.localScale = new Vector3(1, 1, 1);

                PlayPackRewardsAnim();
            });
        }
        else
        {
            AddressableLoader.Load<GameObject>("MysteryBox", fx =>
            {
                if (fx == null)
                {
                    return;
                }

                if ((bool)m_goChestAni)
                {
                    Object.Destroy(m_goChestAni);
                }

                m_goChestAni = Object.Instantiate(fx);
                m_goChestAni.transform.SetParent(mono.transform);
                m_goChestAni.transform.localPosition = new Vector3(0f, 0, 0);
                m_goChestAni.transform.localScale = new Vector3(1, 1, 1);

                PlayRewardsAnim();
            });
        }

        mono.btnReturn.SetVisible(true);
        // Packs never offer the open-again button.
        mono.btnOpen.SetVisible(false);
    }

    //播放多个道具奖励动画
    private void PlayPackRewardsAnim()
    {
        var seq = DOTween.Sequence();
        if ((bool)m_goChestAni)
        {
            seq.AppendInterval(1.5f);

            mono.fxMask.SetVisible(false);
            mono.fxMask.transform.SetLocalScale(Vector3.one * 3);
            mono.fxMask.color = Color.white;
            // Stops any fade still running on the mask from an earlier sequence, so its completion
            // cannot hide the mask in the middle of this one.
            mono.fxMask.DOKill();
            seq.Append(mono.fxMask.transform.DOScale(10, 0.5f).OnStart(() =>
            {
                mono.fxMask.SetVisible(true);
            }).OnComplete(() =>
            {
                m_goChestAni.SetActive(false);
                mono.fxRenderer.SetActive(false);
                modelRenderer.Model.SetVisible(false);

                mono.fxMask.DOFade(0, 0.3f).OnComplete(() =>
                {
                    mono.fxMask.SetVisible(false);
                });
            }));
        }

        seq.Append(mono.wndItem.transform.DOScale(1.2f, 0.5f).OnStart(() =>
        {
            mono.goReward.SetVisible(true);
            if (mono.goButton)
            {
                mono.goButton.transform.localScale = Vector3.zero;
            }
        }).OnComplete(() =>
        {
        }));

        for (int i = 0; i < drops.Count; i++)
        {
            WndItemRewardMono td = mono.wndItems[i];

            if (td == null)
            {
                continue;
            }

            seq.Append(td.transform.DOScale(1.2f, 0.3f).OnStart(() =>
            {
                td.gameObject.SetActive(true);
            }).OnComplete(() =>
            {
                MgrMusic.Instance?.SoundPlayShot("Clip_GetItemInChest", MgrMusic.PlayType.Normal);
            }));

            seq.Append(td.transform.DOScale(1f, 0.3f));
        }

        // The pack title starts at zero scale and grows to 1 over 0.5 s as the second row is
        // shown.
        mono.gopackTitle.transform.SetLocalScale(Vector3.zero);
        seq.Append(mono.gopackTitle.transform.DOScale(1f, 0.5f).OnStart(() =>
        {
            mono.gopackRewards.SetVisible(true);
        }));

        // After the title, each wndRewards slot pops in the same 0.6 s rhythm as the main slots.
        for (int i = 0; i < mono.wndRewards.Length; i++)
        {
            WndItemRewardMono td = mono.wndRewards[i];

            if (td == null)
            {
                continue;
            }

            seq.Append(td.transform.DOScale(1.2f, 0.3f).OnStart(() =>
            {
                td.gameObject.SetActive(true);
            }).OnComplete(() =>
            {
                MgrMusic.Instance?.SoundPlayShot("Clip_GetItemInChest", MgrMusic.PlayType.Normal);
            }));

            seq.Append(td.transform.DOScale(1f, 0.3f));
        }

        seq.Append(mono.goButton.transform.DOScale(1, 0.25f).OnStart(() =>
        {
            mono.goButton.SetVisible(true);
        }));
        seq.Play();
    }

    public void OpenGameChest(int chestId)
    {
        OnOpen();
        // Counts toward the in-game chest task as soon as the window opens.
        MgrTask.Record(MgrTask.TaskType.OpenGameChest);

        // These click handlers replace the ones bound in OnInit until GameChestOnClose restores them.
        mono.btnReturn.SetClickEvent(GameChestOnClose);
        mono.btnOpen.SetClickEvent(DoubleOnClick);
        var data = BaseRefDataSingleton<RefItemList, ItemData>.Instance.Get(chestId);
        // A zero cost keeps OpenOnClick-style logic out of this mode; the open button here runs
        // DoubleOnClick instead.
        openCost = 0;
        mono.goReward.SetVisible(false);
        mono.gopackRewards.SetVisible(false);
        mono.goButton.SetVisible(false);
        mono.goRewardItem.SetVisible(false);
        mono.goRewardItems.SetVisible(false);

        drops.Clear();

        // RandomAttr is a fixed list separated by '_': exp, then gold, then item ids with quantity
        // 1 each. For example, "10_200_5001_5002" gives exp 10, gold 200 and items 5001 and 5002.
        if (!string.IsNullOrEmpty(data.RandomAttr))
        {
            var randomAttrs = ValueParseTool.ToInts(data.RandomAttr, '_');
            drops.Add(new RewardData() { RewardType = RewardType.Exp, Num = randomAttrs[0] });
            drops.Add(new RewardData() { RewardType = RewardType.Gold, Num = randomAttrs[1] });

            for (int i = 2; i < randomAttrs.Length; i++)
            {
                drops.Add(new RewardData() { RewardType = RewardType.Item, Num = 1, Id = randomAttrs[i] });
            }
        }
        else
        {
            var attrs = data.ChestAttrs();
            drops.Add(new RewardData() { RewardType = RewardType.Exp, Num = attrs[0] });
            // The upper bound gets +1 because RandomTool.Range is given an exclusive top. Attrs
            // 100 and 150 give gold from 100 to 150.
            drops.Add(new RewardData() { RewardType = RewardType.Gold, Num = RandomTool.Range(attrs[1], attrs[2] + 1) });

            int itemCount = attrs[3];
            // attrs[3] items are picked at random, with repeats allowed, from the equips that
            // attrs[4] and attrs[5] select. If there are none, no items are added.
            var equips = BaseRefDataSingleton<RefItemList, ItemData>.Instance.GetEquips(attrs[4], attrs[5]);
            for (int i = 0; i < itemCount; i++)
            {
                if (equips.Count == 0)
                {
                    break;
                }

                drops.Add(new RewardData() { RewardType = RewardType.Item, Num = 1, Id = equips[Random.Range(0, equips.Count)].Id });
            }
        }

        // A skin-coin reward equal to the chest's quality goes at index 2, just after exp and
        // gold, which both branches always add first.
        drops.Insert(2, new RewardData() { RewardType = RewardType.SkinCoin, Num = data.Quality });

        // Slots are filled but kept hidden and not granted; granting waits for GameChestOnClose.
        for (int i = 0; i < drops.Count; i++)
        {
            var td = drops[i];

            mono.wndItems[i].SetVisible(false);
            mono.wndItems[i].SetData(td);
            mono.wndItems[i].AttachFx();
        }

        for (int i = drops.Count; i < mono.wndItems.Length; i++)
        {
            mono.wndItems[i].SetVisible(false);
        }

        // The effect prefab is chosen by quality, so quality 1 uses fxOpenChest[0]. Sibling index
        // 1 places it second among the window's children.
        m_goChestAni = Object.Instantiate(mono.fxOpenChest[data.Quality - 1], Vector3.zero, Quaternion.identity);
        m_goChestAni.transform.SetParent(mono.transform);
        m_goChestAni.transform.SetLocalPosition(Vector3.zero);
        m_goChestAni.transform.SetLocalScale(Vector3.one);
        m_goChestAni.transform.SetSiblingIndex(1);

        // After the 2300 timer delay, the first drop is shown and mask clicks are enabled to
        // reveal the rest.
        TimerSystem.Inst.AddTimer(2300, () =>
        {
            index = 0;
            GameChest_DropItem();

            mono.imgGameChestMask.raycastTarget = true;
            mono.goRewardItem.SetVisible(true);
        }, false);

        mono.goGameChestCount.SetActive(true);
        // The counter starts at the full drop count; GameChest_DropItem lowers it after each
        // reveal.
        mono.txtGameChestCount.SetTxt(2319, drops.Count);
        mono.btnOpen.SetVisible(true);
        mono.goCost.SetVisible(false);
        mono.goAds.SetVisible(true);
        // Here the open button offers doubling for an ad (DoubleOnClick) rather than reopening.
        mono.txtOpen.SetTxt(1019);
        mono.btnReturn.SetVisible(true);

        // Chests with fixed RandomAttr contents cannot be doubled.
        if (!string.IsNullOrEmpty(data.RandomAttr))
        {
            mono.btnOpen.SetVisible(false);
        }

        SetBtnImage(mono.btnReturn, !mono.btnOpen.gameObject.activeSelf);
    }


    private void GameChestOnClose()
    {
        // Every drop is granted here, including the doubled amounts and appended copies from
        // DoubleOnClick.
        for (int i = 0; i < drops.Count; i++)
        {
            CommonFunction.AddNewReward(drops[i]);
        }
        // Restores the default handlers before closing so the next opening of another kind uses
        // them.
        mono.btnReturn.SetClickEvent(OnClose);
        mono.btnOpen.SetClickEvent(OpenOnClick);
        OnClose();
    }

    private void DoubleOnClick()
    {
        AdsManager.instance.ShowRewardVideo(ADType.Ads_Shop_DoubleReward, new Callback(() =>
        {

            mono.btnOpen.SetVisible(false);
            SetBtnImage(mono.btnReturn, !mono.btnOpen.gameObject.activeSelf);
            var seq = DOTween.Sequence();
            var dropCount = drops.Count;
            // dropCount is captured first so that appended entries are not processed again. For
            // example, [Exp 10, Gold 200, SkinCoin 2, ItemA] becomes [Exp 20, Gold 400, SkinCoin
            // 4, ItemA, ItemA].
            for (int i = 0; i < dropCount; i++)
            {
                var reward = drops[i];
                if (reward.RewardType == RewardType.Gold || reward.RewardType == RewardType.Exp || reward.RewardType == RewardType.SkinCoin)
                {
                    reward.Num *= 2;
                }
                else
                {
                    drops.Add(reward);
                }
            }
            for (int i = 0; i < drops.Count; i++)
            {
                var reward = drops[i];
                // Only slots whose values changed are animated again: the doubled currencies and
                // everything at index dropCount or above.
                if (reward.RewardType == RewardType.Gold || reward.RewardType == RewardType.Exp || reward.RewardType == RewardType.SkinCoin || i >= dropCount)
                {
                    WndItemRewardMono td = mono.wndItems[i];
                    seq.Append(td.transform.DOScale(1.2f, 0.3f).OnStart(() =>
                {
                    // Data is set when the step starts, so each slot shows its new value as it
                    // pops.
                    td.SetData(reward);
                    td.AttachFx();
                    td.gameObject.SetActive(true);
                }));

                    seq.Append(td.transform.DOScale(1f, 0.3f));
                }

            }

            for (int i = drops.Count; i < mono.wndItems.Length; i++)
            {
                mono.wndItems[i].SetVisible(false);
            }
            seq.Play();
        }));
        
    }

    //礼包奖励
    public void ShowReward(string strReward)
    {
        OnOpen();
        mono.goReward.SetVisible(false);
        mono.gopackRewards.SetVisible(false);
        mono.goButton.SetVisible(false);
        mono.goRewardItem.SetVisible(true);
        mono.goRewardItems.SetVisible(false);

        // The reward is only displayed; nothing here calls AddNewReward.
        var reward = new RewardData(strReward);
        if (reward == null)
        {
            OnClose();
            return;
        }
        // The single slot is placed 370 units above the window centre.
        mono.wndItem.transform.SetLocalPosition(Vector3.up * 370);
        mono.wndItem.SetData(reward);
        mono.wndItem.AttachFx();

        PlayRewardAnim();

        mono.btnOpen.SetVisible(false);
        mono.btnReturn.SetVisible(true);

        SetBtnImage(mono.btnReturn, true);
    }

    /// <summary>
    /// Position in drops of the next item that GameChest_DropItem reveals; the timer in
    /// OpenGameChest resets it to 0.
    /// </summary>
    private int index;

    private void GameChest_DropItem()
    {
        mono.wndItem.SetData(drops[index]);
        mono.wndItem.AttachFx();
        // Killing running tweens lets a quick click restart the motion cleanly from scale zero at
        // y -70. The slot then rises to 650 and grows to 1.5 over 0.3 s.
        mono.wndItem.transform.DOKill();
        mono.wndItem.transform.SetLocalScale(Vector3.zero);
        mono.wndItem.transform.SetLocalPosition(Vector3.down * 70);
        mono.wndItem.transform.DOLocalMoveY(650, 0.3f);

        mono.wndItem.transform.DOScale(1.5f, 0.3f).OnStart(() =>
        {
            mono.wndItem.txtName.SetVisible(true);
            mono.goReward.SetVisible(true);
            if (mono.goButton)
            {
                mono.goButton.transform.localScale = Vector3.zero;
            }
        });

        index++;

        // Shows how many drops remain. With 5 drops, the first reveal leaves 4.
        mono.txtGameChestCount.SetTxt(2319, drops.Count - index);
    }

    private void GameChestOnClick()
    {
        // While drops remain, each mask click reveals the next one instead of finishing.
        if (index < drops.Count)
        {
            GameChest_DropItem();
            return;
        }
        mono.imgGameChestMask.raycastTarget = false;

        mono.goGameChestCount.SetVisible(false);
        mono.goRewardItem.SetVisible(false);
        Object.Destroy(m_goChestAni);

        var seq = DOTween.Sequence();
        seq.Append(mono.wndItem.transform.DOScale(1.2f, 0.1f).OnStart(() =>
        {
            mono.goReward.SetVisible(true);
            mono.goRewardItems.SetVisible(true);

            if (mono.goButton)
            {
                mono.goButton.transform.localScale = Vector3.zero;
            }
        }).OnComplete(() =>
        {
            // These tweens are started outside seq, so all slots pop at once and the buttons scale
            // in while they are still animating.
            for (int i = 0; i < drops.Count; i++)
            {
                WndItemRewardMono td = mono.wndItems[i];

                if (td == null)
                {
                    continue;
                }

                td.transform.DOScale(1.2f, 0.3f).OnStart(() =>
                {
                    td.gameObject.SetActive(true);
                }).OnComplete(() =>
                {
                    td.transform.DOScale(1f, 0.3f);
                });
            }
        }));

        seq.Append(mono.goButton.transform.DOScale(1, 0.25f).OnStart(() =>
        {
            mono.goButton.SetVisible(true);
        }));
        seq.Play();
    }
}
