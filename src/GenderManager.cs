using UnityEngine;

/// <summary>
/// The gender the player chose, kept on the device. A new player has none.
/// </summary>
public class GenderManager : MonoBehaviour
{
    public static GenderManager instance;

    public bool HasGender
    {
        get { return PlayerPrefs.HasKey("gender"); }
    }

    void Awake()
    {
        instance = this;
    }
}
