/*
 * Acts as the shared hub (GM) for the desktop. It boots the desktop on a chain of timers, opens
 * and closes one minigame window at a time, tracks overall completion, and plays sounds and music.
 * Music alternates between two AudioSources created in Awake: PlayMusic loads the new clip into
 * the idle source and crossfades, and Update keeps restarting the active source unless a flag says
 * music should stay silent. Minigames report back through MinigameEnded and CloseMinigame, and
 * through their MinigameManager to CompleteMinigame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public static GameManager GM;

    public bool m_SoundMuted;
    public bool m_QuitWindowOpen;
    public bool m_CompletionWindowOpen;

    [SerializeField] private Animator m_MinigameWindowAnimator;
    [SerializeField] private Animator m_QuitConfirmWindowAnimator;
    [SerializeField] private Animator m_GameCompletedWindowAnimator;
    [SerializeField] private CanvasGroup m_DesktopCanvasGroup;
    [SerializeField] private Transform m_MinigameWindow;
    [SerializeField] private GameObject m_PuzzleMinigamePrefab;
    [SerializeField] private GameObject m_CandyMinigamePrefab;
    [SerializeField] private GameObject m_RaceMinigamePrefab;
    [SerializeField] private GameObject m_LogoutPanel;
    [SerializeField] private Image m_MuteButtonImage;
    [SerializeField] private Sprite m_MuteButtonMutedSprite;
    [SerializeField] private Button m_StartButton;
    [SerializeField] private AudioClip m_DefaultMusic;
    [SerializeField] private AudioClip m_PuzzleMusic;
    [SerializeField] private AudioClip m_CandyMusic;
    [SerializeField] private AudioClip m_RaceMusic;

    public List<MinigameManager> m_AllMinigameManagers = new List<MinigameManager>();

    private MiniGame m_CurrentOpenMinigame;
    private DesktopObject m_SelectedObject;
    private GameObject m_MinigameInstance;
    private SoundLibrary library;
    private Sprite m_MuteButtonDefaultSprite;

    private AudioSource[] musicSources;
    int activeMusicSourceIndex;

    private bool m_MinigameEndMusicPlaying;
    private bool m_QuittingGame;
    private bool m_GameCompleted;

    private void Awake()
    {
        // GM is set in Awake so other scripts can read it in their Start.
        GM = this;
        musicSources = new AudioSource[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject newMusicSource = new GameObject("Music source " + (i + 1));
            musicSources[i] = newMusicSource.AddComponent<AudioSource>();
            newMusicSource.transform.parent = transform;
        }
    }

    private void Start()
    {
        // Force 1920 x 1080p Resolution
        Screen.SetResolution(1920, 1080, true);

        // The desktop starts hidden. Bootup shows it after 2.5 s, the boot sound follows 1.2 s
        // later, and default music starts 6 s after that, about 9.7 s from start.
        m_DesktopCanvasGroup.alpha = 0;
        Invoke("Bootup", 2.5f);
        library = GetComponent<SoundLibrary>();
        m_MuteButtonDefaultSprite = m_MuteButtonImage.sprite;
    }

    private void Update()
    {
        // The sources are never set to loop, so this restart is what repeats the current track.
        // Each flag suppresses it; for example, after MinigameEnded the music stays off until
        // CloseMinigame clears m_MinigameEndMusicPlaying.
        if (!musicSources[activeMusicSourceIndex].isPlaying && !m_MinigameEndMusicPlaying && !m_QuittingGame && !m_CompletionWindowOpen && !m_SoundMuted)
        {
            musicSources[activeMusicSourceIndex].Play();
        }
    }

    public MiniGame M_CurrentOpenMinigame
    {
        get { return m_CurrentOpenMinigame; }
    }

    public void OpenMinigame(MiniGame gameToOpen, MinigameManager minigameManager)
    {
        m_CurrentOpenMinigame = gameToOpen;

        // None closes the window; any other value opens it if it is not already open.
        if(m_CurrentOpenMinigame != MiniGame.None)
        {
            if (!m_MinigameWindowAnimator.GetBool("Open"))
            {
                m_MinigameWindowAnimator.SetBool("Open", true);
            }
        }
        else
        {
            m_MinigameWindowAnimator.SetBool("Open", false);
        }

        switch(m_CurrentOpenMinigame)
        {
            case MiniGame.Puzzle:
                m_MinigameInstance = Instantiate(m_PuzzleMinigamePrefab, m_MinigameWindow);
                PlayMusic(m_PuzzleMusic, 1.5f);
                break;
            case MiniGame.Candy:
                m_MinigameInstance = Instantiate(m_CandyMinigamePrefab, m_MinigameWindow);
                PlayMusic(m_CandyMusic, 1.5f);
                break;
            case MiniGame.Race:
                m_MinigameInstance = Instantiate(m_RaceMinigamePrefab, m_MinigameWindow);
                PlayMusic(m_RaceMusic, 1.5f);
                break;
        }

        // Hands the instance its MinigameManager so that a win marks the right icon as complete.
        m_MinigameInstance.GetComponent<Minigame>().m_MinigameManager = minigameManager;
    }

    public void CloseMinigame()
    {
        m_MinigameWindowAnimator.SetBool("Open", false);
        Destroy(m_MinigameInstance);
        m_CurrentOpenMinigame = MiniGame.None;

        PlayMusic(m_DefaultMusic, 1.5f);
        m_MinigameEndMusicPlaying = false;
    }

    /// <summary>
    /// Completion is counted across all registered managers. With three registered and two done,
    /// nothing happens; once CompleteGame sets m_GameCompleted, later calls return at once.
    /// </summary>
    public void CompleteMinigame()
    {
        if (m_GameCompleted)
            return;

        int numGamesComplete = 0;

        foreach(MinigameManager mm in m_AllMinigameManagers)
        {
            if (mm.M_Completed)
                numGamesComplete++;
        }

        if(numGamesComplete == m_AllMinigameManagers.Count)
        {
            CompleteGame();
        }
    }

    /// <summary>
    /// Stops both music sources and sets the flag that keeps Update from restarting them until
    /// CloseMinigame switches back to default music.
    /// </summary>
    public void MinigameEnded()
    {
        m_MinigameEndMusicPlaying = true;
        musicSources[0].Stop();
        musicSources[1].Stop();
    }

    public void SetSelectedObject(DesktopObject newObject)
    {
        if (m_SelectedObject)
        {
            m_SelectedObject.Deselect();
        }
        m_SelectedObject = newObject;
    }

    public void DeselectAll()
    {
        if (m_SelectedObject)
        {
            m_SelectedObject.Deselect();
            m_SelectedObject = null;
        }

        m_LogoutPanel.SetActive(false);
    }

    public void StartButton()
    {
        m_LogoutPanel.SetActive(!m_LogoutPanel.activeSelf);
    }

    public void LogoutButton()
    {
        m_LogoutPanel.SetActive(false);
        // m_QuitWindowOpen is read by Minigame.Update, which closes any open minigame, and by
        // MinigameManager.DoubleClicked.
        m_QuitWindowOpen = true;
        m_StartButton.interactable = false;
        m_QuitConfirmWindowAnimator.SetBool("Open", true);
    }

    public void CancelQuitButton()
    {
        m_QuitWindowOpen = false;
        m_StartButton.interactable = true;
        m_QuitConfirmWindowAnimator.SetBool("Open", false);
    }

    public void QuitGame()
    {
        m_DesktopCanvasGroup.GetComponent<Animator>().SetTrigger("Shutdown");
        PlaySound("OSShutdown", transform.position, 0.4f);
        Invoke("CloseGameDelay", 4.0f);
        // m_QuittingGame keeps Update from restarting music during the 4 second shutdown before
        // Application.Quit.
        m_QuittingGame = true;
        musicSources[0].Stop();
        musicSources[1].Stop();
    }

    void PlaySound(AudioClip clip, Vector3 pos, float volume)
    {
        if (m_SoundMuted)
            return;

        if (clip != null)
        {
            AudioSource.PlayClipAtPoint(clip, pos, volume);
        }
    }

    /// <summary>
    /// Named sounds resolve through SoundLibrary, which picks a random clip from the group. Unknown
    /// names give null, and nothing plays.
    /// </summary>
    public void PlaySound(string soundName, Vector3 pos, float volume)
    {
        if (m_SoundMuted)
            return;

        PlaySound(library.GetClipFromName(soundName), pos, volume);
    }

    public void PlayMusic(AudioClip clip, float fadeDuration = 1)
    {
        // Flipping between 0 and 1 makes the idle source active, while the old one keeps playing
        // so it can fade out.
        activeMusicSourceIndex = 1 - activeMusicSourceIndex;
        musicSources[activeMusicSourceIndex].clip = clip;
        StartCoroutine(AnimateMusicCrossfade(fadeDuration));
    }

    public void MuteButton()
    {
        m_SoundMuted = !m_SoundMuted;

        if (m_SoundMuted)
        {
            m_MuteButtonImage.sprite = m_MuteButtonMutedSprite;
        }
        else
        {
            m_MuteButtonImage.sprite = m_MuteButtonDefaultSprite;
        }

        // Unmuting needs no restart here, because Update resumes the active source once
        // m_SoundMuted is false.
        if (m_SoundMuted)
        {
            musicSources[0].Stop();
            musicSources[1].Stop();
        }
    }

    private void Bootup()
    {
        m_DesktopCanvasGroup.alpha = 1;

        Invoke("BootupSound", 1.2f);
    }

    private void BootupSound()
    {
        PlaySound("OSBoot", transform.position, 0.4f);
        Invoke("StartDefaultMusic", 6);
    }

    private void StartDefaultMusic()
    {
        PlayMusic(m_DefaultMusic);
    }

    private void CloseGameDelay()
    {
        Application.Quit();
    }

    private void CompleteGame()
    {
        m_GameCompleted = true;
        // m_CompletionWindowOpen holds music off for the 5 seconds before
        // CompletionWindowCloseDelay clears it.
        m_CompletionWindowOpen = true;
        musicSources[0].Stop();
        musicSources[1].Stop();
        m_GameCompletedWindowAnimator.SetTrigger("Complete");
        PlaySound("Overall Victory", transform.position, 0.5f);
        Invoke("CompletionWindowCloseDelay", 5f);
    }

    private void CompletionWindowCloseDelay()
    {
        m_CompletionWindowOpen = false;
    }

    IEnumerator AnimateMusicCrossfade(float duration)
    {
        float percent = 0;

        while(percent < 1)
        {
            // percent advances by deltaTime / duration. With a duration of 1.5 at 60 frames per
            // second, that is about 0.011 per frame, so the fade takes about 90 frames.
            percent += Time.deltaTime * 1 / duration;

            musicSources[activeMusicSourceIndex].volume = Mathf.Lerp(0, 1, percent);
            musicSources[1 - activeMusicSourceIndex].volume = Mathf.Lerp(1, 0, percent);

            yield return null;
        }
    }
}
