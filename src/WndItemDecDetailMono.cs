/*
 * Fills one item cell for a decoration or training item and opens the detail panel when clicked.
 * Each SetData hides all status blocks, then checks the item's find condition: if unmet, the cell
 * shows the lock. Otherwise it shows the price when not owned, or a state marker when owned. Finds
 * keeps the last condition so a click on a locked cell can show its hint text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using LANLARO.CloudSaveScripts;
using LANLARO.DataClass.JsonTemplates;

public class WndItemDecDetailMono : MonoBehaviour
{
    public TextMeshProUGUI      txtName;
    public Image        imgIcon;
    public TextMeshProUGUI  txtStatus;
    
    [Space]
    public GameObject   goLock;
    public TextMeshProUGUI       txtLock;
    public GameObject   goUsed;
    public TextMeshProUGUI       txtUsed;
    public GameObject goPrice;
    public TextMeshProUGUI       txtPrice;
    public GameObject goDeliver;
    public TextMeshProUGUI       txtDeliver;

    /// <summary>
    /// Condition from the last SetData; ItemOnClick reads it to show the lock hint.
    /// </summary>
    protected IdleConditionInfo Finds;
    public void SetData(IdleDecorateData data)
    {
        imgIcon.SetSprite(data.Icon);
        txtName.SetText(data.Name_Local);

        goLock.SetActive(false);
        goPrice.SetActive(false);
        goDeliver.SetActive(false);
        goUsed.SetActive(false);
        // Clears leftover status text, because list views reuse the same cell for different items.
        txtStatus.SetTxt(string.Empty);

        Finds = data.GetFinds();
        // A null condition counts as unlocked.
        if (Finds != null && !Finds.Check())
        {
            goLock.SetActive(true);
            txtLock.SetTxt((int)Txt.IdleSystem_06);
        }
        else
        {
            IdleData.Decorate dec = IdleData.Instance.GetDecorate(data.Id);
            if (dec == null)
            {
                goPrice.SetActive(true);
                // Price is the first buy-consume entry, the same value the detail panel shows.
                long coin = data.GetBuyConsumes()[0].Num;
                txtPrice.SetTxt(coin.ToKMG());
                txtPrice.ForceRebuildLayout();
            }
            else
            {
                if (dec.State == IdleData.DecState.Deliver)
                {
                    goDeliver.SetActive(true);
                    txtDeliver.SetTxt((int)Txt.IdleSystem_08);
                }
                else if (dec.State == IdleData.DecState.Using)
                {
                    goUsed.SetActive(true);
                    txtUsed.SetTxt((int)Txt.IdleSystem_05);
                }
                else
                {
                    txtStatus.SetTxt((int)Txt.IdleSystem_04);
                }
            }
        }

        gameObject.SetClickEvent(ItemOnClick, data);
    }
    
    public void SetData(IdleTrainingData data)
    {
        imgIcon.SetSprite(data.Icon);
        txtName.SetText(data.Name_Local);

        goLock.SetActive(false);
        goUsed.SetActive(false);
        goPrice.SetActive(false);
        goDeliver.SetActive(false);
        txtStatus.SetTxt(string.Empty);

        Finds = data.GetFinds();
        if (Finds != null && !Finds.Check())
        {
            goLock.SetActive(true);
            txtLock.SetTxt((int)Txt.IdleSystem_06);
        }
        else
        {
            IdleData.Training dec = IdleData.Instance.GetTraining(data.Id);
            if (dec == null)
            {
                goPrice.SetActive(true);
                IdleTrainingInfo info = data.GetInfo(1);
                txtPrice.SetTxt(info.LevelUpCoins.ToKMG());
                txtPrice.ForceRebuildLayout();
            }
            else
            {
                // Upgradable only below MaxLv and when the next level's LevelCondition passes; for
                // example, level 3 of 5 checks level 4's condition.
                bool upgradable = dec.Level < data.MaxLv;
                if(upgradable)
                {
                    upgradable = data.GetInfo(dec.Level + 1).LevelCondition.Check();
                }
                if (upgradable)
                {
                    txtStatus.SetTxt((int)Txt.IdleSystem_07);
                }
                else
                {
                    txtStatus.SetTxt((int)Txt.IdleSystem_04);
                }
            }   
        }
        
        // The data object is passed with the click, so one handler serves both overloads.
        gameObject.SetClickEvent(ItemOnClick, data);
    }

    void ItemOnClick(object data)
    {
        // Lock state is read from goLock's visibility, which SetData set.
        if (goLock.activeSelf)
        {
            WndHint.Instance.Show(Finds.GetLanguage());
        }
        else
        {
            if (data is IdleDecorateData decorate)
            {
                WndIdleItemDetails.Instance.Open(decorate);
            }
            else if (data is IdleTrainingData training)
            {
                WndIdleItemDetails.Instance.Open(training);
            }
        }
    }
}
