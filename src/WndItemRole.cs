/*
 * Fills one role card. An unlocked role shows its quality colour and, if it is the current role,
 * an "equipped" label. A locked role shows a lock and a progress bar: bag count of items sharing
 * the role's Id, over half its Improve value rounded up.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 角色物品
/// </summary>
public class WndItemRole : MonoBehaviour
{
    public Image imgRole;
    public Image imgQuality;
    public TextMeshProUGUI txtName;
    public GameObject goStatus;
    public TextMeshProUGUI txtStatus;
    public GameObject goLock;
    public Slider slider;
    public Image imgSlider;
    public TextMeshProUGUI txtSlider;
    public GameObject goSelect;

    public RoleData Data { get; private set; }
    /// <summary>
    /// 设置数据
    /// </summary>
    public void SetData(RoleData data)
    {
        this.Data = data;
        this.imgRole.SetSprite(data.Icon);
        this.txtName.SetTxt(data.Name_Local);
        PlayerRole.Info info = BasePrefData<PlayerRole>.Instance.Get(data.Id);
        // 有数据（角色已解锁）
        if (info != null)
        {
            goLock.SetActive(false);
            slider.SetVisible(false);
            // The status label shows only for the role whose Id equals PlayerRole.Current.
            goStatus.SetVisible(data.Id == BasePrefData<PlayerRole>.Instance.Current);
            imgQuality.SetColor(CommonFunction.GetQualityColor(info.Quality));
            if (goStatus.activeSelf)
            {
                this.txtStatus.SetTxt(2154);  // 已装备
            }
        }
        // 无数据（角色未解锁）
        else
        {
            goLock.SetActive(true);
            slider.SetVisible(true);
            goStatus.SetVisible(false);
            imgQuality.SetColor(CommonFunction.GetQualityColor(1));
            // For example, Improve 15 gives 7.5, which rounds up to a target of 8.
            slider.maxValue = Mathf.CeilToInt(data.Improve * 0.5f);
            int count = BasePrefData<PlayerBag>.Instance.GetCount(data.Id);
            slider.value = count;
            this.txtSlider.SetTxt(string.Format("{0}/{1}", count, slider.maxValue));
            // The bar's icon comes from the item list entry with the same Id as the role.
            this.imgSlider.SetSprite(BaseRefDataSingleton<RefItemList, ItemData>.Instance.Get(data.Id).IconName);
        }
    }
}
