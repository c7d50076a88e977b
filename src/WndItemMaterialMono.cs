/*
 * Draws one material slot. SetData shows a bag item with its quality colour, icon and the
 * experience it grants, or an empty slot with a plus sign when given null. SetMatItem instead
 * shows an item's icon and how many spare copies the bag holds.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndItemMaterialMono : MonoBehaviour
{
	public Image imgQuality;
	public Image imgIcon;
	public GameObject goPlus;

	public TextMeshProUGUI txtExp;
	public GameObject btnRemove;

	public PlayerBag.Item Data { get; private set; }
	public int Exp { get; private set; }

	public void SetData(PlayerBag.Item data)
	{
		Data = data;

		if (data == null)
		{
			imgQuality.enabled = false;
			imgIcon.enabled = false;
			btnRemove.SetActive(false);

			goPlus.SetActive(true);
			txtExp.enabled = false;
			Exp = 0;

			return;
		}

		ItemData itemData = RefItemList.Instance.Get(data.Id);
		if (itemData == null)
		{
			// An id missing from RefItemList falls back to the empty slot, which also clears Data.
			SetData(null);
			return;
		}

		imgQuality.enabled = true;
		imgQuality.SetColor(CommonFunction.GetQualityColor(itemData.Quality));
		imgIcon.enabled = true;
		CommonFunction.SetSprite(imgIcon, itemData.IconName);
		btnRemove.SetActive(true);

		goPlus.SetActive(false);
		// Experience grows fourfold per quality level: quality 1 gives 100, and quality 3 gives
		// 100 × 16 = 1600.
		Exp = 100 * (int)Mathf.Pow(4, itemData.Quality - 1);
		txtExp.enabled = true;
		txtExp.SetText($"+{Exp}");
	}

	public void SetMatItem(int id)
	{
		ItemData itemData = RefItemList.Instance.Get(id);
		imgQuality.SetColor(CommonFunction.GetQualityColor(itemData.Quality));
		CommonFunction.SetSprite(imgIcon, itemData.IconName);

		// One is subtracted to match WndEquipDetail, which removes the upgraded item's own uid
		// from this same list. Three entries therefore display as 2/2, the amount the upgrade
		// consumes.
		int count = BasePrefData<PlayerBag>.Instance.GetMaterials(id).Count - 1;
		txtExp.SetText($"{count}/2");
	}
}
