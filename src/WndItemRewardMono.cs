/*
 * Fills one reward slot from a RewardData entry and can add a glow effect behind it. SetData
 * chooses the name, count, frame colour and icon by reward type and stores a quality level.
 * AttachFx reads that level to pick which glow prefab to load, so SetData has to run first.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using TableToData;
using System;

public class WndItemRewardMono : MonoBehaviour
{
	public int Num { get; private set; }
	public Image imgQuality;
	public Image imgIcon;
	public TextMeshProUGUI txtName;
	public TextMeshProUGUI txtNum;
	public GameObject goRecved;

	/// <summary>
	/// Destroyed when SetData runs again or when a newly loaded glow replaces it.
	/// </summary>
	GameObject m_goFx;
	/// <summary>
	/// -1 until SetData runs, 0 for currencies and experience, and the table quality for items and
	/// chests; 0 or less selects the currency glow.
	/// </summary>
	int m_quality = -1;

	/// <summary>
	/// 初始化数据
	/// </summary>
	public void SetData(RewardData data)
	{
		if (m_goFx)
		{
			Destroy(m_goFx);
		}

		//获得的道具
		switch (data.RewardType)
		{
			//货币
			case RewardType.Gold:
				txtName.SetTxt(1051.GetTxt());
				txtName.SetColor(Color.white);
				// With no count label, the count text replaces the name just set; counts of 1 or
				// less show nothing, so 1 gold shows no count.
				if (txtNum == null)
				{
					txtName.SetTxt(data.Num > 1 ? "x" + data.Num.ToKMG() : string.Empty);
				}
				else
				{
					txtNum.SetTxt(data.Num > 1 ? "x" + data.Num.ToKMG() : string.Empty);
				}
				imgQuality.SetColor(CommonFunction.GetQualityColor(1));
				imgIcon.SetSprite("Icon_Gold");
				m_quality = 0;
				break;
			case RewardType.Diamond:
				txtName.SetTxt(1054.GetTxt());
				txtName.SetColor(Color.white);
				if (txtNum == null)
				{
					txtName.SetTxt(data.Num > 1 ? "x" + data.Num.ToString() : string.Empty);
				}
				else
				{
					txtNum.SetTxt(data.Num > 1 ? "x" + data.Num.ToString() : string.Empty);
				}
				imgQuality.SetColor(CommonFunction.GetQualityColor(1));
				imgIcon.SetSprite("Icon_Diamond");
				m_quality = 0;
				break;
			case RewardType.Energy:
				txtName.SetTxt(1052.GetTxt());
				txtName.SetColor(Color.white);
				if (txtNum == null)
				{
					txtName.SetTxt(data.Num > 1 ? "x" + data.Num.ToString() : string.Empty);
				}
				else
				{
					txtNum.SetTxt(data.Num > 1 ? "x" + data.Num.ToString() : string.Empty);
				}
				imgQuality.SetColor(CommonFunction.GetQualityColor(1));
				imgIcon.SetSprite("Icon_Energy");
				m_quality = 0;
				break;
			case RewardType.SkinCoin:
				txtName.SetTxt(1055.GetTxt());
				txtName.SetColor(Color.white);
				if (txtNum == null)
				{
					// Skin coins show the count even when it is 1.
					txtName.SetTxt("x" + data.Num.ToString());
				}
				else
				{
					txtNum.SetTxt("x" + data.Num.ToString());
				}
				imgQuality.SetColor(CommonFunction.GetQualityColor(1));
				imgIcon.SetSprite("Icon_SkinCoin");
				m_quality = 0;
				break;

			//物品
			case RewardType.Item:
			case RewardType.Chest:
				var itemRef = BaseRefDataSingleton<RefItemList, ItemData>.Instance.Get(data.Id);
				if (itemRef == null)
				{
					Debug.LogError("Can't found item " + data.Id);
					// An unknown id leaves the labels, icon and stored quality unchanged, with the
					// old glow already removed.
					return;
				}
				txtName.SetTxt(itemRef.Name_Local);
				if (txtNum == null)
				{
					txtName.SetTxt(itemRef.Name_Local + (data.Num > 1 ? "x" + data.Num.ToString() : string.Empty));
				}
				else
				{
					txtNum.SetTxt(data.Num > 1 ? "x" + data.Num.ToString() : string.Empty);
				}
				imgQuality.SetColor(CommonFunction.GetQualityColor(itemRef.Quality));
				imgIcon.SetSprite(itemRef.IconName);
				m_quality = itemRef.Quality;
				break;
			//经验
			case RewardType.Exp:
				txtName.SetTxt(1053.GetTxt());
				txtName.SetColor(Color.white);
				if (txtNum == null)
				{
					txtName.SetTxt(data.Num >= 1 ? "x" + data.Num.ToKMG() : string.Empty);
				}
				else
				{
					txtNum.SetTxt(data.Num >= 1 ? "x" + data.Num.ToKMG() : string.Empty);
				}
				imgQuality.SetColor(CommonFunction.GetQualityColor(1));
				imgIcon.SetSprite("Icon_Exp");
				m_quality = 0;
				break;
			default:
				break;
		}
	}

	public void AttachFx(float scale=0)
	{
		string fxName;
		if (m_quality <= 0)
		{
			fxName = "Quality_glow_Currency";
		}
		else
		{
			// Quality_suffix becomes Quality_glow_suffix.
			fxName = CommonFunction.GetQualityImgName(m_quality).Replace("Quality_", "Quality_glow_");
		}

		AddressableLoader.Load<GameObject>(fxName, fx =>
		{
			if (fx == null)
			{
				return;
			}

			// Checked again inside the callback because another glow may have been attached while
			// this one loaded.
			if (m_goFx)
			{
				Destroy(m_goFx);
			}

			m_goFx = Instantiate(fx);
			// The default 0 keeps particle sizes; 0.5 halves each system's start size.
			if (scale > 0)
			{
				foreach (var p in m_goFx.GetComponentsInChildren<ParticleSystem>())
				{
					var main = p.main;
					main.startSizeMultiplier *= scale;
				}
			}

			m_goFx.transform.SetParent(transform);
			// First sibling draws the glow behind the slot's other children.
			m_goFx.transform.SetAsFirstSibling();
			m_goFx.transform.position = this.transform.position;
			m_goFx.transform.localScale = new Vector3(1, 1, 1);
		});
	}
}
