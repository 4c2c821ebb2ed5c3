using UnityEngine;

/// <summary>
/// Shows the game's popups. Its GraphicRaycaster lets the map know when a popup is over the pointer.
/// </summary>
public class PopupManager : MonoBehaviour
{
    public static PopupManager instance;

    // Indexed by PopupId.
    public GameObject[] popups;

    void Awake()
    {
        instance = this;
    }

    public GameObject ShowPopup(EnumConfig.PopupId popup_id)
    {
        var popup = popups[(int)popup_id];
        popup.SetActive(true);
        return popup;
    }
}
