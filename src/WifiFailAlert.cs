/*
 * Bobs the object forever: each cycle moves it to local Y 35 and back twice in 0.2-second legs,
 * then pauses for half a second.
 */
using UnityEngine;
using DG.Tweening;

public class WifiFailAlert : MonoBehaviour
{
    void Start()
    {
        Sequence s = DOTween.Sequence().SetLoops(-1);

        s.Append(transform.DOLocalMoveY(35.0f, 0.2f).SetLoops(4, LoopType.Yoyo));
		s.AppendInterval(0.5f);        
    }
}
