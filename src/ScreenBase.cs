/*
 * Base screen component that shows and hides itself by starting its child TransitionBase
 * components and polling them each frame until those marked PlayOnShow report done. Show starts
 * the transition in and then calls an OnShow hook. Hide starts the transition out once, and Update
 * reports completion to ScreenManager and runs TransitionInComplete or TransitionOutComplete. When
 * no ScreenManager instance exists at Start, a test environment is created and the screen shows
 * itself after a short delay. SetCamera points the screen's anchors, stretches, tagged viewports
 * and resizer at a given camera and removes its own direct child cameras.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenBase : MonoBehaviour {
    [SerializeField]
    private bool isOverlay = false;

    private UIResizer uiResizer = null;
    private bool transitioningIn = false;
    private bool transitioningOut = false;
    private TransitionBase[] transitionComponents = null;
    private bool isVisible = false;

    public bool IsVisible {
        get {
            return this.isVisible;
        }
    }

    public bool IsOverlay {
        get {
            return this.isOverlay;
        }
    }

    /// <summary>
    /// Transition state and isVisible are set before the OnShow hook runs, so overrides see the
    /// screen as visible. A call with no arguments goes to the parameterless OnShow.
    /// </summary>
    public void Show(params object[] args) {
        this.TransitionIn();
        this.isVisible = true;

        if (args.Length == 0) {
            this.OnShow();
        } else {
            this.OnShow(args);
        }
    }

    protected virtual void OnShow() {
    }

    protected virtual void OnShow(params object[] args) {
    }

    public void Hide() {
        // Ignored when already hidden or already leaving, so OnHide runs once per exit.
        if (this.IsVisible && !this.transitioningOut) {
            this.TransitionOut();
            this.OnHide();
        }
    }

    protected virtual void OnHide() {
    }

    void Awake() {
        this.uiResizer = this.GetComponent<UIResizer>();

        // Passing true includes inactive children, so transitions on disabled objects are found
        // before the screen is first shown. TransitionIn later replaces this list.
        this.transitionComponents = this.gameObject.GetComponentsInChildren<TransitionBase>(true);

        // When a ScreenManager exists, the resizer gizmo is turned off if a UIResizer is on the
        // same object.
        if (ScreenManager.Instance != null && this.uiResizer != null) {
            this.uiResizer.gizmoRegion = UIResizer.GizmoRegion.None;
        }

        this.OnAwake();
    }

    public virtual void OnAwake() {
    }

    void Start() {
        if (ScreenManager.Instance == null) {
            ScreenManager.CreateTestEnvironment();
            this.OnStart();
            this.StartCoroutine(this.DebugShow());

        } else {
            this.OnStart();
        }
    }

    public virtual void OnStart() {
    }

    IEnumerator DebugShow() {
        yield return new WaitForSeconds(0.1f);
        this.Show();
    }

    public void SetCamera(Camera camera) {
        UIAnchor[] widgets = this.gameObject.GetComponentsInChildren<UIAnchor>();

        foreach (var widget in widgets) {
            widget.uiCamera = camera;
        }

        UIViewport[] viewports = this.gameObject.GetComponentsInChildren<UIViewport>();

        foreach (var viewport in viewports) {
            // Only viewports tagged ScreenViewport are retargeted; other viewports keep their
            // source camera.
            if (viewport.gameObject.tag == "ScreenViewport") {
                viewport.sourceCamera = camera;
            }
        }

        UIStretch[] stretches = this.gameObject.GetComponentsInChildren<UIStretch>();

        foreach (var stretch in stretches) {
            stretch.uiCamera = camera;
        }

        if (this.uiResizer != null) {
            this.uiResizer.uiCamera = camera;
        }

        Camera[] cameras = this.GetComponentsInChildren<Camera>();

        foreach (var cam in cameras) {
            if (cam.transform.parent == this.transform) {
                // && binds tighter than ||, so a camera is kept if it carries UiPlayerCamera. In
                // the test environment it is also kept if it is the resizer's camera, which by now
                // is the camera just passed in.
                if (ScreenManager.IsTestEnvironment && this.uiResizer != null && this.uiResizer.uiCamera == cam || cam.GetComponent<UiPlayerCamera>() != null) {
                    continue;
                }

                // Only cameras whose parent is this screen's transform reach this point; deeper
                // descendants are left alone.
                Object.Destroy(cam.gameObject);
            }
        }
    }

    void Update() {
        if (this.transitioningIn) {
            bool transitionInComplete = true;

            // Only components marked PlayOnShow are waited on. With none, the transition counts as
            // complete on the first Update after it starts.
            foreach (var component in this.transitionComponents) {
                if (!component.PlayOnShow) {
                    continue;
                }

                if (!component.IsTransitionInComplete()) {
                    transitionInComplete = false;
                    break;
                }
            }

            if (transitionInComplete) {
                this.transitioningIn = false;
                ScreenManager.ScreenTransitionInComplete(this);

                this.TransitionInComplete();
            }
        } else if (this.transitioningOut) {
            bool transitionOutComplete = true;

            foreach (var component in this.transitionComponents) {
                if (!component.PlayOnShow) {
                    continue;
                }

                if (!component.IsTransitionOutComplete()) {
                    transitionOutComplete = false;
                    break;
                }
            }

            if (transitionOutComplete) {
                this.transitioningOut = false;

                // In this class, only overlays notify ScreenManager when leaving.
                if (this.IsOverlay) {
                    ScreenManager.ScreenTransitionInComplete(this);
                }

                this.TransitionOutComplete();
            }
        }

        // The OnUpdate hook runs every frame, whether or not a transition is in progress.
        this.OnUpdate();
    }

    public virtual void OnUpdate() {
    }

    public virtual void TransitionIn() {
        // The object is activated first so that the child search below, which omits inactive
        // objects, can find this screen's transitions.
        NGUITools.SetActive(this.gameObject, true);

        this.transitioningOut = false;
        this.transitioningIn = true;
        // This list, not the one from Awake, is what Update polls and TransitionOut uses.
        this.transitionComponents = this.gameObject.GetComponentsInChildren<TransitionBase>();

        foreach (var component in this.transitionComponents) {
            if (!component.PlayOnShow) {
                continue;
            }

            component.TransitionIn();
        }
    }

    public virtual void TransitionInComplete() {
        ScreenManager.ScreenTransitionInComplete(this);
    }

    public virtual void TransitionOut() {
        this.transitioningIn = false;
        this.transitioningOut = true;

        foreach (var component in this.transitionComponents) {
            if (!component.PlayOnShow) {
                continue;
            }

            component.TransitionOut();
        }
    }

    public virtual void TransitionOutComplete() {
        this.isVisible = false;

        // Without a manager, or in the test environment, the screen is shown again instead of
        // deactivated, so it cycles back in.
        if (ScreenManager.Instance && !ScreenManager.IsTestEnvironment) {
            NGUITools.SetActive(this.gameObject, false);
        } else {
            this.Show();
        }
    }

    public virtual void OnUIResized() {
    }
}
