/*
 * Clips child particle systems to a rectangle by writing its world-space corners into each
 * particle material's _ClipRect and turning on _UseClipRect. Start collects the materials of
 * active child ParticleSystemRenderers and applies the clip once. When a ScrollRect is set, the
 * clip is applied again on every scroll so it follows the moving mask.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///   粒子蒙版控制器，按蒙版区域设置粒子材质的 _ClipRect。
/// </summary>
public class ParticleMask : MonoBehaviour {

    public RectTransform maskRect;  //蒙版区域
    public ScrollRect scrollRect;   //滚动区域

    void Start () {

        if(scrollRect)
            scrollRect.onValueChanged.AddListener(e => {
                setClip();
            });

        List<ParticleSystemRenderer> meshList = new List<ParticleSystemRenderer>();
        var target = gameObject;
        // false leaves out inactive children, so renderers activated later are not clipped.
        meshList.AddRange(target.GetComponentsInChildren<ParticleSystemRenderer>(false));
        for (int i = 0; i < meshList.Count; i++)
        {
            var m = meshList[i];
            // Renderer.material returns a per-renderer instance, so the clip settings do not touch
            // the shared material asset.
            if (m != null && m.material != null)
            {
                materials.Add(m.material);
            }
        }
        setClip();
    }

    private List<Material> materials = new List<Material>();


    //设置剪切区域
    private void setClip()
    {
        if(!maskRect)
        {
            return;
        }
        //获取剪切区域矩形，即蒙版区域
        Vector3[] corners = new Vector3[4];
        maskRect.GetWorldCorners(corners);
        //计算左下角和右上角
        Vector4 clipRect = new Vector4(corners[0].x, corners[0].y, corners[2].x, corners[2].y);

        //遍历材质
        for (int i = 0; i < materials.Count; i++) 
        {
            materials[i].SetVector("_ClipRect", clipRect);
            materials[i].SetFloat("_UseClipRect", 1);
        }     
    }

}
