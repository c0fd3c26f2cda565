/*
 * A desktop icon that opens one minigame type on double click and shows a tick once that minigame
 * is won. It registers itself in GameManager so overall completion can be counted.
 */
using UnityEngine;

public class MinigameManager : DesktopObject
{
    [SerializeField] private MiniGame m_MinigameType;
    [SerializeField] private GameObject m_CompletedTickImage;

    private bool m_Completed;

    public override void Start()
    {
        base.Start();
        m_CompletedTickImage.SetActive(false);

        m_GameManager.m_AllMinigameManagers.Add(this);
    }

    public override void Update()
    {
        base.Update();
    }

    public bool M_Completed
    {
        get { return m_Completed; }
    }

    public override void SingleClick()
    {
        base.SingleClick();
    }

    public override void DoubleClicked()
    {
        // Opens only when no minigame is open, or while the quit dialog is open.
        if (m_GameManager.M_CurrentOpenMinigame != MiniGame.None && !m_GameManager.m_QuitWindowOpen)
            return;

        base.DoubleClicked();

        m_GameManager.OpenMinigame(m_MinigameType, this);
    }

    public void Complete()
    {
        m_Completed = true;
        m_CompletedTickImage.SetActive(true);
        m_GameManager.CompleteMinigame();
    }
}
