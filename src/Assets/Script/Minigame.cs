/*
 * Base class for minigame windows. It fetches GameManager.GM in Start, closes the window each
 * frame while the quit dialog is open, and CompleteMinigame reports a win to the owning
 * MinigameManager.
 */
using UnityEngine;

public class Minigame : MonoBehaviour
{
    public MinigameManager m_MinigameManager;

    [SerializeField] protected Animator m_VictoryPanelAnimator;
    [SerializeField] protected Animator m_DefeatPanelAnimator;

    protected GameManager m_GameManager;
    protected bool m_MinigameBeaten;

    public virtual void Start()
    {
        m_GameManager = GameManager.GM;
    }

    public virtual void Update()
    {
        if (m_GameManager.m_QuitWindowOpen)
        {
            m_GameManager.CloseMinigame();
        }
    }

    protected void CompleteMinigame()
    {
        m_MinigameManager.Complete();
    }
}
