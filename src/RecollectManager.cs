using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The piggies: each open stage earns money by the wall clock, up to its level's maximum, until it
/// is collected. onTick is raised every second.
/// </summary>
public class RecollectManager : MonoBehaviour
{
    public static RecollectManager instance;

    public event System.Action onTick;

    TimeTrigger trigger_tick = new TimeTrigger(1, 1);

    [System.Serializable]
    public class RecollectLevelDTO
    {
        public int recollect_max_value;
        public float recollect_per_minute;
    }

    [System.Serializable]
    public class RecollectDTO
    {
        public EnumConfig.RecollectId recollect_id;
        public EnumConfig.CurrencyId currency_id;
        public List<RecollectLevelDTO> levels;

        public bool enabled;
        public int level;
        // The wall-clock millisecond it started filling from empty.
        public long start;

        public RecollectLevelDTO LevelData
        {
            get { return levels[level]; }
        }

        public int CurrValue
        {
            get
            {
                float minutes = (TimeUtils.Now() - start) / 60000f;
                return Mathf.Min(Mathf.FloorToInt(minutes * LevelData.recollect_per_minute), LevelData.recollect_max_value);
            }
        }

        public bool CanCollect
        {
            get { return enabled && CurrValue > 0; }
        }

        public void Enable()
        {
            enabled = true;
            start = TimeUtils.Now();
        }

        /// <summary>
        /// What collecting now would give, without collecting.
        /// </summary>
        public BalanceManager.CurrencySTO Peek()
        {
            return new BalanceManager.CurrencySTO(currency_id, CurrValue);
        }

        /// <summary>
        /// Gives the reward and empties the piggy.
        /// </summary>
        public BalanceManager.CurrencySTO Collect()
        {
            var reward = Peek();
            start = TimeUtils.Now();
            return reward;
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

    public RecollectDTO GetRecollect(EnumConfig.RecollectId recollect_id)
    {
        return SaveManager.instance.data.recollects.Find(r => r.recollect_id == recollect_id);
    }
}
