/*
 * Keeps a button's label text and background sprite size reachable through two properties, and
 * mirrors both into serialized fields so the values persist. FindComponents runs from Awake, which
 * also runs in the editor, and finds the collider, the background sprite and the label. Until
 * those are found, Text and Size reads return defaults and writes do nothing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ButtonWrapper : MonoBehaviour, IResizable {
    private BoxCollider widgetCollider = null;
    private UISprite background = null;
    private Transform backgroundTransform = null;
    private UILabel label = null;

    [SerializeField]
    private string text = string.Empty;

    [SerializeField]
    private Vector2 size = Vector3.zero;

    public string Text {
        get {
            return (this.label) ? this.label.text : string.Empty;
        }

        set {
            if (this.label) {
                this.label.text = value;
                this.label.MarkAsChanged();
                // Reads back from the label rather than storing value, so the field holds whatever
                // the label actually kept.
                this.text = this.label.text;
            }
        }
    }

    public Vector2 Size {
        get {
            // The Vector3 local scale is narrowed to Vector2, which drops z. Without a background
            // a tiny 0.001 size is returned rather than zero.
            return (this.background) ? this.backgroundTransform.localScale : new Vector2(0.001f, 0.001f);
        }

        set {
            if (this.background) {
                // Both axes must exceed 1 by more than float.Epsilon, so (1, 50) or (0.5, 0.5) is
                // ignored. The serialized field is still re-synced from the current scale below.
                if (value.x - 1.0f > float.Epsilon && value.y - 1.0f > float.Epsilon) {
                    this.backgroundTransform.localScale = value;
                    this.background.MakePixelPerfect();
                    if (this.widgetCollider) {
                        this.widgetCollider.size = this.backgroundTransform.localScale;
                    }
                }
                
                this.size = this.backgroundTransform.localScale;
            }
        }
    }

    void Awake() {
        this.FindComponents();
    }

    public void FindComponents() {
        this.widgetCollider = this.gameObject.GetComponent<BoxCollider>();
        // A child named Base takes priority. If it exists but has no UISprite, background stays
        // null and the fallback search is not tried.
        Transform baseTransform = this.gameObject.transform.FindChild("Base");

        if (baseTransform != null) {
            this.background = baseTransform.gameObject.GetComponent<UISprite>();
        } else {
            this.background = this.gameObject.GetComponentInChildren<UISprite>();
        }


        if (this.background) {
            this.backgroundTransform = this.background.transform;

            if (this.widgetCollider) {
                this.widgetCollider = NGUITools.AddWidgetCollider(this.gameObject);
            }

            this.size = this.backgroundTransform.localScale;
        }

        this.label = this.gameObject.GetComponentInChildren<UILabel>();

        if (this.label) {
            this.text = this.label.text;
        }
    }
}
