/*
 * Escape toggles the pause panel, sets timeScale to 0 or 1, and disables or enables PlayerInput to
 * match. Each frame, both slider values are saved to PlayerPrefs and sent to the mixer as
 * decibels.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class PauseManager : MonoBehaviour
{
    public PlayerInput playerInput;

    public GameObject paused;

    public Slider sfxSlider;
    public Slider musicSlider;

    public AudioMixer mixer;

    private void Start() {
        // Defaults to full volume when no value is saved.
        float sfxValue = PlayerPrefs.GetFloat("SFXVolume", 1);
        float musicValue = PlayerPrefs.GetFloat("MusicVolume", 1);

        this.sfxSlider.value = sfxValue;
        this.musicSlider.value = musicValue;

        this.paused.SetActive(false);
    }

    public void Update() {
        if(Input.GetKeyDown(KeyCode.Escape)) {
            paused.SetActive(!paused.activeSelf);

            Time.timeScale = paused.activeSelf ? 0 : 1;
            // Disabling PlayerInput runs its OnDisable, which zeroes car input and unlocks the
            // cursor.
            playerInput.enabled = !paused.activeSelf;
        }

        PlayerPrefs.SetFloat("SFXVolume", sfxSlider.value);
        mixer.SetFloat("SFXVolume", GetDB(sfxSlider.value));

        PlayerPrefs.SetFloat("MusicVolume", musicSlider.value);
        mixer.SetFloat("MusicVolume", GetDB(musicSlider.value));
    }

    // https://answers.unity.com/questions/1222133/set-audiomixer-volume-with-slider.html
    public float GetDB(float amplitude) {
        // Log10 of 0 is negative infinity, so silence is pinned to -80 dB; 1 gives 0 dB and 0.5
        // about -6 dB.
        if(amplitude == 0) {
            return -80;
        }
        return 20 * Mathf.Log10(amplitude);
    }
}
