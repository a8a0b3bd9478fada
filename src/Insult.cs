/*
 * Plays a clip when the attached AICar passes its target, shown by GetDistanceToTarget going from
 * zero or more to negative between physics steps. Plays are at least 3 seconds apart, and since
 * lastPlayTime starts at 0, none happen in the first 3 seconds after the level loads.
 */
using UnityEngine;


[RequireComponent(typeof(AICar))]
public class Insult : MonoBehaviour
{
    public AudioSource audio;
    
    private AICar aiCar;
    private float oldDistanceToTarget;
    private float lastPlayTime;

    void Start()
    {
        aiCar = GetComponent<AICar>();
    }

    void FixedUpdate() {
        
        float distanceToTarget = aiCar.GetDistanceToTarget();

        if(oldDistanceToTarget >= 0f && distanceToTarget < 0f && Time.timeSinceLevelLoad - lastPlayTime > 3f) {
            audio.Play();
            lastPlayTime = Time.timeSinceLevelLoad;
        }

        oldDistanceToTarget = distanceToTarget;

    }
}
