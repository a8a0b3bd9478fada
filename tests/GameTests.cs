/*
 * Drives the game's menu, ending, level timer, character time, mantle detection and failsafe one
 * frame at a time, then checks scene objects and dialogue variables. GameTest's constructor resets
 * static state before every test: it clears the player loop, sets time scale to 1, deletes saved
 * preferences, zeroes the pad's two movement axes and restores the scene build list. Frames then
 * advances the loop by a fixed step. Tests run one at a time because all of this state is static
 * and shared.
 */
using System.Reflection;
using PixelCrushers.DialogueSystem;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty scene and an idle pad, with the game's scenes in the build list.
public abstract class GameTest
{
    /// <summary>
    /// One pad is shared by every test, so the constructor zeroes its axes to keep a value set in
    /// one test out of the next.
    /// </summary>
    protected static readonly Player pad = ReInput.players.GetPlayer(0);

    protected GameTest() {
        PlayerLoop.Clear();
        // A paused test leaves time scale at 0, and frames would not advance game time without
        // this reset.
        Time.timeScale = 1;
        // Saved volumes start from their defaults, so the SFX slider reads 1 in the pause test.
        PlayerPrefs.DeleteAll();
        pad.SetAxis("MoveVertical", 0);
        pad.SetAxis("MoveHorizontal", 0);
        SceneManager.scenesInBuild = Scenes.build;
    }

    /// <summary>
    /// At the default step, 60 frames make one second, so Frames(75) is 1.25 s.
    /// </summary>
    protected static void Frames(int count, float deltaTime = 1f / 60) {
        for(int i = 0; i < count; i++) {
            PlayerLoop.Frame(deltaTime);
        }
    }

    /// <summary>
    /// GameObject.Find returns null for an unknown name, so the chained call throws and the test
    /// fails at the lookup.
    /// </summary>
    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
}

public class GameTests : GameTest
{
    [Fact]
    public void MainMenuStoresBothEntriesAndLoadsTheRace() {
        Scenes.MainMenu();
        Frames(1);
        // No Player Input object exists yet; pressing W removes the splash.
        Assert.Null(GameObject.Find("Player Input"));
        Input.Press(KeyCode.W);
        Frames(1);
        Assert.Null(GameObject.Find("Splash"));
        // Each entry fills its fields and presses Done, then advances one frame so the press takes
        // effect.
        foreach(var (who, name, desire) in new[] { ("Player", "Ana", "to fly"), ("Rival", "Rex", "fame") }) {
            Find<TMP_InputField>(who + " Name").text = name;
            Find<TMP_InputField>(who + " Desire").text = desire;
            Find<Button>(who + " Done").onClick.Invoke();
            Frames(1);
        }
        Assert.Equal("Ana", DialogueLua.GetActorField("Player", "Display Name").asString);
        Assert.Equal("to fly", DialogueLua.GetVariable("PlayerDesire").asString);
        Assert.Equal("Rex", DialogueLua.GetActorField("Rival", "Display Name").asString);
        Assert.Equal("fame", DialogueLua.GetVariable("RivalDesire").asString);
        Assert.NotNull(Object.FindObjectOfType<RaceManager>());
    }

    [Theory]
    [InlineData(true, EndingController.COINS_IN_GAME, "instead, he found his real desire", true)]
    [InlineData(false, EndingController.COINS_IN_GAME - 1, "he raced forever", false)]
    public void EndingTellsTheRivalsFateAfterTheIntroAndQuitsAfterTheOutro(bool goodEnd, int coins, string rivalEnding, bool achievement) {
        DialogueLua.SetActorField("Rival", "Display Name", "Rex");
        DialogueLua.SetVariable("RivalDesire", "fame");
        DialogueLua.SetActorField("Player", "Display Name", "Ana");
        DialogueLua.SetVariable("GoodEnd", goodEnd);
        RaceManager.totalCoinCount = coins;
        bool quit = false;
        System.Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        Scenes.Ending();
        var ending = Object.FindObjectOfType<EndingController>();

        // 60 frames is one second and the extra content is still hidden; after 125 frames (about
        // 2.08 s) it is shown.
        Frames(60);
        Assert.False(ending.activateAfter.activeSelf);
        Frames(65);
        Assert.True(ending.activateAfter.activeSelf);
        Assert.Equal("Rex did not go on to fame", ending.rivalStuff.text);
        Assert.StartsWith(rivalEnding, ending.rivalEnding.text);
        Assert.Equal("you, Ana", ending.playerName.text);
        // Both the hidden achievement and the sound depend on the coin count; one coin short of
        // COINS_IN_GAME shows neither.
        Assert.Equal(achievement, ending.hiddenAchievement.activeSelf);
        Assert.Equal(achievement, ending.deeeng.isPlaying);

        ending.quitButton.onClick.Invoke();
        Frames(30);
        // Quitting happens after 30 frames (0.5 s) and no later than 61 frames (about 1.02 s).
        Assert.False(quit);
        Frames(31);
        // The handler is removed because the quitting event is static and would outlive this test.
        Application.quitting -= onQuit;
        Assert.True(quit);
    }

    [Fact]
    public void LevelTimerShowsElapsedTimeUntilFinishedAndResets() {
        var text = new GameObject("Timer").AddComponent<Text>();
        var timer = text.gameObject.AddComponent<LevelTimer>();
        // The text field is non-public, so it is assigned by reflection.
        typeof(LevelTimer).GetField("text", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(timer, text);
        Frames(1);
        timer.StartTimer();
        Frames(75);
        // 75 frames of 1/60 s give 1.25 s, shown with two decimals.
        Assert.Equal("1.25", text.text);
        timer.FinishTimer();
        Frames(30);
        // Once finished, 30 more frames leave the text unchanged.
        Assert.Equal("1.25", text.text);
        Assert.Equal(Color.green, text.color);
        timer.ResetTimer();
        Assert.Equal("0.00", text.text);
        Assert.Equal(Color.white, text.color);
    }

    [Fact]
    public void CharacterTimeScalesByBothMultipliersPausesAlongItsCurveAndResets() {
        var characterTime = new GameObject("Character").AddComponent<CharacterTime>();
        Frames(1);
        characterTime.characterTimeMultiplier.MultiplyMultiplier(.5f);
        CharacterTime.globalCharacterTimeMultiplier.MultiplyMultiplier(4);
        // Local 0.5 times global 4 gives 2, so this character's delta time doubles.
        Assert.Equal(Time.deltaTime * 2, characterTime.deltaTime);
        // The global multiplier is static, so it is undone right away.
        CharacterTime.globalCharacterTimeMultiplier.UnmultiplyMultiplier(4);

        // The local multiplier drops to 0. It is between 0.2 and 0.3 after half a second, and back
        // to the earlier 0.5 after 61 frames.
        characterTime.Pause(1f);
        Assert.Equal(0, characterTime.localMultiplier);
        Frames(30);
        Assert.InRange(characterTime.localMultiplier, .2f, .3f);
        Frames(31);
        Assert.Equal(.5f, characterTime.localMultiplier);

        ((IResettable)characterTime).OnReset();
        // The reset runs through the explicit interface and puts the multiplier back to 1 and time
        // back to 0.
        Assert.Equal(1, characterTime.multiplier);
        Assert.Equal(0, characterTime.time);
    }

    // A capsule facing a wall 1 ahead whose top is wallHeight high.
    [Theory]
    [InlineData(1.5f, 2f, true)]
    [InlineData(1.5f, -2f, false)]
    [InlineData(.1f, 2f, false)]
    public void MantleDetectorFindsALedgeWithinReachWhileMovingTowardIt(float wallHeight, float speed, bool available) {
        var wall = new GameObject("Wall").AddComponent<BoxCollider>();
        // A wall 1 wide, centred at x 1.5, has its near face at x 1; centring it at half height
        // puts its top at wallHeight.
        wall.transform.position = new Vector3(1.5f, wallHeight / 2, 0);
        wall.size = new Vector3(1, wallHeight, 4);
        var detector = new GameObject("Climber").AddComponent<MantleDetector>();
        detector.capsuleCollider = detector.gameObject.AddComponent<CapsuleCollider>();
        detector.capsuleCollider.center = Vector3.up;
        // A mask of -1 includes every layer.
        detector.layerMask = -1;
        detector.getLookDirection = () => Vector3.right;
        detector.getVelocity = () => Vector3.right * speed;

        Frames(1, .02f);

        // The ledge is found only when the wall is 1.5 tall and the climber moves toward it;
        // moving away or a 0.1-high wall finds none.
        Assert.Equal(available, detector.isMantleAvailable);
        if(available) {
            Assert.InRange(Vector3.Distance(new Vector3(1, 1.5f, 0), detector.ledgePoint), 0, 1e-4f);
            // The ledge is at the near face and top (1, 1.5); the end point is 0.6 farther onto
            // the wall.
            Assert.InRange(Vector3.Distance(new Vector3(1.6f, 1.5f, 0), detector.endPoint), 0, 1e-4f);
        }
    }

    [Fact]
    public void FailsaferEndsALoopAfter10000Checks() {
        var failsafer = new Failsafer();
        int checks = 0;
        while(failsafer.Check()) {
            checks++;
        }
        // Check returns true 10000 times and then false.
        Assert.Equal(10000, checks);
    }
}
