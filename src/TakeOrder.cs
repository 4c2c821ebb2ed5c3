using UnityEngine;

/// <summary>
/// Takes the customers' orders; none are taken while IS_ENABLED is off, as in a tutorial before the
/// step that opens them.
/// </summary>
public class TakeOrder : MonoBehaviour
{
    public static bool IS_ENABLED = true;
}
