using TMPro;
using UnityEngine;

/// <summary>
/// Asks the player to confirm a spend. Confirm runs the action; both buttons close the popup.
/// </summary>
public class PopupConfirmSpend : MonoBehaviour
{
    public TextMeshProUGUI txt_price;

    System.Action action;

    public void SetData(EnumConfig.CurrencyId currency_id, float value, System.Action action)
    {
        txt_price.text = value + " " + currency_id;
        this.action = action;
    }

    public void OnConfirm()
    {
        gameObject.SetActive(false);
        action();
    }

    public void OnCancel()
    {
        gameObject.SetActive(false);
    }
}
