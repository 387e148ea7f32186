/*
 * A UI Graphic whose material and vertex dirtying are no-ops, so it never triggers a redraw.
 */
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class NonDrawingGraphic : Graphic {
    public override void SetMaterialDirty() { }
    public override void SetVerticesDirty() { }
}
