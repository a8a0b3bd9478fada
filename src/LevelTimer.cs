/*
 * Shows elapsed level time with two decimals. StartTimer has no effect while running; FinishTimer
 * stops the updates, leaving the last value shown in green; ResetTimer stops the timer and puts
 * back the white "0.00".
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelTimer : MonoBehaviour
{
    [SerializeField] private Text text;

    private float startTime;
    private bool isRunning;

    private void Start() {
        text.text = "0.00";
    }

    public void StartTimer() {
        if(!isRunning) {
            startTime = Time.time;
            isRunning = true;
            text.color = Color.white;
        }
    }

    public void FinishTimer() {
        if(isRunning) {
            isRunning = false;

            text.color = Color.green;
        }
    }

    public void ResetTimer() {
        isRunning = false;

        text.text = "0.00";
        text.color = Color.white;
    }

    public void Update() {
        if(isRunning) {
            // Recomputed from startTime each frame, so it follows Time.time and pauses along with
            // timeScale.
            text.text = string.Format("{0:0.00}", Time.time - startTime);
        }
    }
}
