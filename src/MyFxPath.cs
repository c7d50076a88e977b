/*
 * ScriptableObject that groups a name with lists of effect, sound and model path strings, each
 * starting empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyFxPath : ScriptableObject
{
    public string Name;
    [SerializeField]
    public List<string> FxPaths = new List<string>();
    [SerializeField]
    public List<string> SoundPaths = new List<string>();
    [SerializeField]
    public List<string> ModelPaths = new List<string>();
}
