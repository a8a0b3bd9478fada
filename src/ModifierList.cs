using System.Collections.Generic;

/// <summary>
/// A product of multipliers, 1 when empty. Each factor is kept, so one of 0 can be taken out again.
/// </summary>
public class ModifierList
{
    private readonly List<float> multipliers = new List<float>();

    public void MultiplyMultiplier(float multiplier) {
        multipliers.Add(multiplier);
    }

    public void UnmultiplyMultiplier(float multiplier) {
        multipliers.Remove(multiplier);
    }

    public float GetValue() {
        float value = 1f;
        foreach(var multiplier in multipliers) {
            value *= multiplier;
        }
        return value;
    }

    public void Clear() {
        multipliers.Clear();
    }
}
