using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Runs the fight. It sits on the map scene's root object beside the map's SceneConfigBase (the
/// modes take MapConfig from this object), and ModeStart is called once the map has been added to
/// the Fight scene.
/// </summary>
public class GameModeManager : MonoBehaviour
{
    public static GameModeManager Instance;
    public static JointConfig JointCfg;

    /// <summary>
    /// The controls tutorial is running.
    /// </summary>
    public static bool IsGuide
    {
        get { return Instance != null && Instance.Mode == GameModeType.Guide; }
    }

    [Header("命中时相机震动幅度")]
    public float HitShakeStrength = 0.3f;

    public GameModeBase GameMode { get; private set; }
    public GameModeType Mode { get; private set; }
    /// <summary>
    /// Extra gold of this match in percent (the player's GoldPer attribute).
    /// </summary>
    public int GoldMultiple { get; set; }

    /// <summary>
    /// Height of the water plane.
    /// </summary>
    public float SurfaceY
    {
        get { return JointCfg.WaterFaceY; }
    }

    public static int GetDecreaseHp(PlayerCtrl ctrl)
    {
        // Damage of one water tick, so that a full bar drains in DecreaseHpTotalSecs.
        return Mathf.CeilToInt(ctrl.TotalHP * JointCfg.DecreaseHpInterval / JointCfg.DecreaseHpTotalSecs);
    }

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The tutorial maps run their tutorial unless SingletonManager forces a score match; every
    /// other map runs a score match.
    /// </summary>
    public void ModeStart()
    {
        string scene = SingletonManager.Ins.NextScene;
        if (!SingletonManager.Ins.ForceScoreMode && scene == "Guide")
        {
            Mode = GameModeType.Guide;
            GameMode = new GameModeGuide();
        }
        else if (!SingletonManager.Ins.ForceScoreMode && scene == "WponGuide")
        {
            Mode = GameModeType.GuideWpon;
            GameMode = new GameModeGuideWpon();
        }
        else
        {
            Mode = GameModeType.Score;
            GameMode = new GameModeScore();
        }
        GameMode.Init();
    }

    private void Update()
    {
        if (GameMode != null)
        {
            GameMode.OnUpdate();
        }
    }

    /// <summary>
    /// Shakes the camera for time seconds when a hit lands.
    /// </summary>
    public void PlayHitFeedBack(float time)
    {
        if (GameCamera.instance != null && GameCamera.instance.shake_T != null)
        {
            // A running shake is finished first, so shakes never drift the camera.
            GameCamera.instance.shake_T.DOKill(true);
            GameCamera.instance.shake_T.DOShakePosition(time, HitShakeStrength);
        }
    }

    /// <summary>
    /// Sends the match state: 3 won (top three), 4 lost, 5 revived.
    /// </summary>
    public void ReportGameState(int state)
    {
        EventReportManager.Ins.ReportMelravan("melravan_game_state",
            new KeyValuePair<string, object>("state", state),
            new KeyValuePair<string, object>("map", SingletonManager.Ins.NextScene));
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
        if (GameMode != null)
        {
            GameMode.Clear();
            GameMode.ExitGame();
        }
    }
}
