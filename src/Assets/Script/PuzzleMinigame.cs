/*
 * Hosts a line puzzle inside the minigame window and counts finished puzzles. Reaching
 * m_NumberOfPuzzles wins, and any wrong answer ends the minigame as a defeat. Both outcomes stop
 * music at once through MinigameEnded and close the window later through a named Invoke.
 */
using UnityEngine;

public class PuzzleMinigame : Minigame
{
    [SerializeField] private int m_NumberOfPuzzles;
    [SerializeField] private GameObject m_LinePuzzlePrefab;

    private int m_CurrentPuzzle;
    private int m_NumberOfCompletedPuzzles;
    private GameObject m_CurrentPuzzleInstance;
    private GameObject m_EndMinigameSoundInstance;

    public override void Start()
    {
        base.Start();
        SpawnLinePuzzle();
    }

    public override void Update()
    {
        base.Update();
    }

    public void CompleteCurrentPuzzle()
    {
        m_NumberOfCompletedPuzzles++;
        if(m_NumberOfCompletedPuzzles == m_NumberOfPuzzles)
        {
            m_MinigameBeaten = true;

            m_GameManager.PlaySound("Puzzle Victory", m_GameManager.transform.position, 0.4f);
            m_VictoryPanelAnimator.SetTrigger("Victory");
            // CompleteMinigame is scheduled alongside CloseMinigame. If the window is destroyed
            // before it runs, such as through the quit dialog, OnDestroy reports the win instead.
            Invoke("CompleteMinigame", 4);
            Invoke("CloseMinigame", 4f);
            m_GameManager.MinigameEnded();
        }
    }

    public void FailCurrentPuzzle()
    {
        m_GameManager.PlaySound("Defeat", m_GameManager.transform.position, 0.4f);
        m_DefeatPanelAnimator.SetTrigger("Defeat");
        Invoke("CloseMinigame", 7f);
        m_GameManager.MinigameEnded();
    }

    private void SpawnLinePuzzle()
    {
        m_CurrentPuzzleInstance = Instantiate(m_LinePuzzlePrefab, transform);
        m_CurrentPuzzleInstance.GetComponent<LinePuzzleMinigame>().m_PuzzleMinigame = this;
        // Being first sibling makes the puzzle draw behind this object's other children.
        m_CurrentPuzzleInstance.transform.SetAsFirstSibling();
        Invoke("LatePuzzleAlphaChange", 1f);
    }

    private void LatePuzzleAlphaChange()
    {
        m_CurrentPuzzleInstance.GetComponent<CanvasGroup>().alpha = 1;
    }

    private void CloseMinigame()
    {
        m_GameManager.CloseMinigame();
    }

    private void OnDestroy()
    {
        if(m_MinigameBeaten)
        {
            CompleteMinigame();
        }
    }
}
