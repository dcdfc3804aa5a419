// Stand-in for the NGUI UI plug-in: widgets that keep their colour, pivot, text, sprite and texture.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public Color color = Color.white;
    public Pivot pivot = Pivot.Center;
    public int depth;

    public float alpha { get { return color.a; } set { color.a = value; } }

    // Size of the widget's box in its own scaled space (the transform's scale gives the pixels).
    public virtual Vector2 relativeSize { get { return Vector2.one; } }

    // Where the box starts: x from -offset.x, y from offset.y - 1 (in relativeSize units).
    public Vector2 pivotOffset { get { int p = (int)pivot; return new Vector2((p % 3) * 0.5f, (p / 3) * 0.5f); } }

    public virtual void MakePixelPerfect() { }
    public virtual void MarkAsChanged() { }
}

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName;
}

public class UISlicedSprite : UISprite { }

public class UIFilledSprite : UISprite
{
    [SerializeField] float mFillAmount = 1f;
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UILabel : UIWidget
{
    public string text = "";
    public UIFont font;
    public int lineWidth;
    public float pointSize;

    public override Vector2 relativeSize
    {
        get
        {
            if (string.IsNullOrEmpty(text)) return Vector2.zero;
            string[] lines = text.Split('\n');
            int longest = 0;
            foreach (string l in lines) if (l.Length > longest) longest = l.Length;
            return new Vector2(longest * 0.5f, lines.Length);
        }
    }
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
    public Material material;
}

public class UIFont : MonoBehaviour { }

public class UIAtlas : MonoBehaviour { }
