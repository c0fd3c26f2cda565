// Plays Unity's part with the stand-in in stubs/UnityEngine: builds the desktop scene in code, as
// Unity's scene file would, runs its frames and delivers the clicks and keys typed on standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Each field is filled by Load and read by Click, so Load must run before any command; a second
/// Load replaces them with the fresh scene's objects.
/// </summary>
public static class Desktop
{
    static GameManager s_GameManager;
    static Button s_StartButton;
    static GameObject s_LogoutPanel;
    static Dictionary<string, MinigameManager> s_Icons;

    /// <summary>
    /// Commands are read until standard input ends or the game calls Application.Quit; Frames also
    /// stops once quitCalled is set, so no frame runs after quitting.
    /// </summary>
    public static void Main()
    {
        Load();
        string line;
        while (!Application.quitCalled && (line = Console.ReadLine()) != null)
            Command(line);
    }

    // Loads a fresh desktop scene and runs its first frame.
    public static void Load()
    {
        // With this culture, float.Parse in "wait" reads a dot as the decimal point, and printed
        // numbers such as the F2 values of "look" look the same on every machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Clears every component, coroutine and pending destroy, the frame count and quitCalled,
        // so calling Load again starts from an empty world at time 0.
        Engine.Load();

        string[] sounds = { "OSBoot", "OSShutdown", "Overall Victory", "Defeat", "Correct Answer", "Incorrect Answer", "Puzzle Victory", "Candy Player Jump", "Candy Victory", "Candy Death", "Race Victory" };
        SoundLibrary library = Add<SoundLibrary>("Game Manager");
        // Each sound name becomes a group holding one clip of the same name, so a clip name
        // printed when a sound plays matches its group ID.
        library.soundGroups = sounds.Select(s => new SoundLibrary.SoundGroup { groupID = s, group = new[] { new AudioClip { name = s } } }).ToArray();
        // The GameManager shares the "Game Manager" object with the SoundLibrary, so either can
        // reach the other with GetComponent.
        s_GameManager = library.gameObject.AddComponent<GameManager>();

        CanvasGroup desktop = Add<CanvasGroup>("Desktop");
        desktop.gameObject.AddComponent<Animator>();
        s_StartButton = Add<Button>("Start Button", desktop.transform);
        s_LogoutPanel = Add<Transform>("Logout Panel", desktop.transform).gameObject;
        // The logout panel starts hidden; Click accepts "Logout" only while it is shown.
        s_LogoutPanel.SetActive(false);
        Image muteButton = AddImage("Mute Button", "Sound On", desktop.transform);
        Animator minigameWindow = Add<Animator>("Minigame Window", desktop.transform);

        s_Icons = new Dictionary<string, MinigameManager>();
        // Each minigame icon is keyed by its enum name, so "click Candy" reaches the Candy icon's
        // IconButtonClick; its Selected image starts hidden and its Tick image starts shown.
        foreach (MiniGame type in new[] { MiniGame.Puzzle, MiniGame.Candy, MiniGame.Race })
        {
            MinigameManager icon = Add<MinigameManager>(type.ToString(), desktop.transform);
            GameObject selected = Add<Transform>(type + " Selected", icon.transform).gameObject;
            selected.SetActive(false);
            Set(icon, "m_MinigameType", type, "m_SelectedImage", selected, "m_CompletedTickImage", Add<Transform>(type + " Tick", icon.transform).gameObject);
            s_Icons[type.ToString()] = icon;
        }

        Transform prefabs = Add<Transform>("Prefabs");
        // An inactive parent makes everything under it inactive in the hierarchy, so the stub
        // engine never wakes, starts or updates these prefabs, and FindObjectsOfType, "look" and
        // Shown skip them; only copies instantiated elsewhere come alive.
        prefabs.gameObject.SetActive(false);

        PuzzleMinigame puzzle = NewMinigame<PuzzleMinigame>("Puzzle Minigame", prefabs);
        LinePuzzleMinigame linePuzzle = Add<LinePuzzleMinigame>("Line Puzzle", prefabs);
        linePuzzle.gameObject.AddComponent<CanvasGroup>();
        GameObject nextPuzzle = Add<Button>("Next Puzzle", linePuzzle.transform).gameObject;
        nextPuzzle.SetActive(false);
        // Four buttons named "Answer 0" to "Answer 3", which Click finds by name and turns into
        // the index after the space.
        for (int i = 0; i < 4; i++)
            Add<Button>("Answer " + i, linePuzzle.transform);
        linePuzzle.m_LinePuzzleAnswers.AddRange(new[] { 2, 0, 1 });
        for (int i = 1; i <= 3; i++)
            linePuzzle.m_LinePuzzleBackgrounds.Add(new Sprite { name = "Line Puzzle " + i });
        Set(linePuzzle, "m_LinePuzzleBackgroundImage", Add<Image>("Line Puzzle Background", linePuzzle.transform), "m_NextPuzzleButton", nextPuzzle);
        Set(puzzle, "m_NumberOfPuzzles", 1, "m_LinePuzzlePrefab", linePuzzle.gameObject);

        CandyMinigame candy = NewMinigame<CandyMinigame>("Candy Minigame", prefabs);
        Slider candyPlayer = Add<Slider>("Player", candy.transform);
        // Starting at 0.5 keeps the player inside every opening below, since each one starts at
        // 0.3 or lower and ends at 0.7 or higher.
        candyPlayer.value = 0.5f;
        RectTransform level = Add<RectTransform>("Level", candy.transform);
        // Bottom and top of each piece's opening, in pairs: piece i takes openings[2i] and
        // openings[2i+1], so piece 1 lets the player through between 0.3 and 0.8.
        float[] openings = { 0.2f, 0.7f, 0.3f, 0.8f, 0.25f, 0.75f };
        GameObject[] levelPieces = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Level pieces carry a CandyPiece and the victory piece does not; CandyPhysics treats
            // a piece with no CandyPiece as the win.
            CandyPiece piece = Add<CandyPiece>("Level Piece", prefabs);
            piece.m_OpeningBottom = openings[2 * i];
            piece.m_OpeningTop = openings[2 * i + 1];
            levelPieces[i] = piece.gameObject;
        }
        Set(candy, "m_LevelPiecesPrefabs", levelPieces, "m_VictoryPiecePrefab", Add<Transform>("Victory Piece", prefabs).gameObject,
            "m_PlayerSlider", candyPlayer, "m_LevelScroller", level, "m_NumberOfPieces", 3, "m_MaxPlayerVelocity", 0.5f, "m_PlayerJumpSpeed", 0.5f);
        // CandyPhysics sits on the candy prefab, so each instantiated copy gets its own, with its
        // slider and level pointed at the copy's own objects.
        Set(candy.gameObject.AddComponent<CandyPhysics>(), "m_PlayerSlider", candyPlayer, "m_Level", level);

        RaceMinigame race = NewMinigame<RaceMinigame>("Race Minigame", prefabs);
        GameObject arrow1 = Add<Transform>("Arrow 1", race.transform).gameObject;
        arrow1.SetActive(false);
        Set(race, "m_Arrow1", arrow1, "m_Arrow2", Add<Transform>("Arrow 2", race.transform).gameObject,
            "m_AButtonImage", AddImage("A Button", "A", race.transform), "m_DButtonImage", AddImage("D Button", "D", race.transform),
            "m_APressedSprite", new Sprite { name = "A Pressed" }, "m_DPressedSprite", new Sprite { name = "D Pressed" },
            "m_PlayerSlider", Add<Slider>("Player", race.transform), "m_EnemySlider1", Add<Slider>("Enemy 1", race.transform),
            "m_EnemySlider2", Add<Slider>("Enemy 2", race.transform), "m_EnemySlider3", Add<Slider>("Enemy 3", race.transform),
            "m_MainPanelCanvasGroup", Add<CanvasGroup>("Main Panel", race.transform));

        Set(s_GameManager,
            "m_PuzzleMinigamePrefab", puzzle.gameObject,
            "m_CandyMinigamePrefab", candy.gameObject,
            "m_RaceMinigamePrefab", race.gameObject,
            "m_MinigameWindowAnimator", minigameWindow,
            "m_QuitConfirmWindowAnimator", Add<Animator>("Quit Window", desktop.transform),
            "m_GameCompletedWindowAnimator", Add<Animator>("Completed Window", desktop.transform),
            "m_DesktopCanvasGroup", desktop,
            "m_MinigameWindow", minigameWindow.transform,
            "m_LogoutPanel", s_LogoutPanel,
            "m_MuteButtonImage", muteButton,
            "m_MuteButtonMutedSprite", new Sprite { name = "Sound Off" },
            "m_StartButton", s_StartButton,
            "m_DefaultMusic", new AudioClip { name = "Desktop Music" },
            "m_PuzzleMusic", new AudioClip { name = "Puzzle Music" },
            "m_CandyMusic", new AudioClip { name = "Candy Music" },
            "m_RaceMusic", new AudioClip { name = "Race Music" });

        // The first frame runs Awake and Start, then Update, of every live behaviour; nothing
        // under Prefabs is live.
        Engine.Frame();
    }

    public static void Command(string line)
    {
        // Splitting drops repeated spaces and the rest is rejoined with single spaces, so "click
        // Answer  2" gives the argument "Answer 2"; an empty line or an unknown word matches no
        // case and does nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string argument = string.Join(" ", words.Skip(1));
        switch (words.FirstOrDefault())
        {
            case "wait":
                // Seconds become frames at 60 per second, rounded: "wait 1.5" runs 90 frames,
                // "wait 0.01" runs 1; an argument that is not a number throws.
                Frames((int)Math.Round(float.Parse(argument) * 60));
                break;
            case "click":
                Click(argument);
                break;
            case "press":
                // Each key is held for one frame and released in the next; the stub clears key
                // state at the end of each frame, so GetKeyDown is true only in the first and
                // GetKeyUp only in the second. A name that is not a KeyCode throws when it is
                // reached, after the keys before it have been pressed.
                foreach (KeyCode key in words.Skip(1).Select(Enum.Parse<KeyCode>))
                {
                    Input.SetKey(key, true);
                    Frames(1);
                    Input.SetKey(key, false);
                    Frames(1);
                }
                break;
            case "look":
                // Lists only sliders and images active in the hierarchy, in the order they were
                // added; an image with no sprite prints an empty name.
                foreach (Slider slider in Object.FindObjectsOfType<Slider>())
                    Console.WriteLine($"{slider.gameObject.name}: {slider.value:F2}");
                foreach (Image image in Object.FindObjectsOfType<Image>())
                    Console.WriteLine($"{image.gameObject.name}: {image.sprite?.name}");
                break;
        }
    }

    // A click reaches only what a player could click now.
    static void Click(string name)
    {
        // Null when no line puzzle is live; the arms that use it require one of its buttons to be
        // shown first.
        LinePuzzleMinigame linePuzzle = Object.FindObjectOfType<LinePuzzleMinigame>();
        // Arms are tried in order and the first whose condition holds wins, so a shown "Answer 2"
        // is matched before the icon lookup and calls LinePuzzleAnswer(2); a name that matches
        // nothing prints a message and runs no frame.
        Action click = name switch
        {
            "Desktop" => s_GameManager.DeselectAll,
            "Start" when s_StartButton.interactable => s_GameManager.StartButton,
            "Logout" when s_LogoutPanel.activeSelf => s_GameManager.LogoutButton,
            "Cancel" when s_GameManager.m_QuitWindowOpen => s_GameManager.CancelQuitButton,
            "Quit" when s_GameManager.m_QuitWindowOpen => s_GameManager.QuitGame,
            "Mute" => s_GameManager.MuteButton,
            "Next" when Shown("Next Puzzle") => linePuzzle.NextPuzzleButton,
            _ when name.StartsWith("Answer ") && Shown(name) => () => linePuzzle.LinePuzzleAnswer(int.Parse(name.Substring(7))),
            _ when s_Icons.ContainsKey(name) => s_Icons[name].IconButtonClick,
            _ => null
        };
        if (click == null)
        {
            Console.WriteLine("nothing to click: " + name);
            return;
        }
        click();
        // One frame after the click lets Update, coroutines and pending destroys respond to it
        // before the next command is read.
        Frames(1);
    }

    static void Frames(int count)
    {
        // Stops as soon as the game has quit, so a "wait" after Quit runs no more frames.
        for (int i = 0; i < count && !Application.quitCalled; i++)
            Engine.Frame();
    }

    static bool Shown(string name)
    {
        // Matches any object with that name among those active in the hierarchy, so buttons under
        // the inactive prefabs never count.
        return Object.FindObjectsOfType<Transform>().Any(t => t.gameObject.name == name);
    }

    // A minigame prefab with its Victory and Defeat panels.
    static T NewMinigame<T>(string name, Transform prefabs) where T : Minigame
    {
        // The victory and defeat panels are children of the minigame, so each instantiated copy
        // carries its own pair.
        T minigame = Add<T>(name, prefabs);
        Set(minigame, "m_VictoryPanelAnimator", Add<Animator>("Victory Panel", minigame.transform), "m_DefeatPanelAnimator", Add<Animator>("Defeat Panel", minigame.transform));
        return minigame;
    }

    static Image AddImage(string name, string sprite, Transform parent)
    {
        Image image = Add<Image>(name, parent);
        image.sprite = new Sprite { name = sprite };
        return image;
    }

    static T Add<T>(string name, Transform parent = null) where T : Component
    {
        GameObject gameObject = new GameObject(name);
        // A new GameObject already has a Transform, so Add<Transform> returns that one instead of
        // adding a second; Add<RectTransform> goes through AddComponent, which in the stub swaps
        // it in for the Transform.
        T component = gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();
        // A null parent leaves the object at the root, where it is live from the first frame.
        gameObject.transform.parent = parent;
        return component;
    }

    // Sets serialized fields, private ones included, as Unity's scene loader does.
    static void Set(object target, params object[] fieldsAndValues)
    {
        // Arguments alternate field name and value, as in Set(race, "m_Arrow1", arrow1); a name
        // the target's type does not have makes GetField return null and the call throw, and so
        // does a value of the wrong type.
        for (int i = 0; i < fieldsAndValues.Length; i += 2)
            target.GetType().GetField((string)fieldsAndValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, fieldsAndValues[i + 1]);
    }
}
