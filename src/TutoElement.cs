/*
 * Holds one tutorial step set up in the inspector: its order, text id, optional auto-advance
 * delay, condition strings, optional machine spot, and hole and arrow RectTransforms. Awake saves
 * each hole's scale, enlarges the holes to 12 and deactivates the object. Show activates it,
 * places it over the named machine and starts the arrows moving. ShowHoles and HideHoles tween the
 * holes between their saved scale and 12, and CheckCondition consumes conditions.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class TutoElement : MonoBehaviour
{
    [System.Serializable]
    public class ReplaceDTO
    {
        public string decoy;
        public EnumConfig.SpotId spot_id;
        public EnumConfig.ProductId product_id;
    }

    [Tooltip("Starts at 0")]
    public int order;
    public string text_identifier;

    public float delay_next;

    public List<string> conditions;
    public string spot_position;

    /// <summary>
    /// Fixed in Awake from the initial count. A step with no conditions never completes through
    /// CheckCondition.
    /// </summary>
    bool conditional = false;

    [Header("Holes")]
    public RectTransform[] holes;
    Vector3[] holes_scale;

    [Header("Arrows")]
    public RectTransform[] arrows;

    [Header("Replaces")] public ReplaceDTO[] replaces;

    void Awake()
    {
        conditional = conditions.Count > 0;

        holes_scale = new Vector3[holes.Length];
        for (int i = 0; i < holes.Length; i++)
        {
            holes_scale[i] = holes[i].localScale;
            // Starting at 12x lets ShowHoles animate each hole closing in to its saved size.
            holes[i].localScale = new Vector3(12, 12, 1);
        }

        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);

        // position
        if (spot_position != string.Empty)
        {
            // If no machine matches, the element keeps its current position.
            var machine = WorldIso.instance.GetMachine(spot_position);
            if (machine != null)
            {
                var machine_pos = machine.transform.localPosition + machine.GetCenter();
                GetComponent<RectTransform>().anchoredPosition = machine_pos;
            }
        }

        // arrow
        for (int i = 0; i < arrows.Length; i++)
        {
            var arrow = arrows[i];

            // Each arrow slides 10 units left and back every 0.5 s, with no loop limit.
            arrow.DOLocalMoveX(arrow.localPosition.x - 10, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }

    }

    public bool ShowHoles()
    {
        for (int i = 0; i < holes.Length; i++)
        {
            var hole = holes[i];
            hole.DOScale(holes_scale[i], 0.5f);
        }

        // Tells the caller whether a hole animation is running, which TutoLevel uses to decide
        // whether to wait.
        return holes.Length > 0;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public bool HideHoles()
    {
        for (int i = 0; i < holes.Length; i++)
        {
            var hole = holes[i];
            hole.DOScale(new Vector3(12, 12, 1), 0.5f);
        }

        return holes.Length > 0;
    }

    public bool CheckCondition(string condition)
    {
        // Remove drops one matching entry and ignores unknown strings. For example, with
        // ["a","b"], "a" returns false and then "b" returns true.
        conditions.Remove(condition);

        return conditions.Count == 0 && conditional;
    }
}
