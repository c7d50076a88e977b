/*
 * Holds two world-space TextMeshPro labels for a name and level.
 */
using TMPro;
using UnityEngine;

public class WhiteCircleMono : MonoBehaviour
{
    public TextMeshPro TextMesh_Name;
    public TextMeshPro TextMesh_Level;
}
