// Stand-in for the NGUI UI plug-in: input controls, button helpers and the UI camera's shared state.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static bool inputHasFocus;
}

public class UISlider : MonoBehaviour
{
    public Transform foreground;
    [SerializeField] float rawValue = 1f;
    public float sliderValue { get { return rawValue; } set { rawValue = Mathf.Clamp01(value); } }
}

public class UIInput : MonoBehaviour
{
    public string text = "";

    // Typed characters; a backspace removes the last one.
    void OnInput(string input) { foreach (char c in input) text = c == '\b' ? text.Substring(0, Mathf.Max(0, text.Length - 1)) : text + c; }
}

// Setting the selection sends functionName(selection) to eventReceiver.
public class UIPopupList : MonoBehaviour
{
    public List<string> items = new List<string>();
    public GameObject eventReceiver;
    public string functionName = "OnSelectionChange";
    [SerializeField] string mSelectedItem;

    // A tap on an item of the opened list.
    void OnItemClick(string item) { selection = item; }

    public string selection
    {
        get { return mSelectedItem; }
        set
        {
            if (mSelectedItem == value) return;
            mSelectedItem = value;
            if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
                eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
        }
    }
}

// Swaps the target sprite on hover and press.
public class UIImageButton : MonoBehaviour
{
    public UISprite target;
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;

    void Awake() { if (target == null) target = GetComponentInChildren<UISprite>(); }
    void OnHover(bool isOver) { if (target != null) target.spriteName = isOver ? hoverSprite : normalSprite; }
    void OnPress(bool pressed) { if (target != null) target.spriteName = pressed ? pressedSprite : normalSprite; }
}

// Tints tweenTarget's widget on hover and press, back to its starting colour afterwards.
public class UIButtonColor : MonoBehaviour
{
    public GameObject tweenTarget;
    public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
    public Color pressed = Color.grey;
    public float duration = 0.2f;
    protected Color mColor = Color.white;
    protected bool mStarted;

    public Color defaultColor
    {
        get { if (!mStarted) { mStarted = true; Init(); } return mColor; }
        set { mColor = value; }
    }

    protected void Init()
    {
        if (tweenTarget == null) tweenTarget = gameObject;
        UIWidget w = tweenTarget.GetComponent<UIWidget>();
        if (w != null) mColor = w.color;
    }

    protected virtual void Start() { if (!mStarted) { mStarted = true; Init(); } }

    protected virtual void OnEnable() { if (mStarted && tweenTarget != null) TweenColor.Begin(tweenTarget, duration, mColor); }

    public virtual void OnHover(bool isOver) { Tint(isOver ? hover : defaultColor); }

    public virtual void OnPress(bool isPressed) { Tint(isPressed ? pressed : defaultColor); }

    void Tint(Color c) { if (enabled && tweenTarget != null) TweenColor.Begin(tweenTarget, duration, c); }
}

// Sends functionName to target (or to its own object) with its own object as the argument.
public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger { OnClick, OnPress, OnRelease }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;

    protected virtual void OnClick() { if (trigger == Trigger.OnClick) Send(); }

    protected virtual void OnPress(bool isPressed)
    {
        if (isPressed ? trigger == Trigger.OnPress : trigger == Trigger.OnRelease) Send();
    }

    protected void Send()
    {
        if (!enabled || string.IsNullOrEmpty(functionName)) return;
        GameObject go = target != null ? target : gameObject;
        go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
