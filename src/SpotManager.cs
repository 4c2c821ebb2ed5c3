using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SpotLevelDTO
{
    public int id;
    // Prices by stage, indexed by StageId; 0 where that currency isn't asked.
    public float[] cost_coins;
    public float[] cost_gems;

    public float GetCostCoins(EnumConfig.StageId stage_id)
    {
        return cost_coins[(int)stage_id];
    }

    public float GetCostGems(EnumConfig.StageId stage_id)
    {
        return cost_gems[(int)stage_id];
    }
}

[System.Serializable]
public class SpotDTO
{
    public EnumConfig.SpotId spot_id;
    public List<SpotLevelDTO> levels;
    // The level reached in each stage, indexed by StageId.
    public int[] stage_levels;

    public int GetLevel(EnumConfig.StageId stage_id)
    {
        return stage_levels[(int)stage_id];
    }

    /// <summary>
    /// Null past the top level.
    /// </summary>
    public SpotLevelDTO GetLevelData(int level)
    {
        return level < levels.Count ? levels[level] : null;
    }
}

/// <summary>
/// The spots that are upgraded level by level in each stage, such as the decor (beauty).
/// </summary>
public class SpotManager : MonoBehaviour
{
    public static SpotManager instance;

    void Awake()
    {
        instance = this;
    }

    public SpotDTO GetItem(EnumConfig.SpotId spot_id)
    {
        return SaveManager.instance.data.spots.Find(s => s.spot_id == spot_id);
    }

    /// <summary>
    /// Raises a stage's spot to the level with that id. Only the next level can be taken.
    /// </summary>
    public bool Upgrade(int level_id, EnumConfig.StageId stage_id)
    {
        foreach (var spot in SaveManager.instance.data.spots)
        {
            int level = spot.levels.FindIndex(l => l.id == level_id);
            if (level >= 0 && level == spot.GetLevel(stage_id) + 1)
            {
                spot.stage_levels[(int)stage_id] = level;
                return true;
            }
        }
        return false;
    }
}
