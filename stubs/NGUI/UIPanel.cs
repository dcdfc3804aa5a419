// Stand-in for the NGUI UI plug-in: panels, scrolling, layout and anchoring components.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    // Clip window in the panel's space: centre x, y and size z, w (zero size: no clipping).
    public Vector4 clipRange;
    public Vector2 clipSoftness = new Vector2(40f, 40f);
    public float alpha = 1f;
}

[RequireComponent(typeof(UIPanel))]
public class UIDraggablePanel : MonoBehaviour
{
    public Vector3 scale = Vector3.one;
    UIPanel mPanel;

    public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

    // Brings the content's top-left corner to the clip window's, on the axes it can be dragged.
    public virtual void ResetPosition() { MoveRelative(ConstrainOffset(true)); }

    // Moves the content back inside the clip window (or the window inside larger content).
    public virtual bool RestrictWithinBounds(bool instant)
    {
        Vector3 d = ConstrainOffset(false);
        if (d.x == 0f && d.y == 0f) return false;
        if (instant) MoveRelative(d);
        else SpringPanel.Begin(gameObject, transform.localPosition + d, 13f);
        return true;
    }

    public void MoveRelative(Vector3 d)
    {
        transform.localPosition = transform.localPosition + d;
        Vector4 c = panel.clipRange;
        c.x -= d.x;
        c.y -= d.y;
        panel.clipRange = c;
    }

    Vector3 ConstrainOffset(bool toStart)
    {
        Vector3 d = Vector3.zero;
        if (panel == null) return d;
        Vector4 c = panel.clipRange;
        if (c.z <= 0f || c.w <= 0f) return d;
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform);
        if (scale.x != 0f) d.x = Offset(c.x - c.z * 0.5f, c.x + c.z * 0.5f, b.min.x, b.max.x, toStart ? -1 : 0);
        if (scale.y != 0f) d.y = Offset(c.y - c.w * 0.5f, c.y + c.w * 0.5f, b.min.y, b.max.y, toStart ? 1 : 0);
        return d;
    }

    static float Offset(float cMin, float cMax, float bMin, float bMax, int align)
    {
        if (bMax - bMin > cMax - cMin)
        {
            if (align < 0 || (align == 0 && bMin > cMin)) return cMin - bMin;
            if (align > 0 || bMax < cMax) return cMax - bMax;
        }
        else
        {
            if (bMin < cMin) return cMin - bMin;
            if (bMax > cMax) return cMax - bMax;
        }
        return 0f;
    }
}

// Eases a panel to a position over frames, keeping its clip window in place, then calls onFinished.
[RequireComponent(typeof(UIPanel))]
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target;
    public float strength = 10f;
    public OnFinished onFinished;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        Vector3 before = transform.localPosition;
        Vector3 after = Vector3.Lerp(before, target, 1f - (float)System.Math.Exp(-strength * Time.deltaTime));
        bool done = (after - target).magnitude < 0.01f;
        if (done) after = target;
        transform.localPosition = after;
        UIPanel p = GetComponent<UIPanel>();
        if (p != null)
        {
            Vector4 c = p.clipRange;
            c.x -= after.x - before.x;
            c.y -= after.y - before.y;
            p.clipRange = c;
        }
        if (done)
        {
            enabled = false;
            if (onFinished != null) onFinished();
        }
    }
}

public class UIScrollBar : MonoBehaviour
{
    /// <summary>
    /// ForceUpdate does nothing in this stub, while NGUI's scroll bar redraws itself from its
    /// current value here.
    /// </summary>
    public void ForceUpdate() { }
}

public class UIDraggableCamera : MonoBehaviour
{
    public Vector2 currentMomentum;
}

public class UIDragCamera : MonoBehaviour
{
    public UIDraggableCamera draggableCamera;
}

public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
}

/// <summary>
/// UIRoot here is empty and never rescales anything, unlike NGUI's, which scales its hierarchy to
/// suit the screen.
/// </summary>
public class UIRoot : MonoBehaviour { }

/// <summary>
/// UIAnchor only holds its settings and never moves the object, while NGUI's repositions it against
/// the camera or panel as it updates.
/// </summary>
public class UIAnchor : MonoBehaviour
{
    public Camera uiCamera;
    public UIPanel panelContainer;
    public Vector2 relativeOffset;
    public Vector2 pixelOffset;
}

/// <summary>
/// UIStretch likewise never resizes anything, while NGUI's scales the object to the given fraction
/// of the screen.
/// </summary>
public class UIStretch : MonoBehaviour
{
    public Camera uiCamera;
    public Vector2 relativeSize = Vector2.one;
}

// Lays out the children in cells, row by row (Horizontal) or column by column (Vertical).
public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool sorted;
    public bool hideInactive = true;

    public void Reposition()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        }
        if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        int x = 0, y = 0;
        foreach (Transform t in list)
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
    }
}
