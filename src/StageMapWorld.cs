/*
 * Pages a horizontal map of worlds. World n sits at anchored x = -width * n, where width is
 * scroll_rt's width. Start gathers the StageButtons, picks the page holding LevelManager's current
 * stage, and finds the highest world. Drag end, the buttons, and ShowNewRestaurant move between
 * pages with tweens, and the prev/next buttons show only inside 0..max_world. SelectStage stores
 * the chosen stage and loads the LevelMap scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StageMapWorld : MonoBehaviour
{
    public GameObject world_content;
    public ScrollRect scroll;
    public RectTransform scroll_rt;

    [Header("Navigation")]
    public GameObject btn_prev;
    public GameObject btn_next;

    // Control
    StageButton[] stage_buttons;
    RectTransform world_content_rt;
    /// <summary>
    /// The current page index, kept within 0..max_world by NextPage and PrevPage.
    /// </summary>
    int world = 0;
    int max_world = 0;
    /// <summary>
    /// Holds the content x at drag start. OnScrollEndDrag turns it into the distance dragged.
    /// </summary>
    float scroll_x = 0;

    /// <summary>
    /// Sums drag deltas until ResetDrag. IsDrag reports a drag once the summed x exceeds 0.01 in
    /// either direction.
    /// </summary>
    Vector2 drag_delta;



    void Awake()
    {
        world_content_rt = world_content.GetComponent<RectTransform>();
    }

    void Start()
    {
        stage_buttons = GetComponentsInChildren<StageButton>();
        for (int i = 0; i < stage_buttons.Length; i++)
        {
            var stage_button = stage_buttons[i];
            stage_button.SetStage();

            // If no button matches the stored stage, world stays 0.
            if (stage_button.stage_id == LevelManager.instance.Stage)
            {
                world = stage_button.world;
            }

            if (stage_button.world > max_world)
            {
                max_world = stage_button.world;
            }
        }

        // Cleared once the starting page has been chosen.
        LevelManager.instance.Stage = EnumConfig.StageId.None;

        MoveCamera();
        RefreshNaviButtons();
    }

    void MoveCamera()
    {
        // For example, a width of 720 and world 2 give x = -1440.
        world_content_rt.anchoredPosition = new Vector2(-scroll_rt.sizeDelta.x * world, 0);
    }

    public void SelectStage(EnumConfig.StageId stage_id)
    {
        LevelManager.instance.Stage = stage_id;
        GameManager.instance.GotoScene("LevelMap");

        SoundManager.instance.PlayFx("ui-play");

    }

    public void ShowNewRestaurant(EnumConfig.StageId stage_id, System.Action callback)
    {
        // Jumps to the first page first, then tweens to the target world.
        world = 0;
        MoveCamera();

        var button = FindRestaurant(stage_id);
        if (button == null)
        {
            // With no matching button, the callback runs at once, the view stays on world 0, and
            // the nav buttons are not refreshed.
            callback();
            return;
        }

        world = button.world;
        button.HideNewRestaurant();

        var target_x = -scroll_rt.sizeDelta.x * world;
        // After a 0.5 s delay the content tweens for 2 s. The button's reveal and the callback
        // both wait for the tween to finish.
        world_content_rt.DOAnchorPosX(target_x, 2).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            button.ShowNewRestaurant();

            callback();

        }).SetDelay(0.5f);

        // The nav buttons update immediately, before the tween arrives.
        RefreshNaviButtons();
    }

    StageButton FindRestaurant(EnumConfig.StageId stage_id)
    {
        for (int i = 0; i < stage_buttons.Length; i++)
        {
            if (stage_buttons[i].stage_id == stage_id)
            {
                return stage_buttons[i];
            }
        }

        return null;
    }

    public void OnDragValueChanged(Vector2 delta)
    {
        drag_delta += delta;
    }

    public void ResetDrag()
    {
        drag_delta.Set(0, 0);
    }

    public bool IsDrag()
    {
        return Mathf.Abs(drag_delta.x) > 0.01f;
    }

    public void OnScrollBeginDrag()
    {
        scroll_x = world_content_rt.anchoredPosition.x;
    }

    public void OnScrollEndDrag()
    {
        // Positive means the content moved left. For example, a start of -720 and an end of -900
        // give 180, so NextPage runs. No movement leaves the page unchanged and skips the snap.
        scroll_x -= world_content_rt.anchoredPosition.x;
        if (scroll_x > 0)
        {
            NextPage();
        }
        else if (scroll_x < 0)
        {
            PrevPage();
        }
    }

    public void NextPage()
    {
        // At the last page the clamp keeps world unchanged, so the tween snaps the content back to
        // that page.
        world = Mathf.Clamp(world + 1, 0, max_world);

        // Stopping the ScrollRect's inertia keeps it from fighting the tween.
        scroll.StopMovement();

        RefreshNaviButtons();

        var target_x = -scroll_rt.sizeDelta.x * world;
        world_content_rt.DOAnchorPosX(target_x, 0.5f)
                       .SetEase(Ease.OutCubic);
    }

    public void PrevPage()
    {
        world = Mathf.Clamp(world - 1, 0, max_world);

        scroll.StopMovement();

        RefreshNaviButtons();

        var target_x = -scroll_rt.sizeDelta.x * world;
        world_content_rt.DOAnchorPosX(target_x, 0.5f)
                       .SetEase(Ease.OutCubic);
    }

    void RefreshNaviButtons()
    {
        btn_prev.SetActive(world > 0);
        btn_next.SetActive(world < max_world);
    }

}
