using UnityEngine;

/// <summary>
/// The level's run: it starts with the scene and stops when game_time runs out, or on StopGame.
/// takings is the money the level has made.
/// </summary>
public class GameLogic : GenericLogic
{
    public static GameLogic instance;

    public float game_time = 120;
    public float time_left;
    public int takings;

    public bool IsRunning { get; private set; }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        time_left = game_time;
        IsRunning = true;
    }

    void Update()
    {
        if (!IsRunning)
        {
            return;
        }

        time_left -= Time.deltaTime;
        if (time_left <= 0)
        {
            StopGame("timeout");
        }
    }

    public void StopGame(string code)
    {
        IsRunning = false;
        RaiseGameStop(code);
    }

    public void CollectOther(int amount)
    {
        takings += amount;
    }
}
