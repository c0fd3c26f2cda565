/*
 * Runs a tap-to-jump side scroller. Start fills the level scroller with m_NumberOfPieces randomly
 * chosen piece prefabs and then the victory piece. Input is ignored until GameDelay sets
 * m_GameBegun 3.5 seconds later. After that, each frame applies gravity and jumps to a velocity
 * that moves the player slider while the level slides left. CompletedMinigame and FailedMinigame
 * are the public end points: they clear m_GameBegun, play the end sounds and panel animation, and
 * schedule the window to close through GameManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class CandyMinigame : Minigame
{
    [SerializeField] private GameObject[] m_LevelPiecesPrefabs;
    [SerializeField] private GameObject m_VictoryPiecePrefab;
    [SerializeField] private Slider m_PlayerSlider;
    [SerializeField] private RectTransform m_LevelScroller;
    [SerializeField] private int m_NumberOfPieces;
    [SerializeField] private float m_MaxPlayerVelocity;
    [SerializeField] private float m_PlayerJumpSpeed;

    private float m_PlayerVelocity;
    private bool m_GameBegun;

    public override void Start()
    {
        base.Start();
        // GameDelay is called by name, so renaming the method would stop the game from ever
        // starting.
        Invoke("GameDelay", 3.5f);

        for(int i = 0; i < m_NumberOfPieces; i++)
        {
            int rand = Random.Range(0, m_LevelPiecesPrefabs.Length);
            Instantiate(m_LevelPiecesPrefabs[rand], m_LevelScroller);
        }

        Instantiate(m_VictoryPiecePrefab, m_LevelScroller);
    }

    public override void Update()
    {
        base.Update();

        if (!m_GameBegun)
            return;

        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            m_PlayerVelocity = -m_PlayerJumpSpeed;
            m_GameManager.PlaySound("Candy Player Jump", m_GameManager.transform.position, 0.1f);
        }

        // Velocity grows by one unit per second and is clamped between -6 and m_MaxPlayerVelocity.
        // A click resets it to -m_PlayerJumpSpeed, so a jump speed of 2 takes two seconds to climb
        // back to zero.
        m_PlayerVelocity += Time.deltaTime;

        m_PlayerVelocity = Mathf.Clamp(m_PlayerVelocity, -6f, m_MaxPlayerVelocity);

        m_PlayerSlider.value += m_PlayerVelocity *  Time.deltaTime;

        m_LevelScroller.Translate(new Vector3(-50f * Time.deltaTime, 0));
    }

    public void CompletedMinigame()
    {
        m_MinigameBeaten = true;
        m_GameBegun = false;

        m_GameManager.PlaySound("Candy Victory", m_GameManager.transform.position, 0.4f);
        m_VictoryPanelAnimator.SetTrigger("Victory");
        Invoke("CompleteMinigame", 4f);
        Invoke("CloseMinigame", 4f);
        m_GameManager.MinigameEnded();
    }

    public void FailedMinigame()
    {
        // Failure only counts while play is running, so calls after a win or an earlier loss do
        // nothing.
        if (!m_GameBegun)
            return;

        m_GameManager.PlaySound("Candy Death", m_GameManager.transform.position, 0.4f);
        m_GameBegun = false;
        m_GameManager.PlaySound("Defeat", m_GameManager.transform.position, 0.4f);
        m_DefeatPanelAnimator.SetTrigger("Defeat");
        Invoke("CloseMinigame", 7f);
        m_GameManager.MinigameEnded();
    }

    private void CloseMinigame()
    {
        m_GameManager.CloseMinigame();
    }

    private void GameDelay()
    {
        m_GameBegun = true;
    }

    private void OnDestroy()
    {
        if (m_MinigameBeaten)
        {
            CompleteMinigame();
        }
    }
}
