using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshProUGUI))]
public class LappeCountText : MonoBehaviour
{
    TextMeshProUGUI text;
    public Racer racer;
    // Start is called before the first frame update
    void Start()
    {
        text = GetComponent<TextMeshProUGUI>();
        racer.OnLappeChanged += OnLappeChanged;
    }

    void OnLappeChanged(Racer racer) {
        // 1 based.
        text.text = $"{racer.lappe}/{racer.maxLappe}";
    } 
}
