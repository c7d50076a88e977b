/*
 * Opens the waiting window and moves it to the last sibling so it draws above the others.
 */
using UnityEngine;

public class WndWaitting : BaseWndSingleton<WndWaitting, WndWaittingMono>
{
    public override void OnOpen()
    {
        base.OnOpen();
        mono.transform.SetAsLastSibling();
    }
}
