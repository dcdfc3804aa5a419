/*
 * Base for components that play a named in or out transition, tracking progress in four flags.
 * TransitionIn and TransitionOut mark a transition as running and not complete. Subclasses start
 * the actual animation and call TransitionInComplete or TransitionOutComplete when it ends, which
 * sets the complete flag that callers such as ScreenBase poll. Static helpers find transitions by
 * their serialized name on one object and start or reverse a set of them together.
 */
using UnityEngine;
using System.Collections.Generic;

public class TransitionBase : MonoBehaviour {

    //editor data
    //--------------------------------------------------------------------------------------------------------------
    [SerializeField]
    private string transitionName = "Unnamed";
    /// <summary>
    /// When false, ScreenBase neither starts this transition on show or hide nor waits for it.
    /// </summary>
    [SerializeField]
    private bool m_playOnShow = true;


    //--------------------------------------------------------------------------------------------------------------
    bool m_bTransitioningIn = false;                                                                    // Are we transitioning in
    bool m_bTransitioningOut = false;                                                                   // Are we transitioning Out
    bool m_bTransitionInComplete = false;                                                               // has transition in finished running
    bool m_bTransitionOutComplete = false;                                                              // has teh transition out finished running

    /// <summary>
    /// Protected so subclasses can read it; from outside it can only be set.
    /// </summary>
    protected bool m_bInvertDirection = false; //used for moving back to where things came from
    public string TransitionName {
        get {
            return this.transitionName;
        }
    }

    public bool PlayOnShow {
        get {
            return m_playOnShow;
        }
        set {
            m_playOnShow = value;
        }
    }

    public bool InvertDirection {
        set {
            m_bInvertDirection = value;
        }
    }


    //---------------------------------------------------------------------------------------------------------------
    public static TransitionBase[] GetTransitionsByName(GameObject gameObject, string transitionName) {
        List<TransitionBase> transitions = new List<TransitionBase>();
        // GetComponents searches this object only, not its children. With no match an empty array
        // is returned, never null.
        TransitionBase[] allTransitions = gameObject.GetComponents<TransitionBase>();

        foreach (TransitionBase transition in allTransitions) {
            if (transition.TransitionName == transitionName) {
                transitions.Add(transition);
            }
        }

        return transitions.ToArray();
    }

    /// <summary>
    /// Returns the first match in component order, or null when none matches; later duplicates are
    /// ignored.
    /// </summary>
    public static TransitionBase GetTransitionByName(GameObject gameObject, string transitionName) {
        TransitionBase[] allTransitions = gameObject.GetComponents<TransitionBase>();

        foreach (TransitionBase transition in allTransitions) {
            if (transition.TransitionName == transitionName) {
                return transition;
            }
        }

        return null;
    }

    public static void TransitionIn(TransitionBase[] transitions) {
        // Calls each element's override in array order; a null array throws on enumeration.
        foreach (TransitionBase transition in transitions) {
            transition.TransitionIn();
        }
    }

    public static void TransitionOut(TransitionBase[] transitions) {
        foreach (TransitionBase transition in transitions) {
            transition.TransitionOut();
        }
    }


    // Setup
    //---------------------------------------------------------------------------------------------------------------

    void Awake() {
        // Subclasses hook setup through OnAwake, since this Awake is private.
        OnAwake();
    }

    protected virtual void OnAwake() {
    }


    //---------------------------------------------------------------------------------------------------------------

    protected virtual void TransitionInComplete() {
        // Only this call sets the in-complete flag; until it runs, IsTransitionInComplete stays
        // false.
        m_bTransitioningIn = false;
        m_bTransitionInComplete = true;
    }

    protected virtual void TransitionOutComplete() {
        m_bTransitioningOut = false;
        m_bTransitionOutComplete = true;
    }


    // query funcs
    //---------------------------------------------------------------------------------------------------------------

    public virtual void TransitionIn() {
        // The out flags are left as they were, so IsTransitioningOut can still be true during an
        // in transition until TransitionOutComplete runs.
        m_bTransitioningIn = true;
        m_bTransitionInComplete = false;
    }

    public virtual bool IsTransitioningIn() {
        return m_bTransitioningIn;
    }

    public virtual void TransitionOut() {
        m_bTransitioningOut = true;
        m_bTransitionOutComplete = false;
    }

    public virtual bool IsTransitioningOut() {
        return m_bTransitioningOut;
    }

    /// <summary>
    /// Starts false, so a transition that has never run reports as not complete.
    /// </summary>
    public bool IsTransitionInComplete() {
        return m_bTransitionInComplete;
    }

    public bool IsTransitionOutComplete() {
        return m_bTransitionOutComplete;
    }

}
