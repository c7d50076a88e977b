/*
 * A button that trades a fixed diamond amount for gold once the player confirms in a dialog.
 */
using TMPro;
using UnityEngine;

public class WndItemDiamond2Gold : MonoBehaviour
{
    public TextMeshProUGUI txtGold;
    public TextMeshProUGUI txtDesc;
    public TextMeshProUGUI txtDiamond;
    public GameObject goBtn;

    private int intDiamond;
    private InfiniteNumber intGold;

    private void Awake()
    {
        goBtn.SetClickEvent(ItemOnClick);
    }

    public void RefreshLocalText(int lang)
    {
        CommonFunction.SetTxt(txtDesc, lang);
    }

    public void SetData(InfiniteNumber gold, int diamond)
    {
        intGold = gold;
        intDiamond = diamond;

        CommonFunction.SetTxt(txtGold, intGold.ToKMG(1));
        CommonFunction.SetTxt(txtDiamond, intDiamond.ToString());
    }

    private void ItemOnClick(object obj)
    {
        // The confirmation text is language entry 1203, filled with the diamond and gold amounts.
        // The event report and the diamond charge run only on confirm. Gold is granted only from
        // the charge's completion callback, with true, as the IAP diamond grant passes.
        WndNewConfirmation.Instance.Show(BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(1203, intDiamond, intGold.ToKMG(1)), new Callback(() => {

            EventReportManager.Ins.Report(ReportType.Shop_DiamondToGold, intDiamond.ToString());

            CommonFunction.ProcessingPlayerCT(intDiamond, false, () => {

                WndNewMain.Instance.SetUIFXPos(this.transform.position);
                CommonFunction.ProcessingPlayerGold(intGold, true);

            });
        }), false);
    }
}
