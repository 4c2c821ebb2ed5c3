using DG.Tweening;
using UnityEngine;

/// <summary>
/// Flies a reward from where it was won to its balance.
/// </summary>
public class ParticleRewardManager : MonoBehaviour
{
    public static ParticleRewardManager instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// With credit set, the balance takes the reward at once, so that a save right after keeps it.
    /// </summary>
    public void Emit(EnumConfig.CurrencyId currency_id, float value, Vector3 origin, Vector3 destiny, bool credit)
    {
        if (credit)
        {
            BalanceManager.instance.AddCurrency(currency_id, value);
        }

        var reward = new GameObject(currency_id.ToString());
        reward.transform.SetParent(transform, false);
        reward.transform.position = origin;
        reward.transform.DOLocalMove(destiny - transform.position, 1.0f).SetEase(Ease.InCubic).OnComplete(() => {
            Destroy(reward);
        });
    }
}
