using UnityEngine;

/// <summary>
/// Fits the design size to the screen: VISIBLE_SIZE is the design size, and RATIO_FIX how much
/// wider than the design the screen is (1.2 for a 864x1280 screen on a 720x1280 design).
/// </summary>
public class CameraFit : MonoBehaviour
{
    public static Vector2 VISIBLE_SIZE;
    public static float RATIO_FIX = 1;

    public Vector2 design_size = new Vector2(720, 1280);

    void Awake()
    {
        VISIBLE_SIZE = design_size;
        RATIO_FIX = ((float)Screen.width / Screen.height) / (design_size.x / design_size.y);
    }
}
