/*
 * Base for stage-based tutorials. Enabling the object hides the arrow finger and, after 0.25 s,
 * shows it and plays the current stage. From then on, each release of the left mouse button
 * advances the stage until it passes GetNumStages, which marks the tutorial complete. OnUpdate
 * runs every frame after the start, even once complete. Disabling clears the labels and resets
 * stage and flags, so enabling again starts over at stage 1.
 */
using UnityEngine;
using System.Collections;

public class Tutorial : MonoBehaviour
{
    #region Inspector Properties
    public UILabel m_topIntructions;
    public UILabel m_bottomInstructions;
    public UILabel m_pageCount;
    public GameObject m_arrowFinger;
    [SerializeField]
    protected GameObject m_lineAnchor;
    
    #endregion
    
    #region Private Properties
    private bool m_bStarted = false;
    private bool m_bComplete = false;
    private int m_stage = 1;
    // The line anchor's trail time as set up; the animations zero it for each jump back to the
    // first waypoint and restore it from here.
    protected float m_trailTime;

    #endregion

    #region Editor Properties
    public int Stage
    {
        get { return m_stage; }
        set { m_stage = value; }
    }

    public bool Complete
    {
        get { return m_bComplete; }
    }
    #endregion

    #region Event Handlers
    void Start()
    {
        m_arrowFinger.animation.wrapMode = WrapMode.Loop;
        m_trailTime = m_lineAnchor.GetComponent<TrailRenderer>().time;
    }

    void OnEnable()
    {
        NGUITools.SetActive(m_arrowFinger, false);
        StartCoroutine(Begin());
    }

    void OnDisable()
    {
        m_topIntructions.text = string.Empty;
        m_bottomInstructions.text = string.Empty;
        m_pageCount.text = string.Empty;
        m_stage = 1;
        m_bStarted = false;
        m_bComplete = false;
    }
    #endregion

    #region Update Methods
    void Update()
    {
        if(m_bStarted)
        {
            if (!m_bComplete)
            {
                // With one stage, the first release makes the stage 2, above 1, so the tutorial
                // completes and Play is not called again.
                if (Input.GetMouseButtonUp(0))
                {
                    m_stage++;
                    if (m_stage > GetNumStages())
                    {
                        m_bComplete = true;
                    }
                    else
                    {
                        Play(m_stage);
                    }
                }
            }
            // Runs after the click handling, so a subclass sees Complete in the same frame it is
            // set.
            OnUpdate();
        }
    }

    protected virtual void OnUpdate()
    {
    }
    #endregion

    #region Coroutines
    private IEnumerator Begin()
    {
        // m_bStarted is set only after the first Play, so releases during this delay are ignored.
        yield return new WaitForSeconds(0.25F);
        NGUITools.SetActive(m_arrowFinger, true);
        Play(m_stage);
        m_bStarted = true;
    }
    #endregion

    #region Private Methods
    protected virtual int GetNumStages()
    {
        return 1;
    }

    protected virtual void Play(int stage)
    {
    }
    #endregion
}
