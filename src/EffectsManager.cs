using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Named values handed to an effect, such as the money an effect shows.
/// </summary>
public class Parameters
{
    public readonly Dictionary<string, object> values = new Dictionary<string, object>();

    public Parameters AddInt(string key, int value)
    {
        values[key] = value;
        return this;
    }
}

/// <summary>
/// Plays the game's effects where they are asked. Each effect is an object named after its id that
/// goes after a second.
/// </summary>
public class EffectsManager : MonoBehaviour
{
    public static EffectsManager instance;

    void Awake()
    {
        instance = this;
    }

    public GameObject AddEffect(EnumConfig.EffectId effect_id, Vector3 position)
    {
        var effect = new GameObject(effect_id.ToString());
        effect.transform.SetParent(transform, false);
        effect.transform.position = position;
        Destroy(effect, 1.0f);
        return effect;
    }

    /// <summary>
    /// A burst of count particles.
    /// </summary>
    public void Emit(EnumConfig.EffectId effect_id, int count, Vector3 position)
    {
        AddEffect(effect_id, position).AddComponent<ParticleSystem>().Emit(count);
    }

    /// <summary>
    /// The effect shows its values: a money effect of 7 shows "+7".
    /// </summary>
    public void AddEffectWithParameters(EnumConfig.EffectId effect_id, Parameters parameters, Vector3 position)
    {
        AddEffect(effect_id, position).AddComponent<TextMeshProUGUI>().text = "+" + string.Join(" +", parameters.values.Values);
    }
}
