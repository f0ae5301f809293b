/*
 * Tests for the title screen, the timed change to level select, the level-select buttons, stick
 * navigation and the help text. Each test starts with Play.Load, which resets Host and builds the
 * scene, then advances time with Host.Step or Host.Run and checks the state of components found by
 * name. Global values that a test changes, such as Screen.width, a level's TargetTime and
 * Console.Error, are set back before the test ends.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// The fader image's alpha: the tests expect 1 while the screen is still covered at the start
    /// and 0 once the scene has faded in.
    /// </summary>
    static float Alpha()
    {
        return Play.Find<RawImage>("FaderImage").color.a;
    }

    static GameObject[] LevelButtons()
    {
        // Buttons come in hierarchy order under LevelList, so index 0 is the first level's button.
        return GameObject.Find("LevelList").GetComponentsInChildren<CallTransitionScript>().Select(b => b.gameObject).ToArray();
    }

    [Fact]
    public void TitleScreenIntro()
    {
        // The width is set before the scene loads so the cameras are sized for it, and the finally
        // block restores 1920 for the other tests.
        Screen.width = 1440;
        try
        {
            Play.Load("TitlePage");
            GameObject music = GameObject.Find("Music");
            Assert.True(music.GetComponent<AudioSource>().ignoreListenerPause);
            RectTransform logo = Play.Find<RectTransform>("Logo");
            Camera camera = Play.Find<Camera>("Main Camera");
            Host.Step(0.125f);
            Assert.Equal(622.1875f, logo.position.y, 2);
            Assert.Equal(29.375f, camera.orthographicSize, 2);
            Assert.Equal(1, Alpha());
            // 4:3 screen
            Assert.Equal(134 * 4 / 3.0f, Play.Find<Camera>("BackgroundCamera").orthographicSize, 2);
            Host.Step(0.125f);
            Assert.Equal(385, logo.position.y, 2);
            Assert.Equal(72, camera.orthographicSize, 2);
            // The fade-in began after 0.2 s: fade 0.75.
            Assert.Equal(0.5625f, Alpha(), 3);
            Host.Step(0.25f);
            Assert.Equal(40, logo.position.y, 2);
            Assert.False(Play.Find<ThruntLogoSlideInController>("Logo").enabled);
            Assert.Equal(134, camera.orthographicSize, 2);
            Assert.True(camera.GetComponent<TitleCameraZoom>().enabled);
            Host.Step(0.5f);
            Assert.False(camera.GetComponent<TitleCameraZoom>().enabled);
            Assert.Equal(0, Alpha());

            // Moving to the same scene again and waiting one frame must leave exactly one
            // KeepAliveOnSceneChange, and it must be the original music object rather than a copy.
            GameFlowManager.Instance.DoTransition("TitlePage");
            Host.Step(1 / 60.0f);
            Assert.Same(music, Object.FindObjectsOfType<KeepAliveOnSceneChange>().Single().gameObject);
        }
        finally
        {
            Screen.width = 1920;
        }
    }

    [Fact]
    public void TimedSceneChange()
    {
        Play.Load("TitlePage");
        // Timeline: the fader is clear at 1.95 s, part way at 2.25 s, the title page is still
        // active at 2.45 s, and level select is active by 2.55 s.
        Host.Run(1.95f);
        Assert.Equal(0, Alpha());
        Host.Run(0.3f);
        Assert.InRange(Alpha(), 0.1f, 0.5f);
        Host.Run(0.2f);
        Assert.Equal("TitlePage", SceneManager.GetActiveScene().name);
        Host.Run(0.1f);
        Assert.Equal("LevelSelect", SceneManager.GetActiveScene().name);
        // The new scene fades in.
        Host.Run(0.6f);
        Assert.Equal(0, Alpha());
    }

    [Fact]
    public void LevelSelect()
    {
        // Level_002's target is lowered to 0.1 s so that a best time of about 0.6 s misses it; the
        // finally block puts the saved value back.
        float target = Scenes.LevelSet.Levels[1].TargetTime;
        Scenes.LevelSet.Levels[1].TargetTime = 0.1f;
        try
        {
            // Best times of about 0.6 s: Level_001 within its target (gold), Level_002 not (green).
            Play.Load("Level_001");
            Host.Run(1.5f);
            GameFlowManager.Instance.PauseMenu(false);
            GameFlowManager.Instance.DoTransition("Level_002");
            Host.Run(1.5f);
            GameFlowManager.Instance.PauseMenu(false);
            Transform gold = null;
            // keep_best_times is true so the best times recorded in the two runs above survive
            // into this load.
            Play.Load("LevelSelect", () =>
            {
                gold = Scenes.Make("Gold", null, typeof(LevelSelectGoldIfComplete)).transform;
                for (int i = 1; i <= 3; i++)
                {
                    Scenes.Make("1_" + i + "_Button", gold, typeof(Button));
                }
            }, true);
            Host.Step(1 / 60.0f);

            GameObject[] buttons = LevelButtons();
            Assert.Equal(new[] { "First Flight", "Second Flight" }, buttons.Select(b => b.transform.GetChild(0).GetComponent<Text>().text));
            Assert.Equal(new[] { "Level_001", "Level_002" }, buttons.Select(b => b.GetComponent<CallTransitionScript>().ExitName));
            // The two buttons are 23 units apart, starting at 40.
            Assert.Equal(new[] { 40f, 17f }, buttons.Select(b => b.transform.localPosition.y));
            Assert.Same(buttons[0], EventSystem.current.firstSelectedGameObject);
            Color yellow = new Color(0.8f, 0.8f, 0, 0.7f), green = new Color(0, 0.3f, 0, 0.7f);
            Assert.Equal(new[] { yellow, green }, buttons.Select(b => b.GetComponent<Button>().colors.normalColor));
            // The gold group's third button has no level with a best time behind it and stays
            // white.
            Assert.Equal(new[] { yellow, green, Color.white }, gold.gameObject.GetComponentsInChildren<Button>().Select(b => b.colors.normalColor));

            buttons[1].GetComponent<Button>().onClick.Invoke();
            Host.Step(1 / 60.0f);
            Assert.Equal("Level_002", SceneManager.GetActiveScene().name);
        }
        finally
        {
            Scenes.LevelSet.Levels[1].TargetTime = target;
        }
    }

    [Fact]
    public void MenuNavigationByStick()
    {
        Play.Load("LevelSelect");
        Host.Step(1 / 60.0f);
        GameObject[] buttons = LevelButtons();
        // Paused: the cooldown runs on unscaled time.
        Time.timeScale = 0;
        // With -0.6 held for 0.2 s the selection stays put, but -0.8 moves it in one frame, so the
        // move threshold lies between the two values.
        Host.SetAxis("VerticalMenu", -0.6f);
        Host.Run(0.2f);
        Assert.Same(buttons[0], EventSystem.current.currentSelectedGameObject);
        Host.SetAxis("VerticalMenu", -0.8f);
        Host.Step(1 / 60.0f);
        Assert.Same(buttons[1], EventSystem.current.currentSelectedGameObject);
        Host.SetAxis("VerticalMenu", 0.8f);
        // After a move, reversing the stick does nothing for 0.1 s and moves the selection by 0.2
        // s, which places the cooldown between those times.
        Host.Run(0.1f);
        Assert.Same(buttons[1], EventSystem.current.currentSelectedGameObject);
        Host.Run(0.1f);
        Assert.Same(buttons[0], EventSystem.current.currentSelectedGameObject);
        // With nothing selected the stick moves nothing and raises no error.
        EventSystem.current.firstSelectedGameObject = null;
        EventSystem.current.SetSelectedGameObject(null);
        // Error output is captured in a StringWriter while the stick is held and restored before
        // the check, so any error that is written fails the test.
        System.IO.TextWriter stderr = System.Console.Error;
        var errors = new System.IO.StringWriter();
        System.Console.SetError(errors);
        Host.Run(0.2f);
        System.Console.SetError(stderr);
        Assert.Equal("", errors.ToString());
    }

    [Fact]
    public void HelpText()
    {
        Play.Load("TitlePage");
        string text = Play.Find<Text>("HelpText").text;
        Assert.StartsWith("CONTROLS", text);
        // TrimEnd lets trailing whitespace pass; DataPath is the temporary persistent data path
        // that Play sets up.
        Assert.EndsWith("kept in " + Play.DataPath, text.TrimEnd());
    }
}
