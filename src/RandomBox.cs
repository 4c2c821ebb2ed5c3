using UnityEngine;

/// <summary>
/// Draws true at the given chance. A seed other than 0 gives the box its own repeatable draws.
/// </summary>
public class RandomBox
{
    float chance;
    System.Random random;

    public RandomBox(float chance, int seed)
    {
        this.chance = chance;
        random = seed == 0 ? null : new System.Random(seed);
    }

    public bool Pick()
    {
        float value = random == null ? Random.value : (float)random.NextDouble();
        return value < chance;
    }
}
