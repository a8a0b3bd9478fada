using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Counts this race's coins and ends the race once the player has driven past its last lap.
/// </summary>
public class RaceManager : MonoBehaviour
{
    /// <summary>
    /// Coins banked over the whole game.
    /// </summary>
    public static int totalCoinCount;

    public int coinCount;

    public Racer player;
    public SceneReference nextScene;

    private void Start() {
        player.OnLappeChanged += OnLappeChanged;
    }

    void OnLappeChanged(Racer racer) {
        if(racer.lappe > racer.maxLappe) {
            totalCoinCount += coinCount;
            SceneManager.LoadScene(nextScene.BuildIndex);
        }
    }
}
