/*
 * Makes a navigation arrow bob 5 units back and forth forever.
 */
using UnityEngine;
using DG.Tweening;

public class StageButtonNavigation : MonoBehaviour
{

    void Start()
    {
        var rt = GetComponent<RectTransform>();
        // A mirrored button (x scale -1) moves left; any other moves right. Each leg lasts 0.5 s.
        if (rt.localScale.x == -1.0f)
        {
            rt.DOAnchorPosX(rt.anchoredPosition.x - 5, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        }
        else
        {
            rt.DOAnchorPosX(rt.anchoredPosition.x + 5, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        }
    }

}
