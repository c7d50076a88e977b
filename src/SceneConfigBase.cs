using UnityEngine;

/// <summary>
/// Base of a map's config (Config_Bridge, Config_Cannon, Config_Fan, Config_Guide). It sits on the
/// map scene's GameModeManager object, where the mode finds it as MapConfig, and answers the AI's
/// where-to-go questions; the defaults snap to the path graph or use PlayerManager's physics search.
/// </summary>
public abstract class SceneConfigBase : MonoBehaviour
{
    /// <summary>
    /// GameModeManager.Mode of a normal match.
    /// </summary>
    public static class Mode
    {
        public const GameModeType Normal = GameModeType.Score;
    }

    /// <summary>
    /// GameModeBase.ModeState before the fight has started.
    /// </summary>
    public static class State1
    {
        public const GameModeBase.ModeState Nogame = GameModeBase.ModeState.Wait;
    }

    /// <summary>
    /// Fighter notify keys that map configs send.
    /// </summary>
    public static class watch
    {
        public const ushort UPDATE_FAN_POINT = 500;      // no argument: fan ground points changed
    }

    /// <summary>
    /// Map phase: 0 at start, each map raises it as its floor changes.
    /// </summary>
    protected int GameState;

    protected virtual void Start()
    {
    }

    public virtual Vector3 GetSafePoint(Vector3 pos)
    {
        return GetClosestPoint(pos);
    }

    public virtual Vector3 GetNearestPoint(Vector3 pos, ref bool usePath)
    {
        return GetClosestPoint(pos);
    }

    public virtual Vector3 GetRandomPoint(Vector3 pos, ref bool usePath)
    {
        return GetNearestPoint(pos, ref usePath);
    }

    public virtual Vector3 GetClimbPoints(Vector3 pos, float range, ref bool usePath)
    {
        return PlayerManager.Instance.GetClimbPoints(pos, range);
    }

    public virtual Vector3 GetDropPoint(PlayerCtrl ctrl, float range = 10f)
    {
        return PlayerManager.Instance.GetDropPoint(ctrl.Trans.position, range);
    }

    /// <summary>
    /// The nearest point of the path graph.
    /// </summary>
    protected Vector3 GetClosestPoint(Vector3 pos)
    {
        return AstarPath.active.GetNearest(pos).position;
    }
}
