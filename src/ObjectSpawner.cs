using UnityEngine;

/// <summary>
/// Brings objects into the level at the gate, such as the customers (Consumer).
/// </summary>
public class ObjectSpawner : MonoBehaviour
{
    public static ObjectSpawner instance;

    public Transform gate;

    void Awake()
    {
        instance = this;
    }

    public GameObject Spawn(EnumConfig.ObjectSpawnerId spawner_id)
    {
        var obj = new GameObject(spawner_id.ToString());
        obj.transform.SetParent(transform, false);
        obj.transform.position = gate.position;
        return obj;
    }
}
