/*
 * Hands the scene camera to the idle window when this singleton initialises.
 */
using UnityEngine;
using ELRANEX;

public class IdleManager : MonoSingleton<IdleManager> {
    public Camera SceneCamera;

    protected override void Init() {
        base.Init();
        WndSimpleIdle.Instance.BindSceneCamera(SceneCamera);
    }
}
