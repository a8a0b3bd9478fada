/*
 * Gives each object its own time scale: a local ModifierList multiplied by one static global list
 * shared by every instance. Update accumulates scaled time, and the delta properties scale Unity's
 * values by that product. Wait coroutines count elapsed time with it. Pause temporarily multiplies
 * a curve value into one of the lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Class to label localized slowdown
public class CharacterTime : MonoBehaviour, IResettable
{
    public ModifierList characterTimeMultiplier { get; private set; } = new ModifierList();
    /// <summary>
    /// Static, so a change here scales every CharacterTime at once.
    /// </summary>
    public static ModifierList globalCharacterTimeMultiplier { get; private set; } = new ModifierList();

    [SerializeField] private AnimationCurve defaultPauseCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    public float time { get; private set; }
    public float unscaledTime { get; private set; }

    /// <summary>
    /// Clears only the local list; the global list is left as it is.
    /// </summary>
    void IResettable.OnReset() {
        characterTimeMultiplier.Clear();
        time = 0f;
        unscaledTime = 0f;
    }

    private void Update() {
        time += deltaTime;
        unscaledTime += unscaledDeltaTime;
    }

    public float fixedDeltaTime {
        get {
            return (Time.fixedDeltaTime * multiplier);
        }
    }
    public float deltaTime {
        get {
            return (Time.deltaTime * multiplier);
        }
    }
    /// <summary>
    /// Still multiplied by the character multiplier; only Time.timeScale is left out.
    /// </summary>
    public float unscaledDeltaTime {
        get {
            return (Time.unscaledDeltaTime * multiplier);
        }
    }
    public float fixedUnscaledDeltaTime {
        get {
            return (Time.fixedUnscaledDeltaTime * multiplier);
        }
    }
    public float multiplier {
        get {
            return characterTimeMultiplier.GetValue() * globalCharacterTimeMultiplier.GetValue();
        }
    }

    public float localMultiplier {
        get {
            return characterTimeMultiplier.GetValue();
        }
    }

    /// <summary>
    /// Counts elapsed time using only the global multiplier. The test runs before the first yield,
    /// so zero or negative seconds finish without waiting a frame.
    /// </summary>
    public static IEnumerator WaitForSecondsGlobalCoroutine(float seconds) {
        for(float elapsed = 0; elapsed < seconds; elapsed += globalCharacterTimeMultiplier.GetValue() * Time.deltaTime) {
            yield return null;
        }
    }

    /// <summary>
    /// Yields before adding, so each frame's scaled delta counts after that frame has passed.
    /// </summary>
    public IEnumerator WaitForSecondsCoroutine(float seconds) {
        float elapsed = 0;

        while(elapsed < seconds) {

            yield return null;
            elapsed += deltaTime;
        }
    }

    public void Pause(float pauseTime) {
        Pause(pauseTime, defaultPauseCurve);
    }

    public void Pause(float pauseTime, AnimationCurve curve) {
        StartCoroutine(PauseCoroutine(pauseTime, curve));
    }

    /// <summary>
    /// Each frame the previous curve factor is divided out before the new one is applied, so the
    /// list ends unchanged.
    /// </summary>
    public IEnumerator PauseCoroutine(float pauseTime, AnimationCurve pauseCurve, bool global = false) {
        ModifierList multiplierList = global ? globalCharacterTimeMultiplier : characterTimeMultiplier;

        // unscaledTime won't work here because we ourselves modify our timeScale
        float startTime = Time.unscaledTime;
        // Negative value marks that no factor has been applied yet, so nothing is divided out on
        // the first pass.
        float lastMultiplier = -1f;
        while(Time.unscaledTime - startTime < pauseTime) {
            if(lastMultiplier >= 0f) {
                multiplierList.UnmultiplyMultiplier(lastMultiplier);
            }
            // The curve is sampled over the pause normalized to 0..1; with pauseTime 2 and 0.5 s
            // elapsed, t is 0.25, which the default linear curve turns into a 0.25 multiplier.
            lastMultiplier = pauseCurve.Evaluate((Time.unscaledTime - startTime) /pauseTime);
            multiplierList.MultiplyMultiplier(lastMultiplier);

            yield return null;
        }
        
        // Removes the last applied factor after the loop ends.
        if(lastMultiplier >= 0f) {
            multiplierList.UnmultiplyMultiplier(lastMultiplier);
        }
    }
}
