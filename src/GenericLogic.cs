using UnityEngine;

/// <summary>
/// What every level's rules share: onGameStop is raised when the level ends, with the reason
/// ("timeout" when its time runs out).
/// </summary>
public class GenericLogic : MonoBehaviour
{
    public delegate void OnGameStop(string code);

    public static event OnGameStop onGameStop;

    protected static void RaiseGameStop(string code)
    {
        if (onGameStop != null)
        {
            onGameStop(code);
        }
    }
}
