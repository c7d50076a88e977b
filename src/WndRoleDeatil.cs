/*
 * Shows the player's attributes with descriptions as text. WndRole passes its attribute list to
 * Open, which writes a block of lines for each of 23 attribute types in a fixed order into one
 * label, then rebuilds its layout.
 */
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;

public class WndRoleDeatil : BaseWndSingleton<WndRoleDeatil, WndRoleDeatilMono>
{
    /// <summary>
    /// Reused for every Open and cleared first.
    /// </summary>
    private StringBuilder sb = new StringBuilder();
    public override void OnInit(WndRoleDeatilMono _T2)
    {
        base.OnInit(_T2);
        mono.btnClose.SetClickEvent(OnClose);
    }

    public override void OnOpen()
    {
        base.OnOpen();
        mono.txtTitle.SetTxt(2230.GetTxt());
        mono.txtClose.SetTxt(1107.GetTxt());
    }

    public void Open(List<PlayerBag.Attr> attrs)
    {
        // Runs OnOpen itself so the title and close texts are set before the list is filled.
        OnOpen();

        sb.Clear();
        sb.AppendLine(FormatAttr(AttrType.Health, attrs));
        sb.AppendLine(FormatAttr(AttrType.HealthPer, attrs));
        sb.AppendLine(FormatAttr(AttrType.Attack, attrs));
        sb.AppendLine(FormatAttr(AttrType.AttackPer, attrs));
        sb.AppendLine(FormatAttr(AttrType.Vitality, attrs));
        sb.AppendLine(FormatAttr(AttrType.VitalityPer, attrs));
        sb.AppendLine(FormatAttr(AttrType.Critical, attrs));
        sb.AppendLine(FormatAttr(AttrType.CritDamage, attrs));
        sb.AppendLine(FormatAttr(AttrType.JumpKick, attrs));
        sb.AppendLine(FormatAttr(AttrType.JumpKickPer, attrs));
        sb.AppendLine(FormatAttr(AttrType.Headbutt, attrs));
        sb.AppendLine(FormatAttr(AttrType.HeadbuttPer, attrs));
        sb.AppendLine(FormatAttr(AttrType.Technic, attrs));
        sb.AppendLine(FormatAttr(AttrType.GoldPer, attrs));
        sb.AppendLine(FormatAttr(AttrType.Throw, attrs));
        sb.AppendLine(FormatAttr(AttrType.ThrowPer, attrs));
        sb.AppendLine(FormatAttr(AttrType.Weight, attrs));
        sb.AppendLine(FormatAttr(AttrType.Move, attrs));
        sb.AppendLine(FormatAttr(AttrType.MovePer, attrs));
        sb.AppendLine(FormatAttr(AttrType.Resist, attrs));
        sb.AppendLine(FormatAttr(AttrType.ResistPer, attrs));
        sb.AppendLine(FormatAttr(AttrType.Swim, attrs));
        sb.AppendLine(FormatAttr(AttrType.SwimPer, attrs));
        mono.txtAttr.SetText(sb.ToString());
        mono.txtAttr.ForceRebuildLayout(false);
    }

    /// <summary>
    /// Two lines per attribute: language id 1300 + type filled with a plus-prefixed value, such as
    /// +50 for an Attack of 50 or +0 when the list lacks the type, then description id 1350 + type.
    /// </summary>
    private string FormatAttr(AttrType attrType, List<PlayerBag.Attr> attrs)
    {
        var attr = attrs.Find(i => i.Id == (int)attrType);
        return BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(1300 + (int)attrType, "+" + (attr == null ? 0 : attr.Val)) + System.Environment.NewLine + BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(1350 + (int)attrType);
    }
}
