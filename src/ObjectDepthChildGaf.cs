using UnityEngine;

/// <summary>
/// Puts a figure in the level's drawing order.
/// </summary>
public class ObjectDepthChildGaf : MonoBehaviour
{
    public void UpdateOrder(int order)
    {
        GetComponent<SpriteRenderer>().sortingOrder = order;
    }
}
