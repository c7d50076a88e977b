/*
 * Shows a yes/cancel confirmation dialog. Show fills the button labels from the language table,
 * sets the message, stores a one-shot OK callback, can hide cancel, and opens the window. Opening
 * plays a click sound and sets the title. Cancel only closes.
 */
using BeldeVia;
using UnityEngine;

public class WndNewConfirmation : BaseWndSingleton<WndNewConfirmation, WndNewConfirmationMono>
{
    
    public Callback _clickOK;
    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void OnInit(WndNewConfirmationMono _wnd)
    {
        base.OnInit(_wnd);
        CommonFunction.SetButtonClick(mono.btnYes, OnClickOK);
        CommonFunction.SetButtonClick(mono.btnCancel, OnClickClose);
    }
	public override void OnOpen()
	{
		MgrMusic.Instance.SoundPlayShot("Clip_Click", MgrMusic.PlayType.Normal);
        CommonFunction.SetTxt(mono.txtTitle, 2195);
        
        base.OnOpen();
	}

	public override void OnClose()
	{
		base.OnClose();
	}

    void OnClickClose(object obj)
    {
        OnClose();
    }

    void OnClickOK(object obj)
    {
        MgrMusic.Instance.SoundPlayShot("Clip_Click", MgrMusic.PlayType.Normal);
        // With no stored callback, an OK press plays the sound but neither acts nor closes. The
        // callback is cleared after it runs, so a later press cannot fire it twice.
        if (_clickOK != null)
        {
            _clickOK();
            _clickOK = null;
            OnClose();
        }
    }

    public void Show(string content, Callback ClickOk, bool hideCancel = false)
    {
        CommonFunction.SetTxt(mono.txtYes_Language, BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(1201));
        CommonFunction.SetTxt(mono.txtCancel_Language, BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(1202));
        CommonFunction.SetTxt(mono.txtMessage, content);
        _clickOK = ClickOk;
        mono.btnCancel.SetActive(!hideCancel);
        OnOpen();
    }

}
