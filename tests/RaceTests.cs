/*
 * Runs the race scene using the pad, direct rigidbody placement and key presses. It checks
 * throttle, braking, the speed cap, the rival's path following, distance measuring and insults,
 * coin pickup, the kill-plane respawn, lap counting, finishing and the pause menu. The base
 * constructor resets shared state, and then this constructor loads the race and finds both cars by
 * name. The helpers move the player by setting its rigidbody position and stepping frames, so
 * triggers at the coin and finish positions fire without real driving.
 */
using System.Linq;
using Barmetler.RoadSystem;
using TMPro;
using UnityEngine;
using Xunit;

// The race as the game builds it: the player's car at x 6, the rival's at x 3, both facing +x
// along the first straight (z 0); the finish line at the origin; coins at x 20, 30 and 40.
public class RaceTests : GameTest
{
    readonly Rigidbody player, rival;

    public RaceTests() {
        // The base constructor has already cleared the loop, so the race loads into an empty
        // scene.
        Scenes.Race();
        player = Find<Rigidbody>("Player");
        rival = Find<Rigidbody>("Rival");
    }

    /// <summary>
    /// The player jumps to the first coin at x 20 and back to its start at x 6, with two frames at
    /// each spot.
    /// </summary>
    void TouchTheFirstCoin() {
        player.position = new Vector3(20, 0, 0);
        Frames(2);
        player.position = new Vector3(6, 0, 0);
        Frames(2);
    }

    /// <summary>
    /// Starting 2 behind the line at 10 units/s, 20 frames (one third of a second) cover about 3.3
    /// units, enough to cross.
    /// </summary>
    void CrossTheFinish() {
        player.position = new Vector3(-2, 0, 0);
        player.velocity = Vector3.right * 10;
        Frames(20);
    }

    [Fact]
    public void PadThrottleSteersAndAJumpWaitsUntilTheCarIsGrounded() {
        pad.SetAxis("MoveVertical", 1);
        Frames(60);
        // From x 6, one second at full throttle moves the car 6 to 14 units.
        Assert.InRange(player.position.x, 12, 20);
        pad.SetAxis("MoveHorizontal", 1);
        Frames(15);
        // Steering right turns the car's forward direction toward -z.
        Assert.True(player.transform.forward.z < -.1f);

        // Lifted 2 units, the car is airborne. After one frame it is still falling, so the jump
        // has not fired, and it rises faster than 5 only after landing.
        player.position += Vector3.up * 2;
        pad.PressButton("Jump");
        Frames(1);
        Assert.True(player.velocity.y < 0);
        float rise = 0;
        for(int i = 0; i < 30; i++) {
            Frames(1);
            rise = System.Math.Max(rise, player.velocity.y);
        }
        Assert.True(rise > 5);
    }

    [Theory]
    [InlineData(10f, 4f)]
    [InlineData(-10f, 30f)]
    public void ReverseThrottleBrakesWithReverseAccelOnlyAgainstForwardMotion(float speed, float accel) {
        Frames(1);
        pad.SetAxis("MoveVertical", -1);
        Frames(1);
        player.velocity = Vector3.right * speed;
        Frames(1, .02f);
        // Expected value: subtract accel × 0.02, then divide by (1 + drag × 0.02). Moving forward
        // at 10 uses 4, giving (10 − 0.08); moving backward at −10 uses 30, giving (−10 − 0.6).
        Assert.Equal((speed - accel * .02f) / (1 + player.drag * .02f), player.velocity.x, 3);
    }

    [Fact]
    public void SpeedIsCappedAtMaxSpeed() {
        Frames(1);
        player.velocity = Vector3.right * 100;
        Frames(1, .02f);
        // A speed of 100 is clamped to 50 and then reduced by one step of drag.
        Assert.Equal(50 / (1 + player.drag * .02f), player.velocity.magnitude, 3);
    }

    [Fact]
    public void RivalFollowsTheRoadAroundAndOnPastTheFinish() {
        var path = Object.FindObjectOfType<Road>().GetEvenlySpacedPoints(.5f);
        var racer = rival.GetComponent<Racer>();
        // For up to 3000 frames (50 s) while on lap 1, the rival must stay within 0.5 of the road
        // sampled every 0.5.
        for(int i = 0; i < 3000 && racer.lappe == 1; i++) {
            Frames(1);
            Assert.True(path.Min(p => Vector3.Distance(p.position, rival.position)) < .5f);
        }
        Assert.Equal(2, racer.lappe);
        Frames(60);
        // One second after the lap changes, the rival is on the first straight beyond the finish.
        Assert.InRange(rival.position.x, 5, 40);

        rival.GetComponent<AICar>().rampCorrection = true;
        rival.position += Vector3.up * 2;
        Frames(30);
        // With ramp correction on, a rival lifted 2 units is back below 1 within half a second.
        Assert.True(rival.position.y < 1);
    }

    [Fact]
    public void RivalMeasuresThePathDistanceForwardToThePlayerCountingLaps() {
        Frames(1);
        var ai = rival.GetComponent<AICar>();
        var path = Object.FindObjectOfType<Road>().GetEvenlySpacedPoints(ai.distance);
        // Sampling at the AI's own spacing and adding the wrap from the last point to the first
        // gives one lap's length.
        float lap = path.Select((p, i) => Vector3.Distance(p.position, path[(i + 1) % path.Length].position)).Sum();
        rival.position = new Vector3(10, 0, 0);
        player.position = new Vector3(30, 0, 0);
        // Rival at x 10 and player at x 30 on the same straight are about 20 apart.
        Assert.InRange(ai.GetDistanceToTarget(), 19.5f, 20.5f);
        player.position = new Vector3(5, 0, 0);
        // A player behind the rival on the same lap gives −1.
        Assert.Equal(-1, ai.GetDistanceToTarget());
        player.GetComponent<Racer>().lappe = 2;
        // A player one lap ahead at x 5 is a lap less 5 forward.
        Assert.InRange(ai.GetDistanceToTarget(), lap - 5.5f, lap - 4.5f);
        rival.GetComponent<Racer>().lappe = 3;
        player.position = new Vector3(30, 0, 0);
        // The rival is now a lap ahead, so the player counts as behind again.
        Assert.Equal(-1, ai.GetDistanceToTarget());
    }

    [Fact]
    public void RivalInsultsWhenItOvertakesAtMostOnceIn3Seconds() {
        var ai = rival.GetComponent<AICar>();
        var insult = rival.GetComponent<Insult>().audio;
        // With the player placed far ahead, the rival passes it within 600 frames (10 s) and
        // insults; −1 confirms the player is now behind.
        player.position = new Vector3(70, 0, 20);
        for(int i = 0; i < 600 && !insult.isPlaying; i++) {
            Frames(1);
        }
        Assert.True(insult.isPlaying);
        Assert.Equal(-1, ai.GetDistanceToTarget());
        insult.Stop();

        // A second pass one second later is inside the 3-second window, so no insult plays.
        player.position = rival.position + rival.transform.forward * 2;
        Frames(60);
        Assert.Equal(-1, ai.GetDistanceToTarget());
        Assert.False(insult.isPlaying);
    }

    [Fact]
    public void PlayerCountsACoinOnceAndItsPitchRisesWithTheCoins() {
        RaceManager.totalCoinCount = 12;
        var coin = GameObject.Find("Coin");
        Frames(1);
        TouchTheFirstCoin();
        TouchTheFirstCoin();
        // Touching the coin twice counts it once and frees its rigidbody constraints.
        Assert.Equal(1, Object.FindObjectOfType<RaceManager>().coinCount);
        Assert.Equal(RigidbodyConstraints.None, coin.GetComponent<Rigidbody>().constraints);
        Assert.Equal(1.25f, coin.GetComponent<AudioSource>().pitch, 4);
    }

    [Fact]
    public void PlayerFallingOntoTheKillPlaneIsPutOneAboveTheNearestRoadPoint() {
        Frames(1);
        // Placed below the road at y −10, the player falls onto the kill plane and ends 1 above
        // the road point (30, 0, 0).
        player.position = new Vector3(31, -10, 15);
        for(int i = 0; i < 120 && player.position.y < 0; i++) {
            Frames(1, .02f);
        }
        Assert.InRange(Vector3.Distance(new Vector3(30, 1, 0), player.position), 0, .01f);
    }

    [Fact]
    public void FinishLineAndCheatKeysCountLapsOnTheLapTexts() {
        var playerLaps = Find<TextMeshProUGUI>("Player Laps");
        var rivalLaps = Find<TextMeshProUGUI>("Rival Laps");
        Frames(1);
        CrossTheFinish();
        // One crossing moves the player from lap 1 to 2.
        Assert.Equal("2/3", playerLaps.text);
        // Equals and minus raise and lower the player's lap; 0 and 9 raise and lower the rival's
        // from 1.
        foreach(var (key, text, expected) in new[] { (KeyCode.Equals, playerLaps, "3/3"), (KeyCode.Minus, playerLaps, "2/3"), (KeyCode.Alpha0, rivalLaps, "2/3"), (KeyCode.Alpha9, rivalLaps, "1/3") }) {
            Input.Press(key);
            Frames(1);
            Assert.Equal(expected, text.text);
        }
    }

    [Fact]
    public void CrossingTheFinishPastTheLastLapBanksTheCoinsAndLoadsTheEnding() {
        RaceManager.totalCoinCount = 5;
        Frames(1);
        TouchTheFirstCoin();
        player.GetComponent<Racer>().lappe = 3;
        CrossTheFinish();
        // The 5 stored coins plus the 1 collected make 6 once the player crosses after lap 3.
        Assert.Equal(6, RaceManager.totalCoinCount);
        Assert.NotNull(Object.FindObjectOfType<EndingController>());
    }

    [Fact]
    public void EscapePausesDrivingAndSlidersSetTheMixerInDecibels() {
        PlayerPrefs.SetFloat("MusicVolume", .5f);
        var pause = Object.FindObjectOfType<PauseManager>();
        Frames(1);
        Assert.Equal(1, pause.sfxSlider.value);
        pause.mixer.GetFloat("MusicVolume", out float music);
        // A saved music volume of 0.5 becomes 20·log10(0.5) ≈ −6.02 dB; the SFX slider defaults to
        // 1 because the preferences were cleared.
        Assert.Equal(-6.02f, music, 2);

        Input.Press(KeyCode.Escape);
        Frames(1);
        Assert.True(pause.paused.activeSelf);
        // Escape sets time scale to 0 and disables player input.
        Assert.Equal(0, Time.timeScale);
        Assert.False(pause.playerInput.enabled);
        pause.sfxSlider.value = 0;
        Frames(1);
        pause.mixer.GetFloat("SFXVolume", out float sfx);
        // A slider value of 0 maps to −80 dB instead of negative infinity and is saved to
        // preferences.
        Assert.Equal(-80, sfx);
        Assert.Equal(0, PlayerPrefs.GetFloat("SFXVolume", 1));

        Input.Press(KeyCode.Escape);
        Frames(1);
        // A second Escape restores time and input.
        Assert.Equal(1, Time.timeScale);
        Assert.True(pause.playerInput.enabled);
    }
}
