/*
 * Ending screen. It reads the player's and rival's names and desires and a GoodEnd flag from
 * Dialogue System Lua variables, fills the text fields, and shows one of two achievement objects
 * depending on the total coin count. It then plays the intro timeline; when that stops, it reveals
 * activateAfter. The quit button plays the outro timeline and quits the application when that
 * stops.
 */
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.UI;

public class EndingController : MonoBehaviour
{
    /// <summary>
    /// Compared with RaceManager.totalCoinCount here and used as the divisor in Coin's pitch
    /// formula.
    /// </summary>
    public const int COINS_IN_GAME = 26;

    public TextMeshProUGUI rivalStuff;
    public TextMeshProUGUI rivalEnding;
    public TextMeshProUGUI playerName;
    public TextMeshProUGUI playerDesire;
    public Button quitButton;

    public GameObject hiddenAchievement;
    public GameObject hiddenAchievementNot;


    public GameObject activateAfter;
    public AudioSource deeeng;

    public PlayableDirector inDirector;
    public PlayableDirector outDirector;

    PlayableDirector currentDirector;

    private void Start() {
        // These fields and variables are the ones MainMenuController.OnRivalInputDone writes.
        var rivalName = DialogueLua.GetActorField("Rival", "Display Name").asString;
        var rivalDesire = DialogueLua.GetVariable("RivalDesire").asString;
        var playerName = DialogueLua.GetActorField("Player", "Display Name").asString;
        var playerDesire = DialogueLua.GetVariable("PlayerDesire").asString;

        var isGood = DialogueLua.GetVariable("GoodEnd").asBool;

        this.rivalStuff.text = $"{rivalName} did not go on to {rivalDesire}";

        if(isGood) {
            this.rivalEnding.text = "instead, he found his real desire: working at a wolf sanctuary. he is very fulfilled to this day";
        } else {
            this.rivalEnding.text = "he raced forever, never achieving the fame he sought. he died unknown, buried in an unmarked grave";
        }

        this.playerName.text = $"you, {playerName}";
        this.playerDesire.text = playerDesire;

        quitButton.onClick.AddListener(OnQuit);

        var unlocked = RaceManager.totalCoinCount >= COINS_IN_GAME;

        hiddenAchievement.SetActive(unlocked);
        hiddenAchievementNot.SetActive(!unlocked);

        activateAfter.SetActive(false);

        Play(inDirector, OnInDirectorComplete);
    }

    private void Update() {
        // Editor-only skip: Stop raises the director's stopped event, so the completion handler
        // still runs.
        if(Application.isEditor && Input.GetKeyDown(KeyCode.Escape) && currentDirector != null) {
            currentDirector.Stop();
        }
    }

    void OnInDirectorComplete(PlayableDirector director) {
        activateAfter.SetActive(true);

        if(RaceManager.totalCoinCount >= COINS_IN_GAME) {
            deeeng.Play();
        }
    }

    void Play(PlayableDirector director, System.Action<PlayableDirector> onComplete) {
        currentDirector = director;
        // The handler is attached to stopped, so it runs when the timeline stops, whether it ends
        // on its own or through Stop.
        director.stopped += onComplete;
        director.Play();
    }

    void OnQuit() {
        Play(outDirector, OnOutDirectorComplete);
    }

    void OnOutDirectorComplete(PlayableDirector director) {
        Application.Quit();
    }
}
