using UnityEngine;

/// <summary>
/// Config of the tutorial maps; tarArea marks where the jump-kick step wants the player to go.
/// </summary>
public class Config_Guide : SceneConfigBase
{
    public GameObject tarArea;
}
