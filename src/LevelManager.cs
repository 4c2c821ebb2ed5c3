using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The restaurants (stages) and their levels. Stage is the stage chosen on the map, which the level
/// scene plays; onTick is raised every second. Each change of a stage's progress is saved.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public static LevelManager instance;

    public EnumConfig.StageId Stage { get; set; }

    public event System.Action onTick;

    TimeTrigger trigger_tick = new TimeTrigger(1, 1);

    [System.Serializable]
    public class LevelDTO
    {
        public EnumConfig.GameModeId game_mode;
        public int stars;
    }

    [System.Serializable]
    public class StageDTO
    {
        public enum StageStatus { Open, Closed, Building, Opening }

        public EnumConfig.StageId stage_id;
        public BalanceManager.CurrencySTO unlock_price;
        public BalanceManager.CurrencySTO accel_price;
        public EnumConfig.SpotId beauty_id;
        public EnumConfig.RecollectId recollect_id;
        // Seconds from Build until the stage can open.
        public float build_time;
        public List<LevelDTO> levels;

        // Progress: build_end is 0 until Build, then the wall-clock millisecond when building ends.
        public bool is_open;
        public long build_end;

        /// <summary>
        /// Closed until Build, Building while GetETA() is above 0, then Opening until Open.
        /// </summary>
        public StageStatus GetStatus
        {
            get
            {
                if (is_open)
                {
                    return StageStatus.Open;
                }
                if (build_end == 0)
                {
                    return StageStatus.Closed;
                }
                return GetETA() > 0 ? StageStatus.Building : StageStatus.Opening;
            }
        }

        /// <summary>
        /// Seconds left of building, by the wall clock.
        /// </summary>
        public float GetETA()
        {
            return Mathf.Max(0, (build_end - TimeUtils.Now()) / 1000f);
        }

        public void Build()
        {
            build_end = TimeUtils.Now() + (long)(build_time * 1000);
            SaveManager.instance.Save();
        }

        public void Accelerate()
        {
            build_end = TimeUtils.Now();
            SaveManager.instance.Save();
        }

        /// <summary>
        /// The stage opens and its piggy starts filling.
        /// </summary>
        public void Open()
        {
            is_open = true;
            RecollectManager.instance.GetRecollect(recollect_id).Enable();
            SaveManager.instance.Save();
        }

        /// <summary>
        /// The piggy takes the level of the stage's beauty.
        /// </summary>
        public void UpdateBeauty()
        {
            RecollectManager.instance.GetRecollect(recollect_id).level = SpotManager.instance.GetItem(beauty_id).GetLevel(stage_id);
            SaveManager.instance.Save();
        }

        public int GetCurrentStars()
        {
            int stars = 0;
            for (int i = 0; i < levels.Count; i++)
            {
                stars += levels[i].stars;
            }
            return stars;
        }

        /// <summary>
        /// Three stars a level.
        /// </summary>
        public int GetTotalStars()
        {
            return levels.Count * 3;
        }

        /// <summary>
        /// -1 is the level being played: the first without stars, or the last once all have some.
        /// </summary>
        public LevelDTO GetLevel(int index)
        {
            if (index == -1)
            {
                return levels.Find(l => l.stars == 0) ?? levels[levels.Count - 1];
            }
            return levels[index];
        }
    }

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (trigger_tick.Update(Time.deltaTime) && onTick != null)
        {
            onTick();
        }
    }

    /// <summary>
    /// None gives the stage being played (Stage).
    /// </summary>
    public StageDTO GetStage(EnumConfig.StageId stage_id)
    {
        if (stage_id == EnumConfig.StageId.None)
        {
            stage_id = Stage;
        }
        return SaveManager.instance.data.stages.Find(s => s.stage_id == stage_id);
    }
}
