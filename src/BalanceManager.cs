/*
 * Holds the single instance set in Awake and reads or changes balances kept in SaveManager's data,
 * finding each currency's entry in the balance list by id. CurrencySTO is a class, so changes
 * alter the saved entry in place. Nothing here calls Save.
 */
using UnityEngine;

/// <summary>
/// The player's coins, gems and ingredients, kept in the saved game.
/// </summary>
public class BalanceManager : MonoBehaviour
{
    public static BalanceManager instance;

    [System.Serializable]
    public class CurrencySTO
    {
        public EnumConfig.CurrencyId currency_id;
        public float value;

        public CurrencySTO()
        {
        }

        public CurrencySTO(EnumConfig.CurrencyId currency_id, float value)
        {
            this.currency_id = currency_id;
            this.value = value;
        }
    }

    void Awake()
    {
        instance = this;
    }

    CurrencySTO GetBalance(EnumConfig.CurrencyId currency_id)
    {
        // A currency with no entry makes Find return null, and every public method then throws.
        return SaveManager.instance.data.balance.Find(c => c.currency_id == currency_id);
    }

    public float GetCurrency(EnumConfig.CurrencyId currency_id)
    {
        return GetBalance(currency_id).value;
    }

    public bool CanAffordCurrency(EnumConfig.CurrencyId currency_id, float value)
    {
        return GetCurrency(currency_id) >= value;
    }

    public void SubstractCurrency(EnumConfig.CurrencyId currency_id, float value)
    {
        // Nothing stops a negative result: 50 coins minus 80 leaves -30, where
        // CanAffordCurrency(Coins, 80) returns false.
        GetBalance(currency_id).value -= value;
    }

    public void AddCurrency(EnumConfig.CurrencyId currency_id, float value)
    {
        GetBalance(currency_id).value += value;
    }
}
