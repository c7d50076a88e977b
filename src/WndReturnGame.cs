/*
 * Confirmation dialog that fills its description and both button labels from the language table on
 * each open. Either button closes it.
 */
using UnityEngine;

public class WndReturnGame : BaseWndSingleton<WndReturnGame, WndReturnGameMono>
{
    public override void OnOpen()
    {
        base.OnOpen();
        CommonFunction.SetTxt(mono.DescTxt, BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get((int)LanguageId.Main_RetrnDes));
        CommonFunction.SetTxt(mono.BtnOKTxt, BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get((int)LanguageId.Main_RetrnOK));
        CommonFunction.SetTxt(mono.BtnCancelTxt, BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get((int)LanguageId.Main_RetrnCancel));
        CommonFunction.SetButtonClick(mono.BtnOk, OnBtnOK);
        CommonFunction.SetButtonClick(mono.BtnCancel, OnBtnCancel);
    }

    void OnBtnOK(object go)
    {
        OnClose();
    }
    void OnBtnCancel(object go)
    {
        OnClose();
        // Runs after OnClose, so the tutorial step check happens with this dialog already closed.
        WndToutorial.CheckStep();
    }
}
