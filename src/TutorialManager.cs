/*
 * Shows the tutorial for a chosen game type and, once that tutorial reports completion, hides it
 * and records that the player has seen it. PlayTutorial activates the info panel and the
 * tutorial's object, which starts the tutorial. Update polls the current tutorial each frame. On
 * completion it turns the objects off and sets the matching seen flag in the game state. It saves
 * that state to a file under the persistent data path only when the flag was newly set.
 * CurrentTutorialComplete lets callers wait for the end.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    public GameObject m_menu;
    public GameObject m_info;
    public GameObject m_arrowFinger;
    public UILabel m_topIntructions;
    public UILabel m_bottomInstructions;
    public UILabel m_pageCount;
    public BattingTutorial m_battingTutorial;
    public PitchingTutorial m_pitchingTutorial;
    public CatchingTutorial m_catchingTutorial;
    public ThrowingTutorial m_throwingTutorial;
    public ObjectPersistence.Tier m_tutorialTier;

    /// <summary>
    /// Null when no tutorial is running, in which case CurrentTutorialComplete reports true.
    /// </summary>
    private Tutorial m_currentTutorial = null;

    public GameObject Menu
    {
        get { return m_menu; }
    }

    public GameObject Info
    {
        get { return m_info; }
    }

    public GameObject ArrowFinger
    {
        get { return m_arrowFinger; }
    }

    private void Start()
    {
        m_topIntructions.text = string.Empty;
        m_bottomInstructions.text = string.Empty;
        m_pageCount.text = string.Empty;
        NGUITools.SetActive(m_menu, false);
        NGUITools.SetActive(m_info, false);
        NGUITools.SetActive(m_arrowFinger, false);
    }

    private void Update()
    {
        if(m_currentTutorial != null)
        {
            if(m_currentTutorial.Complete)
            {
                NGUITools.SetActive(m_info, false);
                NGUITools.SetActive(m_arrowFinger, false);
                NGUITools.SetActive(m_currentTutorial.gameObject, false);
                // bSave takes the flag's previous value, so the state is saved only the first time
                // a given tutorial is finished; a tutorial matching none of the four fields leaves
                // it true and nothing is saved.
                bool bSave = true;
                if(m_currentTutorial == m_battingTutorial)
                {
                    bSave = ObjectPersistence.CYVERAGameState.Instance.HasSeenBattingTutorial;
                    ObjectPersistence.CYVERAGameState.Instance.HasSeenBattingTutorial = true;
                }
                else if(m_currentTutorial == m_pitchingTutorial)
                {
                    bSave = ObjectPersistence.CYVERAGameState.Instance.HasSeenPitchingTutorial;
                    ObjectPersistence.CYVERAGameState.Instance.HasSeenPitchingTutorial = true;
                }
                else if (m_currentTutorial == m_catchingTutorial)
                {
                    bSave = ObjectPersistence.CYVERAGameState.Instance.HasSeenCatchingTutorial;
                    ObjectPersistence.CYVERAGameState.Instance.HasSeenCatchingTutorial = true;
                }
                else if (m_currentTutorial == m_throwingTutorial)
                {
                    bSave = ObjectPersistence.CYVERAGameState.Instance.HasSeenThrowingTutorial;
                    ObjectPersistence.CYVERAGameState.Instance.HasSeenThrowingTutorial = true;
                }
                if (!bSave)
                {
                    ObjectPersistence.CYVERAGameState.Instance.SaveAsThread(Application.persistentDataPath + "/CYVERAGameState.xml");
                }
                // Cleared so this completion block runs once per finished tutorial.
                m_currentTutorial = null;
            }
        }
    }

    /// <summary>
    /// A type outside the four leaves m_currentTutorial unchanged, so nothing is shown if none was
    /// set.
    /// </summary>
    public void PlayTutorial(MicroGameType type)
    {
        if(type == MicroGameType.Batting)
        {
            m_currentTutorial = m_battingTutorial;
        }
        else if(type == MicroGameType.Pitching)
        {
            m_currentTutorial = m_pitchingTutorial;
        }
        else if(type == MicroGameType.Throwing)
        {
            m_currentTutorial = m_throwingTutorial;
        }
        else if(type == MicroGameType.Catching)
        {
            m_currentTutorial = m_catchingTutorial;
        }
        if (m_currentTutorial != null)
        {
            NGUITools.SetActive(m_info, true);
            NGUITools.SetActive(m_currentTutorial.gameObject, true);
        }
    }

    public bool CurrentTutorialComplete()
    {
        // True when no tutorial is set, including after Update has cleared a finished one.
        bool bComplete = true;
        if(m_currentTutorial != null && !m_currentTutorial.Complete)
        {
            bComplete = false;
        }
        return bComplete;
    }
}
