/*
 * Spins a coin with constant torque each physics step. On its first collision with a Player-layer
 * object it frees the Rigidbody's constraints, adds one to the RaceManager coin count when one
 * exists, and plays its sound at a pitch that rises with the coins collected.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(AudioSource))]
public class Coin : MonoBehaviour
{
    public float torqueAmount, maxPitch = 1.5f;
    private Rigidbody rb;
    private AudioSource audioSource;
    /// <summary>
    /// Set on the first player hit, so later hits do nothing.
    /// </summary>
    private bool touched = false;

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
        audioSource = GetComponent<AudioSource>();
    }

    private void OnCollisionEnter(Collision collision)
    {
        if(!touched && collision.collider.gameObject.layer == LayerMask.NameToLayer("Player")) {
            rb.constraints = RigidbodyConstraints.None;

            var raceManager = FindObjectOfType<RaceManager>();

            // Why do we have 2 coin counters
            if(raceManager != null) {
                raceManager.coinCount++;
            }

            touched = true;
            int raceCoins = raceManager != null ? raceManager.coinCount : 0;
            // Pitch rises linearly from 1 toward maxPitch as the counts approach COINS_IN_GAME: 0
            // total and 13 race coins out of 26 with maxPitch 1.5 gives 1 + 0.5 * 0.5 = 1.25.
            audioSource.pitch = 1 + ((RaceManager.totalCoinCount + raceCoins) / (float)EndingController.COINS_IN_GAME) * (maxPitch - 1);
            audioSource.Play();
        }
    }

    private void FixedUpdate()
    {
        rb.AddTorque(Vector3.up * torqueAmount);
    }
}
