/*
 * Drives the in-match tutorial overlay. Each Show method sets the tip text from a localized id,
 * moves a pointer from goSteps onto the matching joystick control, shows only that pointer and
 * reveals or hides joystick buttons; several also record a guide step. ShowStep activates only the
 * pointer at the given index, and HideStep passes -1 to hide them all. Skip and player death ask
 * for confirmation, after which OnEnd records the final guide step for the current mode and exits.
 */
using TMPro;
using UnityEngine;

public class Panel_Toutorial : MonoBehaviour
{
    public GameObject btnSkip;
    public TextMeshProUGUI txtSkip;
    public TextMeshProUGUI txtName;

    public TextMeshProUGUI txtStep;
    public GameObject goTip;
    public GameObject[] goSteps;//0是移动指南，1是攻击指南，2是是飞踢指南，3是投掷指南

    public GameObject btnConfirm;
    public TextMeshProUGUI txtConfirm;

    public void Open()
    {
        ShowMoveStep();
        // The speaker name comes from the first role entry.
        txtName.SetText(BaseRefDataSingleton<RefRoleList, RoleData>.Instance.refList[0].Name_Local + ":");
        CommonFunction.SetTxt(txtSkip, 2239);
        btnSkip.SetClickEvent(SkipOnClick);

        gameObject.SetActive(true);

        //----
        JoystickManager.Instance.KickBtn.SetVisible(false);
        // Kick, throw and attack buttons start hidden, so only movement is usable during the first
        // step.
        JoystickManager.Instance.ThrowBtn.SetVisible(false);
        JoystickManager.Instance.FightCommonBtn.SetVisible(false);
    }

    private void SkipOnClick()
    {
        BaseWndSingleton<WndNewConfirmation, WndNewConfirmationMono>.Instance.Show(BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(2296), OnEnd);
    }

    private void OnEnd()
    {
        // The guide mode records step 5 and any other mode records step 11 before leaving.
        if (GameModeManager.Instance.GameMode is GameModeGuide)
            BasePrefData<PlayerData>.Instance.SetGuideStep(5, "操作教学结束");
        else
            BasePrefData<PlayerData>.Instance.SetGuideStep(11, "武器教学结束");
        SingletonManager.Ins.ExitGame();
    }

    /// <summary>
    /// 显示移动
    /// </summary>
    private void ShowMoveStep()
    {
        goTip.SetActive(true);
        CommonFunction.SetTxt(txtStep, 2290);

        // The move pointer sits on the move joystick's foreground image.
        goSteps[0].transform.position = JoystickManager.Instance.MoveJoy.fgImage.transform.position;
        ShowStep(0);

        BasePrefData<PlayerData>.Instance.SetGuideStep(1, "移动教学");
    }

    /// <summary>
    /// 显示攻击
    /// </summary>
    public void ShowAttackStep()
    {
        goTip.SetActive(true);
        CommonFunction.SetTxt(txtStep, 2291);

        goSteps[1].transform.position = JoystickManager.Instance.FightCommonBtn.transform.position;
        JoystickManager.Instance.FightCommonBtn.SetVisible(true);
        ShowStep(1);

        BasePrefData<PlayerData>.Instance.SetGuideStep(2, "攻击教学");
    }

    /// <summary>
    /// 使用过攻击技能后
    /// </summary>
    public void ShowAttackOverStep()
    {
        goTip.SetActive(true);
        CommonFunction.SetTxt(txtStep, 2292);

        HideStep();

        JoystickManager.Instance.MoveJoy.disableTouchEnd = true;
        JoystickManager.Instance.FightCommonBtn.SetVisible(false);
    }

    /// <summary>
    /// 飞踢
    /// </summary>
    public void ShowJumpKickStep()
    {
        goTip.SetActive(true);
        CommonFunction.SetTxt(txtStep, 2293);

        goSteps[2].transform.position = JoystickManager.Instance.KickBtn.transform.position;
        ShowStep(2);

        BasePrefData<PlayerData>.Instance.SetGuideStep(3, "飞踢教学");

        JoystickManager.Instance.KickBtn.SetVisible(true);
    }

    /// <summary>
    /// 吃到武器之后
    /// </summary>
    public void ShowWponStep1()
    {
        // Reuses the attack pointer. The name, skip text and handler setup from Open are repeated
        // and the panel activated here.
        ShowStep(1);

        goTip.SetActive(true);
        CommonFunction.SetTxt(txtStep, 2298);

        txtName.SetText(BaseRefDataSingleton<RefRoleList, RoleData>.Instance.refList[0].Name_Local + ":");
        CommonFunction.SetTxt(txtSkip, 2239);
        btnSkip.SetClickEvent(SkipOnClick);
        gameObject.SetActive(true);

        goSteps[1].transform.position = JoystickManager.Instance.FightCommonBtn.transform.position;
        JoystickManager.Instance.FightCommonBtn.SetVisible(true);
        JoystickManager.Instance.KickBtn.SetVisible(false);
        JoystickManager.Instance.ThrowBtn.SetVisible(false);
    }

    /// <summary>
    /// 教学投掷武器
    /// </summary>
    public void ShowThrowWpon()
    {
        // Repeats that setup with the throw pointer and also hides the move joystick, leaving only
        // the throw button.
        ShowStep(3);
        goTip.SetActive(true);
        CommonFunction.SetTxt(txtStep, 2299);

        txtName.SetText(BaseRefDataSingleton<RefRoleList, RoleData>.Instance.refList[0].Name_Local + ":");
        CommonFunction.SetTxt(txtSkip, 2239);
        btnSkip.SetClickEvent(SkipOnClick);
        gameObject.SetActive(true);

        goSteps[3].transform.position = JoystickManager.Instance.ThrowBtn.transform.position;
        JoystickManager.Instance.MoveJoy.SetVisible(false);
        JoystickManager.Instance.KickBtn.SetVisible(false);
        JoystickManager.Instance.ThrowBtn.SetVisible(true);
    }

    /// <summary>
    /// 成功教你投掷之后的提示
    /// </summary>
    public void ShowCatchStep()
    {
        goTip.SetActive(true);
        CommonFunction.SetTxt(txtStep, 2294);

        HideStep();

        JoystickManager.Instance.KickBtn.SetVisible(false);
    }

    /// <summary>
    /// 显示投掷
    /// </summary>
    public void ShowThrowStep()
    {
        goTip.SetActive(true);
        CommonFunction.SetTxt(txtStep, 2295);

        // The tip's parent is made visible here and hidden again by HideThrowStep.
        txtStep.transform.parent.SetVisible(true);

        goSteps[3].transform.position = JoystickManager.Instance.ThrowBtn.transform.position;
        ShowStep(3);

        BasePrefData<PlayerData>.Instance.SetGuideStep(4, "投掷教学");

        JoystickManager.Instance.ThrowBtn.SetVisible(true);
    }

    /// <summary>
    /// 点击投掷
    /// </summary>
    public void HideThrowStep()
    {
        goTip.SetActive(false);
        txtStep.transform.parent.SetVisible(false);
    }

    public void PlayerOnDeath()
    {
        // Same confirmation as skipping but with text 2297, and an extra true argument is passed
        // to Show.
        BaseWndSingleton<WndNewConfirmation, WndNewConfirmationMono>.Instance.Show(BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(2297), OnEnd, true);
    }

    public void ShowStep(int index)
    {
        // Only the pointer whose position equals index is active; -1 matches none.
        for (int i = 0; i < goSteps.Length; i++)
        {
            goSteps[i].SetActive(index == i);
        }
    }

    public void HideStep()
    {
        ShowStep(-1);
    }
}
