using UnityEngine;

public class MachineManager : MonoBehaviour
{
    public static MachineManager instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Shows the product tip over each machine that the player can poke now, and hides the others.
    /// </summary>
    public void ProductTipThis(Player player)
    {
        foreach (var machine in WorldIso.instance.GetComponentsInChildren<Machine>(true))
        {
            var poke = machine.GetComponent<Poke>();
            machine.tip.SetActive(player != null && poke != null && poke.IsPokeable);
        }
    }
}
