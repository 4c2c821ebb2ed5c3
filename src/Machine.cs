using UnityEngine;

/// <summary>
/// A machine of the level, with the product tip shown over it.
/// </summary>
public class Machine : MonoBehaviour
{
    // The machine's middle, from its position.
    public Vector3 center;
    public GameObject tip;

    public Vector3 GetCenter()
    {
        return center;
    }
}
