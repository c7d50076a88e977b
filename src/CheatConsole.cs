/*
 * Holds inspector references for a debug panel: a main page with energy, experience, gold, diamond
 * and rank buttons, a score-mode toggle, an enemy-count slider and map and weapon dropdowns, and
 * an in-fight page with time-scale and damage sliders and behaviour toggles. Awake destroys the
 * GameObject as soon as it loads, so the panel does not stay in the scene.
 */
using Coffee.UIEffects;
using UnityEngine;
using UnityEngine.UI;
using Dropdown = UnityEngine.UI.Dropdown;

public class CheatConsole : MonoBehaviour
{
    public static CheatConsole Instance;
    public GameObject goBtn;
    public GameObject goPanel;

    [Header("主界面")]
    public GameObject goPanelMain;
    [Space]
    public GameObject goBtnEnergy;
    public GameObject goBtnExp;
    public GameObject goBtnGold;
    public GameObject goBtnDiamond;
    public GameObject goBtnRank;
    [Space]
    public Toggle toggleScoreMode;
    public Slider sliderEnemiesCount;
    public Text txtEnemiesCount;
    [Space]
    public Dropdown dropMaps;
    public Dropdown dropWeapons;
    public GameObject goEnterGame;

    [Header("战斗内")]
    public GameObject goPanelFight;
    [Space]
    public Slider sliderTimeScale;
    public Text txtTimeScale;
    public Slider sliderDamagePer;
    public Text txtDamagePer;
    [Space]
    public Toggle toggleHpBar;
    public Toggle toggleIgnoreDamage;
    public Toggle toggleTaunt;
    public Toggle toggleCombatButton;
    public Toggle toggleStupidEnemy;
    public Toggle toggleIgnoreTarget;
    public Toggle toggleHideUI;

    void Awake()
    {
        // Unity defers Destroy to the end of the current frame, so the object still exists for the
        // rest of that frame.
        Destroy(gameObject);
    }
}
