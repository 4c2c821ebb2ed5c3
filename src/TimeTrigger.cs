using UnityEngine;

/// <summary>
/// Fires once each period; each new period lasts between min and max seconds.
/// </summary>
public class TimeTrigger
{
    float min;
    float max;
    float period;
    float elapsed;

    public TimeTrigger(float min, float max)
    {
        this.min = min;
        this.max = max;
        Reset();
    }

    /// <summary>
    /// True once the period has passed; then a new period starts.
    /// </summary>
    public bool Update(float dt)
    {
        elapsed += dt;
        if (elapsed < period)
        {
            return false;
        }
        Reset();
        return true;
    }

    public void Reset()
    {
        elapsed = 0;
        period = Random.Range(min, max);
    }
}
