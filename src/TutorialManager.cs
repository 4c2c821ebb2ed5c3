using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// Runs the scene's tutorial (tuto_level, none outside tutorials): its text, the dark laca, the skip
/// button, the tutorial HUD, and the help bubbles.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public static TutorialManager instance;

    public TutoLevel tuto_level;
    public TextMeshProUGUI txt_tuto;
    public GameObject laca;
    public GameObject btn_skip;
    public GameObject tuto_hud;

    public bool IsActive { get; private set; }

    Dictionary<string, GameObject> helps = new Dictionary<string, GameObject>();

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        if (tuto_level != null)
        {
            IsActive = true;
            // Orders wait for the step that opens them.
            TakeOrder.IS_ENABLED = false;
            tuto_hud.SetActive(true);
            tuto_level.ShowPhase();
        }
    }

    /// <summary>
    /// Each replace's decoy gives way to the name of its spot or, without one, of its product.
    /// </summary>
    public void SetText(string text_identifier, TutoElement.ReplaceDTO[] replaces)
    {
        var text = LocalizationManager.instance.GetText(text_identifier);
        for (int i = 0; i < replaces.Length; i++)
        {
            var replace = replaces[i];
            var name_id = replace.spot_id != EnumConfig.SpotId.None ? "spot_" + replace.spot_id : "product_" + replace.product_id;
            text = text.Replace(replace.decoy, LocalizationManager.instance.GetText(name_id));
        }
        txt_tuto.text = text;
    }

    public void NextText()
    {
        tuto_level.ShowPhase();
    }

    public void ShowLaca()
    {
        laca.SetActive(true);
    }

    public void HideLaca()
    {
        laca.SetActive(false);
    }

    public void ShowSkip()
    {
        btn_skip.SetActive(true);
    }

    public void HideSkip()
    {
        btn_skip.SetActive(false);
    }

    /// <summary>
    /// The skip button's tap.
    /// </summary>
    public void OnClickSkip()
    {
        tuto_level.SkipPhase();
    }

    public void TutoModeOff()
    {
        IsActive = false;
    }

    public void HideTutoHud()
    {
        tuto_hud.SetActive(false);
    }

    /// <summary>
    /// A help bubble with the text of that id; bounce bobs it, hide_others hides the other bubbles.
    /// </summary>
    public void ShowHelp(string text_identifier, Vector3 position, bool bounce, bool hide_others)
    {
        if (hide_others)
        {
            foreach (var id in new List<string>(helps.Keys))
            {
                HideHelp(id);
            }
        }
        HideHelp(text_identifier);

        var help = new GameObject(text_identifier);
        help.transform.SetParent(transform, false);
        help.transform.localPosition = position;
        help.AddComponent<TextMeshProUGUI>().text = LocalizationManager.instance.GetText(text_identifier);
        if (bounce)
        {
            help.transform.DOLocalMoveY(position.y + 10, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }
        helps[text_identifier] = help;
    }

    public void HideHelp(string text_identifier)
    {
        GameObject help;
        if (helps.TryGetValue(text_identifier, out help))
        {
            Destroy(help);
            helps.Remove(text_identifier);
        }
    }
}
