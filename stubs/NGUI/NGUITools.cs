// Stand-in for the NGUI UI plug-in: helper functions for objects, children and widget bounds.
using UnityEngine;

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }

    public static void SetActiveSelf(GameObject go, bool state) { go.SetActive(state); }

    public static void SetActiveChildren(GameObject go, bool state)
    {
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; ++i) t.GetChild(i).gameObject.SetActive(state);
    }

    // Inclusive at both ends.
    public static int RandomRange(int min, int max) { return min == max ? min : Random.Range(min, max + 1); }

    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject("GameObject");
        Attach(go, parent);
        return go;
    }

    // Clones the prefab under parent at zero position, no rotation and unit scale.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        Attach(go, parent);
        return go;
    }

    /// <summary>
    /// Unlike NGUI, whose AddChild also moves the child onto the parent's layer, this stub leaves
    /// the layer unchanged.
    /// </summary>
    static void Attach(GameObject go, GameObject parent)
    {
        if (go == null || parent == null) return;
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
    }

    public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
    {
        GameObject child = AddChild(go);
        child.name = "Sprite";
        UISprite sprite = child.AddComponent<UISprite>();
        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
        return sprite;
    }

    // Sizes a box collider to the widgets under go.
    public static BoxCollider AddWidgetCollider(GameObject go)
    {
        BoxCollider box = go.GetComponent<BoxCollider>();
        if (box == null) box = go.AddComponent<BoxCollider>();
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform);
        box.center = b.center;
        box.size = new Vector3(b.size.x, b.size.y, 0f);
        return box;
    }

    // Taken out of its parent at once, destroyed at the end of the frame.
    public static void Destroy(Object obj)
    {
        // This stub always calls Object.Destroy; NGUI calls DestroyImmediate when the application
        // is not playing.
        if (obj == null) return;
        GameObject go = obj as GameObject;
        if (go != null) go.transform.parent = null;
        Object.Destroy(obj);
    }

    public static void DestroyImmediate(Object obj) { if (obj != null) Object.DestroyImmediate(obj); }

    public static void Broadcast(string funcName)
    {
        foreach (GameObject go in Object.FindObjectsOfType(typeof(GameObject)))
            go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T c = t.GetComponent<T>();
            if (c != null) return c;
        }
        return null;
    }
}

public static class NGUIMath
{
    // Box around every widget under root, in root's space (widget box: relativeSize at its pivot).
    public static Bounds CalculateRelativeWidgetBounds(Transform root)
    {
        UIWidget[] widgets = root.GetComponentsInChildren<UIWidget>();
        if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
        Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        foreach (UIWidget w in widgets)
        {
            Vector2 o = w.pivotOffset, s = w.relativeSize;
            for (int i = 0; i < 4; ++i)
            {
                Vector3 p = new Vector3(((i & 1) - o.x) * s.x, ((i >> 1) - 1 + o.y) * s.y, 0f);
                for (Transform t = w.transform; t != root && t != null; t = t.parent)
                {
                    Vector3 k = t.localScale;
                    p = t.localRotation * new Vector3(p.x * k.x, p.y * k.y, p.z * k.z) + t.localPosition;
                }
                min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
            }
        }
        return new Bounds((min + max) * 0.5f, max - min);
    }
}
