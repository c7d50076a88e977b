/*
 * Shows a short message that closes itself through a TimerSystem timer of 1000, which is started
 * on every open.
 */
using TimerSystem;

public class WndHint : BaseWndSingleton<WndHint, WndHintMono>
{
	private TimerBase _thisTimer;

	public override void OnDestroy()
	{
		base.OnDestroy();
		// Clears the singleton so later callers do not reach the destroyed window.
		WndHint.Instance = null;
	}

	public override void OnOpen()
	{
		base.OnOpen();
		_thisTimer = null;
		_thisTimer = TimerSystem.Inst.AddTimer(1000, () => { OnClose(); });
	}

	public override void OnClose()
	{
		base.OnClose();
		// Removes the pending auto-close timer when the hint is closed before the timer fires.
		if (_thisTimer != null)
			TimerSystem.Inst.Remove(_thisTimer);
	}

	public void Show(int languageId)
	{
		mono.txtMessage.SetTxt(languageId);
		OnOpen();
	}

	public void Show(string _msg)
	{
		mono.txtMessage.SetTxt(_msg);
		OnOpen();
	}
}
