using UnityEngine;

/// <summary>
/// The curtain over the screens. Its GraphicRaycaster lets the map know when it covers the pointer.
/// </summary>
public class CurtainManager : MonoBehaviour
{
    public static CurtainManager instance;

    void Awake()
    {
        instance = this;
    }
}
