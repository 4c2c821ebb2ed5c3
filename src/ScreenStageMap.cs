using UnityEngine;

/// <summary>
/// The map screen.
/// </summary>
public class ScreenStageMap : MonoBehaviour
{
    public static ScreenStageMap instance;

    public StageMapWorld MapWorld;

    void Awake()
    {
        instance = this;
    }
}
