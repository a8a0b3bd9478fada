using UnityEngine;

/// <summary>
/// Counts a car's laps: one each time the car enters the finish line, a trigger tagged "Finish".
/// </summary>
public class Racer : MonoBehaviour
{
    // 1 based.
    public int lappe = 1;
    public int maxLappe = 3;

    public System.Action<Racer> OnLappeChanged;

    private void OnTriggerEnter(Collider other) {
        if(other.gameObject.CompareTag("Finish")) {
            lappe++;
            OnLappeChanged?.Invoke(this);
        }
    }
}
