/*
 * Runs a sequence of picture puzzles. Each index picks a background sprite from
 * m_LinePuzzleBackgrounds and its expected answer from m_LinePuzzleAnswers, so the two lists must
 * match by position. A correct answer records the index and shows the next button, while a wrong
 * one fails the owning PuzzleMinigame. Once every index has been answered correctly, the next
 * button completes the current puzzle on PuzzleMinigame instead of loading another.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LinePuzzleMinigame : MonoBehaviour
{
    public PuzzleMinigame m_PuzzleMinigame;

    public List<int> m_LinePuzzleAnswers = new List<int>();
    public List<Sprite> m_LinePuzzleBackgrounds = new List<Sprite>();

    [SerializeField] private Image m_LinePuzzleBackgroundImage;
    [SerializeField] private GameObject m_NextPuzzleButton;

    private int m_CurrentLinePuzzle;
    private List<int> m_CompletedLinePuzzles = new List<int>();
    private GameManager m_GameManager;

    void Start()
    {
        m_GameManager = GameManager.GM;
        NewPuzzle();
    }

    public void LinePuzzleAnswer(int answerIndex)
    {
        if(m_LinePuzzleAnswers[m_CurrentLinePuzzle] == answerIndex)
        {
            CorrectAnswer();
        }
        else
        {
            IncorrectAnswer();
        }
    }

    public void NextPuzzleButton()
    {
        // Completed indices are stored without duplicates, so equal counts mean every background
        // has been solved once.
        if(m_CompletedLinePuzzles.Count == m_LinePuzzleBackgrounds.Count)
        {
            m_PuzzleMinigame.CompleteCurrentPuzzle();
        }
        else
        {
            m_NextPuzzleButton.SetActive(false);
            NewPuzzle();
        }
    }

    /// <summary>
    /// Draws random indices until one is not in the completed list. With {0, 2} completed, a draw
    /// of 2 matches at i = 1 and breaks to retry, while a draw of 1 reaches the last entry
    /// unmatched and is loaded.
    /// </summary>
    private void NewPuzzle()
    {
        bool nextPuzzleFound = false;
        do
        {
            int randomPuzzle = Random.Range(0, m_LinePuzzleBackgrounds.Count);

            if (m_CompletedLinePuzzles.Count > 0)
            {
                for(int i = 0; i < m_CompletedLinePuzzles.Count; i++)
                {
                    if (m_CompletedLinePuzzles[i] == randomPuzzle)
                    {
                        break;
                    }

                    if(i == m_CompletedLinePuzzles.Count - 1)
                    {
                        nextPuzzleFound = true;
                        LoadSelectedPuzzle(randomPuzzle);
                    }

                    continue;
                }
            }
            else
            {
                nextPuzzleFound = true;
                LoadSelectedPuzzle(randomPuzzle);
            }
        } while (!nextPuzzleFound);

    }

    private void LoadSelectedPuzzle(int puzzleIndex)
    {
        m_CurrentLinePuzzle = puzzleIndex;

        m_LinePuzzleBackgroundImage.sprite = m_LinePuzzleBackgrounds[m_CurrentLinePuzzle];
    }

    private void CorrectAnswer()
    {
        if (!m_CompletedLinePuzzles.Contains(m_CurrentLinePuzzle))
            m_CompletedLinePuzzles.Add(m_CurrentLinePuzzle);
        m_NextPuzzleButton.SetActive(true);

        m_GameManager.PlaySound("Correct Answer", m_GameManager.transform.position, 0.2f);
    }

    private void IncorrectAnswer()
    {
        m_PuzzleMinigame.FailCurrentPuzzle();

        m_GameManager.PlaySound("Incorrect Answer", m_GameManager.transform.position, 0.2f);
    }
}
