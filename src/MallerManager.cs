using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// The shop. It opens on a currency and shows the amounts the player is missing; no purchase is
/// made here.
/// </summary>
public class MallerManager : MonoBehaviour
{
    public static MallerManager instance;

    public GameObject menu;
    public TextMeshProUGUI txt_missing;
    public EnumConfig.CurrencyId currency_id;

    void Awake()
    {
        instance = this;
    }

    public void ShowMallerMenu(EnumConfig.CurrencyId currency_id, List<BalanceManager.CurrencySTO> amounts)
    {
        this.currency_id = currency_id;
        txt_missing.text = string.Join(", ", amounts.Select(a => a.value + " " + a.currency_id));
        menu.SetActive(true);
    }
}
