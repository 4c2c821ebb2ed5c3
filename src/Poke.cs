using UnityEngine;

/// <summary>
/// Where the player taps a machine; taps count only while IsPokeable.
/// </summary>
public class Poke : MonoBehaviour
{
    public bool IsPokeable { get; set; } = true;
}
