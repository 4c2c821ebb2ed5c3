using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The level's world, with its spots by name: "spot-coffee" is the spot where the coffee machine
/// stands.
/// </summary>
public class WorldIso : MonoBehaviour
{
    public static WorldIso instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The object standing on the spot of that name, or null.
    /// </summary>
    public GameObject GetObject(string spot_name)
    {
        var child = GetComponentsInChildren<ObjectSpot.ObjectSpotChild>(true).FirstOrDefault(c => c.spot != null && c.spot.name == spot_name);
        return child == null ? null : child.gameObject;
    }

    public Machine GetMachine(string spot_name)
    {
        var obj = GetObject(spot_name);
        return obj == null ? null : obj.GetComponent<Machine>();
    }

    public Poke GetPoke(string spot_name)
    {
        var obj = GetObject(spot_name);
        return obj == null ? null : obj.GetComponent<Poke>();
    }

    public List<Poke> GetPokes()
    {
        return new List<Poke>(GetComponentsInChildren<Poke>(true));
    }
}
