/*
 * Places the listed transforms evenly on a circle of Radius around this object at height 0,
 * starting from its facing and stepping 360/count degrees, when run from the editor's context
 * menu.
 */
using UnityEngine;

public class TestAroundSite : MonoBehaviour
{
    public Transform[] Trans;
    public float Radius = 5;
    [ContextMenu("设置角色位置")]
    public void SetSite()
    {
        var cnt = Trans.Length;
        var angle = 360 / cnt;
        for (int i = 0; i < cnt; i++)
        {
            var dir = this.transform.position + Quaternion.Euler(0, this.transform.eulerAngles.y + angle* i, 0) * Vector3.forward * Radius;
            dir.y = 0;
            Trans[i].position = dir;
        }
    }
}
