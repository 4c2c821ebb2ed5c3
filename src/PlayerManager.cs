using UnityEngine;

/// <summary>
/// The player's waiter in the level.
/// </summary>
public class Player : MonoBehaviour
{
}

public class PlayerManager : MonoBehaviour
{
    public static PlayerManager instance;

    public Player Player;

    void Awake()
    {
        instance = this;
    }
}
