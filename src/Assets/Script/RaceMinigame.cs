/*
 * Runs a button-mashing race. The panel appears at one second and the race starts at five. The
 * player then advances by alternating A and D while their slider drains, and three rival sliders
 * advance at speeds drawn once in RaceDelay. The first slider to reach 1 ends the race, and the
 * player is checked before the rivals. A win or loss plays its sound and panel, stops music
 * through MinigameEnded, and closes the window through a named Invoke.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaceMinigame : Minigame
{
    [SerializeField] private GameObject m_Arrow1;
    [SerializeField] private GameObject m_Arrow2;
    [SerializeField] private Image m_AButtonImage;
    [SerializeField] private Image m_DButtonImage;
    [SerializeField] private Sprite m_APressedSprite;
    [SerializeField] private Sprite m_DPressedSprite;
    [SerializeField] private Slider m_PlayerSlider;
    [SerializeField] private Slider m_EnemySlider1;
    [SerializeField] private Slider m_EnemySlider2;
    [SerializeField] private Slider m_EnemySlider3;
    [SerializeField] private CanvasGroup m_MainPanelCanvasGroup;

    private Sprite m_AUnpressed;
    private Sprite m_DUnpressed;
    private float m_EnemySpeed1;
    private float m_EnemySpeed2;
    private float m_EnemySpeed3;
    private bool m_CanPress;
    /// <summary>
    /// m_PressA starts false, so D is the first key that counts, and each key only counts right
    /// after the other one.
    /// </summary>
    private bool m_PressA;

    public override void Start()
    {
        base.Start();
        Invoke("LateMainPanelAlphaChange", 1f);
        Invoke("RaceDelay", 5f);
        m_AUnpressed = m_AButtonImage.sprite;
        m_DUnpressed = m_DButtonImage.sprite;
    }

    public override void Update()
    {
        base.Update();

        if (!m_CanPress)
            return;

        // The slider drains 0.03 per second against 0.01 per accepted press, so 10 presses per
        // second nets 0.07 per second.
        m_PlayerSlider.value -= 0.03f * Time.deltaTime;

        if (Input.GetKeyDown(KeyCode.A))
        {
            if(m_PressA)
            {
                m_PressA = false;
                m_PlayerSlider.value += 0.01f;
                m_Arrow1.SetActive(false);
                m_Arrow2.SetActive(true);
            }
            m_AButtonImage.sprite = m_APressedSprite;
        }

        if (Input.GetKeyUp(KeyCode.A))
        {
            m_AButtonImage.sprite = m_AUnpressed;
        }

        if (Input.GetKeyDown(KeyCode.D))
        {
            if(!m_PressA)
            {
                m_PressA = true;
                m_PlayerSlider.value += 0.01f;
                m_Arrow1.SetActive(true);
                m_Arrow2.SetActive(false);
            }
            m_DButtonImage.sprite = m_DPressedSprite;
        }

        if (Input.GetKeyUp(KeyCode.D))
        {
            m_DButtonImage.sprite = m_DUnpressed;
        }

        m_EnemySlider1.value += m_EnemySpeed1 * Time.deltaTime;
        m_EnemySlider2.value += m_EnemySpeed2 * Time.deltaTime;
        m_EnemySlider3.value += m_EnemySpeed3 * Time.deltaTime;

        // The player is checked first, so a frame where both the player and a rival reach 1 counts
        // as a win.
        if(m_PlayerSlider.value >= 1)
        {
            m_CanPress = false;
            WinRace();
        }
        else if(m_EnemySlider1.value >= 1 || m_EnemySlider2.value >= 1 || m_EnemySlider3.value >= 1)
        {
            m_CanPress = false;
            LoseRace();
        }
    }

    private void WinRace()
    {
        m_MinigameBeaten = true;
        m_GameManager.PlaySound("Race Victory", m_GameManager.transform.position, 0.4f);
        m_VictoryPanelAnimator.SetTrigger("Victory");
        Invoke("CompleteMinigame", 4);
        Invoke("CloseMinigame", 4f);
        m_GameManager.MinigameEnded();
    }

    private void LoseRace()
    {
        m_GameManager.PlaySound("Defeat", m_GameManager.transform.position, 0.4f);
        m_DefeatPanelAnimator.SetTrigger("Defeat");
        Invoke("CloseMinigame", 7f);
        m_GameManager.MinigameEnded();
    }

    private void CloseMinigame()
    {
        m_GameManager.CloseMinigame();
    }

    private void LateMainPanelAlphaChange()
    {
        m_MainPanelCanvasGroup.alpha = 1;
    }

    private void RaceDelay()
    {
        m_CanPress = true;
        // Rival speeds of 0.06 to 0.087 per second take about 11.5 to 16.7 seconds to cover a full
        // 0 to 1 span. From an empty slider, the player needs nearly 12 accepted presses per
        // second to beat the fastest rival.
        m_EnemySpeed1 = Random.Range(0.06f, 0.087f);
        m_EnemySpeed2 = Random.Range(0.06f, 0.087f);
        m_EnemySpeed3 = Random.Range(0.06f, 0.087f);
    }

    private void OnDestroy()
    {
        if (m_MinigameBeaten)
        {
            CompleteMinigame();
        }
    }
}
