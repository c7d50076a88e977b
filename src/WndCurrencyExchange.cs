/*
 * Offers a diamond-to-gold trade. Show records the diamond cost and a completion callback, paints
 * the cost red when the saved diamond balance is below it, and opens the window. On click the
 * balance is checked again and the cost goes to CommonFunction.ProcessingPlayerCT. Only in that
 * call's completion is gold added, saved, the window closed and the callback run; a short balance
 * shows a WndHint message instead.
 */
using System;
using BeldeVia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndCurrencyExchange : BaseWndSingleton<WndCurrencyExchange, WndCurrencyExchangeMono>
{
    private int cost;
    private Action callback;

    public override void OnInit(WndCurrencyExchangeMono _T2)
    {
        base.OnInit(_T2);
        
        CommonFunction.SetButtonClick(mono.btnClose, (obj) =>
        {
            OnClose();
        });
        CommonFunction.SetButtonClick(mono.btnExchange, ExchangeOnClick);
    }

    public override void OnOpen()
    {
        base.OnOpen();
        CommonFunction.SetTxt(mono.txtTitle, 2166);
        CommonFunction.SetTxt(mono.txtDesc, 2167);
    }

    public void Show(int diamond, Action cb)
    {
        // Open through Show, not OnOpen alone, because only Show sets cost and callback; otherwise
        // cost keeps its last value (0 before any Show) and callback may be null.
        cost = diamond;
        callback = cb;
        mono.txtCost.text = cost.ToString();
        mono.txtCost.color = BasePrefData<PlayerData>.Instance.Diamond >= cost ? Color.white : CommonFunction.colorRed;
        OnOpen();
    }

    private void ExchangeOnClick(object obj)
    {
        if (BasePrefData<PlayerData>.Instance.Diamond >= cost)
        {
            CommonFunction.ProcessingPlayerCT(cost, false, () =>
            {
                BasePrefData<PlayerData>.Instance.InfiniteGold += CommonFunction.Diamond2Gold * cost;
                BasePrefData<PlayerData>.Instance.Save();
                OnClose();
                callback?.Invoke();
            });
        }
        else
        {
            BaseWndSingleton<WndHint, WndHintMono>.Instance.Show(1010);
        }
    }
}
