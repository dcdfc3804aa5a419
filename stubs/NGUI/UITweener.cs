// Stand-in for the NGUI UI plug-in: tweens that run over frames in Update, then call their finish callbacks.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }
    public delegate void OnFinished(UITweener tween);

    public Style style = Style.Once;
    public float duration = 1f;
    public int tweenGroup;
    public GameObject eventReceiver;
    public string callWhenFinished;
    public OnFinished onFinished;
    float mFactor;
    int mDirection = 1;

    public float tweenFactor { get { return mFactor; } }

    protected abstract void Sample(float factor);

    public void Play(bool forward)
    {
        mDirection = forward ? 1 : -1;
        enabled = true;
    }

    public void Reset() { mFactor = mDirection > 0 ? 0f : 1f; }

    protected virtual void Update()
    {
        mFactor += (duration > 0f ? Time.deltaTime / duration : 1f) * mDirection;
        bool finished = false;
        if (style == Style.Loop) { if (mFactor > 1f || mFactor < 0f) mFactor -= Mathf.Floor(mFactor); }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 2f - mFactor; mDirection = -1; }
            else if (mFactor < 0f) { mFactor = -mFactor; mDirection = 1; }
        }
        else if (mDirection > 0 ? mFactor >= 1f : mFactor <= 0f)
        {
            mFactor = Mathf.Clamp01(mFactor);
            finished = true;
        }
        // The factor reaches Sample unchanged, so every tween here runs at a linear rate, while
        // NGUI's UITweener first shapes it with its easing method and animation curve.
        Sample(mFactor);
        if (!finished) return;
        enabled = false;
        if (onFinished != null) onFinished(this);
        if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    public Color color
    {
        get { UIWidget w = GetComponentInChildren<UIWidget>(); return w != null ? w.color : Color.white; }
        set { UIWidget w = GetComponentInChildren<UIWidget>(); if (w != null) w.color = value; }
    }

    protected override void Sample(float factor) { color = Color.Lerp(from, to, factor); }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor tc = go.GetComponent<TweenColor>();
        if (tc == null) tc = go.AddComponent<TweenColor>();
        tc.from = tc.color;
        tc.to = color;
        tc.duration = duration;
        tc.Play(true);
        tc.Reset();
        if (duration <= 0f) { tc.Sample(1f); tc.enabled = false; }
        return tc;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void Sample(float factor)
    {
        float a = Mathf.Lerp(from, to, factor);
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.alpha = a;
        else { UIPanel p = GetComponent<UIPanel>(); if (p != null) p.alpha = a; }
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void Sample(float factor) { transform.localScale = Vector3.Lerp(from, to, factor); }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float factor)
    {
        Vector3 e = Vector3.Lerp(from, to, factor);
        transform.localRotation = Quaternion.Euler(e.x, e.y, e.z);
    }
}
