using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Touchable : Graphic
{
    public int inputPriority = 0;

    protected override void OnEnable()
    {
        base.OnEnable();
        // Registration lasts only while enabled so disabled touchables are never considered.
        TouchableRegistry.Instance.Register(this);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        TouchableRegistry.Instance.Deregister(this);
    }

    public override bool Raycast(Vector2 sp, Camera eventCamera)
    {
        // Hit area is the whole rect while active; nothing is drawn.
        return gameObject.activeInHierarchy && isActiveAndEnabled;
    }

    [Obsolete]
    protected override void OnFillVBO(List<UIVertex> vbo)
    {
    }

    [Obsolete]
    protected override void OnPopulateMesh(Mesh m)
    {
        // Need to clear this out as we don't actually want to raycast the mesh.
        m.Clear();
    }

    protected override void OnPopulateMesh(VertexHelper toFill)
    {
        // Need to clear this out as we don't actually want to raycast the mesh.
        toFill.Clear();
    }
}
