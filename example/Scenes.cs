/*
 * Builds the game's scenes in code: each builder creates GameObjects and sets on their components
 * the fields a scene file would hold, and every object it makes joins the current scene. build
 * holds the builders in build index order, and the menu's and the race manager's nextScene values
 * of 1 and 2 follow that order from menu to race to ending. Race lays out a circuit Road and gives
 * its RoadSystem to the kill plane and the AI car. Car adds a Racer to each car, and the player's
 * Racer goes to the RaceManager.
 */
using Barmetler.RoadSystem;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Playables;
using UnityEngine.UI;

/// <summary>
/// The game's three scenes, laid out as their scene files would be, with the fields that the
/// Inspector sets: build indexes 0 (main menu), 1 (race) and 2 (ending).
/// </summary>
public static class Scenes
{
    /// <summary>
    /// An entry's position is its build index, so reordering this array breaks the BuildIndex
    /// values set below.
    /// </summary>
    public static readonly System.Action[] build = { MainMenu, Race, Ending };

    public static void MainMenu() {
        var menu = Add<MainMenuController>("Main Menu");
        menu.splashScreen = new GameObject("Splash");
        menu.playerInputScreen = new GameObject("Player Input");
        menu.rivalInputScreen = new GameObject("Rival Input");
        menu.playerNameInput = Add<TMP_InputField>("Player Name");
        menu.playerDesireInput = Add<TMP_InputField>("Player Desire");
        menu.playerInputDone = Add<Button>("Player Done");
        menu.rivalNameInput = Add<TMP_InputField>("Rival Name");
        menu.rivalDesireInput = Add<TMP_InputField>("Rival Desire");
        menu.rivalInputDone = Add<Button>("Rival Done");
        menu.nextScene = new SceneReference { BuildIndex = 1 };
    }

    /// <summary>
    /// A circuit road 8 wide: for each side of a rectangle a straight, then a corner of radius 10,
    /// with ground boxes under the road only and a kill plane below. The finish line is across the
    /// road's first point, and both cars start just past it, facing along the road.
    /// </summary>
    public static void Race() {
        var road = Add<Road>("Road");
        var roadSystem = Add<RoadSystem>("Road System");
        roadSystem.Roads = new[] { road };
        // Each corner turns from sides[i] to sides[(i + 1) % 4], so after the fourth corner the
        // road heads along +x again.
        Vector3[] sides = { Vector3.right, Vector3.forward, -Vector3.right, -Vector3.forward };
        float[] lengths = { 60, 30, 60, 30 };
        var point = Vector3.zero;
        road.points.Add(point);
        for(int i = 0; i < 4; i++) {
            Vector3 side = sides[i], next = sides[(i + 1) % 4], start = point;
            point += side * lengths[i];
            // Controls at a third and two thirds keep the segment straight: for i = 0 the anchors
            // are at x = 0 and 60, with controls at 20 and 40.
            road.points.AddRange(new[] { start + side * lengths[i] / 3, point - side * lengths[i] / 3, point });

            // Along the straight and through both corners, out to the far edge of the next sides.
            var ground = Add<BoxCollider>("Ground");
            // For i = 0 the box is at (30, -0.5, 0) and measures 88 by 1 by 8, so x runs from -14
            // to 74 and its top is at road height 0.
            ground.transform.position = (start + point) / 2 + Vector3.down * .5f;
            ground.size = new Vector3(Mathf.Abs(side.x) * (lengths[i] + 20) + 8, 1, Mathf.Abs(side.z) * (lengths[i] + 20) + 8);

            var corner = point;
            // For i = 0 the corner runs from (60,0,0) to (70,0,10); after the fourth corner the
            // point is back at the origin, closing the circuit on its first anchor.
            point += (side + next) * 10;
            // 5.5 is close to 0.552 times the radius of 10, the control length at which a cubic
            // Bezier closely follows a quarter circle.
            road.points.AddRange(new[] { corner + side * 5.5f, point - next * 5.5f, point });
        }

        var killPlane = Add<KillPlane>("Kill Plane");
        killPlane.roadSystem = roadSystem;
        // The road's anchors span x from -10 to 70 and z from 0 to 50, so the box is centred 20
        // below the middle of the circuit.
        killPlane.transform.position = new Vector3(30, -20, 25);
        killPlane.gameObject.AddComponent<BoxCollider>().size = new Vector3(400, 2, 400);

        var finish = Add<BoxCollider>("Finish Line");
        finish.gameObject.tag = "Finish";
        finish.isTrigger = true;
        finish.center = Vector3.up;
        // Thin along the road's direction and 8 across to match its width; with center raised, it
        // spans heights 0 to 2.
        finish.size = new Vector3(.5f, 2, 8);

        foreach(float x in new[] { 20f, 30f, 40f }) {
            var coin = Add<Rigidbody>("Coin");
            coin.transform.position = new Vector3(x, .5f, 0);
            coin.constraints = RigidbodyConstraints.FreezeAll;
            coin.gameObject.AddComponent<BoxCollider>();
            coin.gameObject.AddComponent<AudioSource>();
            coin.gameObject.AddComponent<Coin>().torqueAmount = 1;
        }

        // x = 6 is past the finish line's x range of -0.25 to 0.25, so no lap is counted at the
        // start.
        var player = Car("Player", new Vector3(6, 0, -1.5f));
        player.gameObject.layer = LayerMask.NameToLayer("Player");
        player.drag = 1.5f;
        var car = player.gameObject.AddComponent<CarController>();
        car.theRB = player;
        car.forwardAccel = 30;
        car.sideDrag = 1500;
        car.turnStrength = car.zedRotDrag = 720;
        car.groundRayPoint = new GameObject("Ground Ray Point").transform;
        // The parent is set first, so the position set next is kept relative to the car, 0.25
        // above its bottom.
        car.groundRayPoint.parent = player.transform;
        car.groundRayPoint.position = player.position + Vector3.up * .25f;
        car.playerCamera = Add<CinemachineVirtualCamera>("Player Camera");
        player.gameObject.AddComponent<PlayerInput>();

        var rival = Car("Rival", new Vector3(3, 0, 0));
        rival.useGravity = false;
        var ai = rival.gameObject.AddComponent<AICar>();
        ai.currentRoadSystem = roadSystem;
        ai.rb = rival;
        ai.target = player.gameObject;
        rival.gameObject.AddComponent<Insult>().audio = rival.gameObject.AddComponent<AudioSource>();

        var raceManager = Add<RaceManager>("Race Manager");
        // With lappe starting at 1 and maxLappe at 3, the race ends when lappe reaches 4, on the
        // third crossing of the finish line.
        raceManager.player = player.GetComponent<Racer>();
        raceManager.nextScene = new SceneReference { BuildIndex = 2 };

        var pauseManager = Add<PauseManager>("Pause Manager");
        pauseManager.playerInput = player.GetComponent<PlayerInput>();
        pauseManager.paused = new GameObject("Paused");
        pauseManager.sfxSlider = Add<Slider>("SFX Slider");
        pauseManager.musicSlider = Add<Slider>("Music Slider");
        pauseManager.mixer = new AudioMixer();
    }

    public static void Ending() {
        var ending = Add<EndingController>("Ending");
        ending.rivalStuff = Add<TextMeshProUGUI>("Rival Stuff");
        ending.rivalEnding = Add<TextMeshProUGUI>("Rival Ending");
        ending.playerName = Add<TextMeshProUGUI>("Player Name");
        ending.playerDesire = Add<TextMeshProUGUI>("Player Desire");
        ending.quitButton = Add<Button>("Quit");
        ending.hiddenAchievement = new GameObject("Hidden Achievement");
        ending.hiddenAchievementNot = new GameObject("Hidden Achievement Not");
        ending.activateAfter = new GameObject("Content");
        ending.deeeng = Add<AudioSource>("Deeeng");
        ending.inDirector = Add<PlayableDirector>("Intro");
        ending.inDirector.duration = 2;
        ending.outDirector = Add<PlayableDirector>("Outro");
        ending.outDirector.duration = 1;
    }

    // A car body 1 across, its position at the bottom, with its lap count and lap text.
    static Rigidbody Car(string name, Vector3 position) {
        var rb = Add<Rigidbody>(name);
        rb.position = position;
        // Faces +x, the way the road leaves its first anchor.
        rb.rotation = Quaternion.LookRotation(Vector3.right);
        rb.gameObject.AddComponent<BoxCollider>().center = Vector3.up * .5f;
        var laps = Add<TextMeshProUGUI>(name + " Laps");
        laps.text = "1/3";
        laps.gameObject.AddComponent<LappeCountText>().racer = rb.gameObject.AddComponent<Racer>();
        return rb;
    }

    static T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();
}
