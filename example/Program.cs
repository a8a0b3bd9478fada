// The host: Unity's part, which builds the scenes and runs the player loop, and the player's part,
// which presses the keys and the pad. It plays the game through once and prints what a player
// would see, each line when it happens.
using System;
using Barmetler.RoadSystem;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Exactly four arguments are needed, the player's name and desire and then the rival's; any other
// count prints the usage line and ends with exit code 2.
if(args.Length != 4) {
    Console.WriteLine("usage: dotnet run --project example -- <player name> <player desire> <rival name> <rival desire>");
    return 2;
}

bool quit = false;
int frames = 0;
// The last loop waits on this flag, so the handler must be attached before the game can quit.
Application.quitting += () => quit = true;
// The build list is set before the first scene loads, so later loads by build index resolve
// against it.
SceneManager.scenesInBuild = Scenes.build;
Scenes.MainMenu();

Frame();
Console.WriteLine("menu: splash screen shown; W pressed");
Input.Press(KeyCode.W);
Frame();
foreach(var (who, name, desire) in new[] { ("Player", args[0], args[1]), ("Rival", args[2], args[3]) }) {
    Console.WriteLine($"menu: {who.ToLower()} input screen shown: name \"{name}\", desire \"{desire}\" typed; Done clicked");
    GameObject.Find(who + " Name").GetComponent<TMP_InputField>().text = name;
    GameObject.Find(who + " Desire").GetComponent<TMP_InputField>().text = desire;
    GameObject.Find(who + " Done").GetComponent<Button>().onClick.Invoke();
    Frame();
}

Console.WriteLine("race: started");
var pad = ReInput.players.GetPlayer(0);
var path = UnityEngine.Object.FindObjectOfType<Road>().GetEvenlySpacedPoints(1f);
var car = GameObject.Find("Player").transform;
var raceManager = UnityEngine.Object.FindObjectOfType<RaceManager>();
var pauseManager = UnityEngine.Object.FindObjectOfType<PauseManager>();
var insult = UnityEngine.Object.FindObjectOfType<Insult>().audio;
var lapTexts = new[] { GameObject.Find("Player Laps").GetComponent<TextMeshProUGUI>(), GameObject.Find("Rival Laps").GetComponent<TextMeshProUGUI>() };
// Racer counts laps from 1 with a maximum of 3, so starting at "1/3" means only a change of lap is
// printed.
var shownLaps = new[] { "1/3", "1/3" };
int coins = 0;
// NaN never equals any float, so the first volume read is always printed.
float shownVolume = float.NaN;
bool paused = false, drivingOff = false;
int raceFrame = 0;
// Seeding the last heading with the current one keeps the first turn rate near zero.
float lastYaw = Yaw(car.forward);
while(UnityEngine.Object.FindObjectOfType<EndingController>() == null) {
    raceFrame++;
    // The player's part: throttle held, steering toward the road 10 ahead of the nearest point,
    // against the turn already under way; once off the road to the right instead.
    int nearest = 0;
    for(int i = 1; i < path.Length; i++) {
        if(Vector3.Distance(path[i].position, car.position) < Vector3.Distance(path[nearest].position, car.position)) {
            nearest = i;
        }
    }
    // The modulo wraps the lookahead onto the circuit's start: with 500 points and nearest 495,
    // the target is point 5.
    var ahead = path[(nearest + 10) % path.Length].position - car.position;
    // IEEERemainder folds the heading change into -180..180, so a change from 179 to -179 reads as
    // 2 degrees, not -358; times 60 frames gives 120 degrees a second.
    float yaw = Yaw(car.forward), turnRate = (float)Math.IEEERemainder(yaw - lastYaw, 360) * 60;
    lastYaw = yaw;
    // The or-assignment latches driving off from frame 1500 on; only the return to the road clears
    // it.
    drivingOff |= raceFrame == 1500;
    pad.SetAxis("MoveVertical", 1);
    // Gains: each degree of heading error adds 0.09 and each degree a second of turn takes 0.022,
    // so an error of 10 with a turn of 20 gives 0.9 - 0.44 = 0.46.
    pad.SetAxis("MoveHorizontal", drivingOff ? .1f : Mathf.Clamp(.09f * (float)Math.IEEERemainder(Yaw(ahead) - yaw, 360) - .022f * turnRate, -1, 1));
    // Escape at 600 and again at 720 brackets the slider move at 660.
    if(raceFrame == 600 || raceFrame == 720) {
        Input.Press(KeyCode.Escape);
    }
    if(raceFrame == 660) {
        Console.WriteLine("race: SFX slider moved to 0.5");
        pauseManager.sfxSlider.value = .5f;
    }

    float carHeight = car.position.y;
    Frame();

    // A rise of more than 5 in one frame is taken as being put back on the road, so steering
    // returns to following the road.
    if(car.position.y > carHeight + 5) {
        Console.WriteLine($"race: fell onto the kill plane, put back on the road at {car.position}");
        drivingOff = false;
    }
    for(int i = 0; i < 2; i++) {
        if(lapTexts[i].text != shownLaps[i]) {
            shownLaps[i] = lapTexts[i].text;
            Console.WriteLine($"race: {(i == 0 ? "player" : "rival")} lap {shownLaps[i]}");
        }
    }
    if(raceManager.coinCount != coins) {
        coins = raceManager.coinCount;
        Console.WriteLine($"race: coin taken, {coins} this race");
    }
    if(insult.isPlaying) {
        Console.WriteLine("race: the rival overtakes and insults you");
        // Stopping the clip keeps a single insult from being reported on every following frame.
        insult.Stop();
    }
    if(pauseManager.paused.activeSelf != paused) {
        paused = pauseManager.paused.activeSelf;
        Console.WriteLine(paused ? $"race: paused (time scale {Time.timeScale})" : $"race: resumed (cursor {Cursor.lockState})");
    }
    pauseManager.mixer.GetFloat("SFXVolume", out float volume);
    if(volume != shownVolume) {
        shownVolume = volume;
        Console.WriteLine($"race: SFX volume {volume:0.00} dB");
    }
}
Console.WriteLine($"race: over; coins banked in all: {RaceManager.totalCoinCount}");

var ending = UnityEngine.Object.FindObjectOfType<EndingController>();
Console.WriteLine("ending: intro timeline plays");
Frame();
// The ending texts are read only once activateAfter is active.
while(!ending.activateAfter.activeSelf) {
    Frame();
}
Console.WriteLine($"ending: {ending.rivalStuff.text}");
Console.WriteLine($"ending: {ending.rivalEnding.text}");
Console.WriteLine($"ending: {ending.playerName.text}");
Console.WriteLine($"ending: {ending.playerDesire.text}");
Console.WriteLine($"ending: hidden achievement {(ending.hiddenAchievement.activeSelf ? "shown" : "hidden")}");
Console.WriteLine("ending: Quit clicked, outro timeline plays");
ending.quitButton.onClick.Invoke();
while(!quit) {
    Frame();
}
Console.WriteLine("quit");
return 0;

// Heading in degrees about the up axis, 0 along z.
float Yaw(Vector3 direction) => (float)(Math.Atan2(direction.x, direction.z) * 180 / Math.PI);

// One frame at 60 a second; a playthrough that goes on past ten minutes of them has gone wrong.
void Frame() {
    // 36000 frames is ten minutes at 60 a second; beyond that the run exits with code 1.
    if(++frames > 36000) {
        Console.WriteLine("the game did not end");
        Environment.Exit(1);
    }
    PlayerLoop.Frame();
}
