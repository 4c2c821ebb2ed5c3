/*
 * Builds a world-space screen rectangle from CameraFit sizes and tests whether any corner of this
 * element falls inside it.
 */
using UnityEngine;
using DG.Tweening;

public class StageContent : MonoBehaviour
{
    Rect screen_rect;

    public int stage = 1;

    RectTransform rt;

    void Awake()
    {
        rt = GetComponent<RectTransform>();
    }

    void Start()
    {
        var width = CameraFit.VISIBLE_SIZE.x * CameraFit.RATIO_FIX;
        var height = CameraFit.VISIBLE_SIZE.y;
        // The rectangle is centred on the origin but extends 2 units further left. With width 10
        // it spans x from -7 to 5.
        screen_rect = new Rect(-width / 2 - 2, -height / 2, width + 2, height);
    }

    bool IsVisible()
    {
        var corners = new Vector3[4];
        rt.GetWorldCorners(corners);
        bool is_visible = false;
        for (int i = 0; i < corners.Length; i++)
        {
            var corner = corners[i];
            // Zeroing y means only the horizontal position decides visibility.
            corner.y = 0.0f;
            if (screen_rect.Contains(corner))
            {
                is_visible = true;
                break;
            }
        }
        return is_visible;
    }

}
