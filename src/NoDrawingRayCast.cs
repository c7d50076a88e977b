/*
 * A UI Graphic that emits no vertices and ignores dirty marking, so it takes raycasts invisibly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NoDrawingRayCast : Graphic {
    public override void SetMaterialDirty() { }
    public override void SetVerticesDirty() { }

    protected override void OnFillVBO(List<UIVertex> vbo) {
        vbo.Clear();
    }
}
