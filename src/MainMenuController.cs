/*
 * Menu flow as a small state machine: splash, then player input after W is pressed, then rival
 * input after the first Done button. The second Done button stores both names and desires as
 * Dialogue System Lua data, which EndingController reads later, and loads the next scene by build
 * index.
 */
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour
{
    public GameObject splashScreen;
    public GameObject playerInputScreen;
    public GameObject rivalInputScreen;

    public TMP_InputField playerNameInput, playerDesireInput;
    public Button playerInputDone;

    public TMP_InputField rivalNameInput, rivalDesireInput;
    public Button rivalInputDone;

    public SceneReference nextScene;

    /// <summary>
    /// Starts as None; Start moves it to Splash.
    /// </summary>
    State state = State.None;

    private void Start() {
        SetState(State.Splash);

        playerInputDone.onClick.AddListener(OnPlayerInputDone);
        rivalInputDone.onClick.AddListener(OnRivalInputDone);
    }

    private void Update() {
        if(state == State.Splash && Input.GetKeyDown(KeyCode.W)) {
            SetState(State.PlayerInput);
        }
    }

    void OnPlayerInputDone() {
        SetState(State.RivalInput);
    }

    void OnRivalInputDone() {
        DialogueLua.SetActorField("Player", "Display Name", playerNameInput.text);
        DialogueLua.SetVariable("PlayerDesire", playerDesireInput.text);
        DialogueLua.SetActorField("Rival", "Display Name", rivalNameInput.text);
        DialogueLua.SetVariable("RivalDesire", rivalDesireInput.text);

        SceneManager.LoadScene(nextScene.BuildIndex);
    }

    /// <summary>
    /// Exactly one screen is active for Splash, PlayerInput or RivalInput; None hides all three.
    /// </summary>
    void SetState(State state) {
        this.state = state;
        splashScreen.SetActive(state == State.Splash);
        playerInputScreen.SetActive(state == State.PlayerInput);
        rivalInputScreen.SetActive(state == State.RivalInput);
    }

    public enum State { None, Splash, PlayerInput, RivalInput }
}
