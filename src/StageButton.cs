/*
 * Drives one stage button on the world map. It reads the stage's status from LevelManager, shows
 * the matching face and UI panel, sells unlock, acceleration and beauty upgrades through a confirm
 * popup, and animates each status change with DOTween. Awake caches the stage and the face and
 * panel arrays. SetStage must then be called to draw the button and subscribe UpdateTime to the
 * level tick, which polls for status changes. The is_tweening flag blocks map taps while a
 * transition plays, and Update hides the children while the button is off screen.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using UnityEngine.EventSystems;
using DG.Tweening.Plugins;

public class StageButton
    : MonoBehaviour
{
    //
    // Sprites
    //

    [Header("Sprites")]
    public Sprite sprite_coin;
    public Sprite sprite_ing;
    public Sprite sprite_gem;

    //
    // Faces
    //

    [Header("")]
    private GameObject[] faces_beauty;
    /// <summary>
    /// faces lists every face so ActivateFace can hide them all. faces_beauty holds only the open
    /// faces and is indexed directly by the stage's beauty level, so its order matters.
    /// </summary>
    private GameObject[] faces;
    public GameObject face_open1;
    public GameObject face_open2;
    public GameObject face_open3;
    public GameObject face_closed;
    public GameObject face_building;
    public Animator animator_opening;
    public GameObject ani_opening;

    // ------------------------------------------------------------------ //

    [Header("Core")]
    public EnumConfig.StageId stage_id;
    public int world;
    public GameObject particle_fireworks;
    public ParticleSystem particle_news;

    public bool available_for_demo = true;

    //
    // Uis
    //
    [Header("Ui")]
    private GameObject[] uis;
    /// <summary>
    /// Holds the four status panels that ActivateUi switches between; only one is ever left active.
    /// </summary>
    public GameObject ui_open;
    public GameObject ui_closed;
    public GameObject ui_building;
    public GameObject ui_opening;

    //
    // Ui Open
    //

    [Header("Ui Open")]
    public TextMeshProUGUI txt_stars;
    public TextMeshProUGUI txt_upgrade_price;
    public Image img_upgrade_price;
    public GameObject box_upgrade_price;

    //
    // Ui Closed
    //

    [Header("Ui Closed")]
    public TextMeshProUGUI txt_closed_price;
    public Image img_closed_price;

    //
    // Ui Building
    //

    [Header("Ui Building")]
    public TextMeshProUGUI txt_building_time;
    public TextMeshProUGUI txt_building_price;
    public Image img_building_price;

    //
    // Collect
    //

    [Header("Collect")]
    public StageButtonCollect btn_collect;

    //
    // Tuto
    //

    [Header("Tuto")]
    public GameObject tuto_hand;

    //
    // New Restaurant
    //

    [Header("New Restaurant")]
    public GameObject particle_confetti;
    public GameObject ani_new;

    /// <summary>
    /// Raycasters that must report no hit for a tap to reach the button. Start appends the popup
    /// and curtain raycasters to whatever the inspector sets.
    /// </summary>
    public List<GraphicRaycaster> gr;
    /// <summary>
    /// The button's own canvas. IsOverClear tolerates one hit here but rejects two or more.
    /// </summary>
    public GraphicRaycaster gr_canvas;

    /// <summary>
    /// Set only when the status is drawn as Open or Opening, so press tinting does nothing until
    /// one of those states has been shown.
    /// </summary>
    private Image current_beauty_face;

    /// <summary>
    /// Last status drawn. UpdateTime compares it with the stage's live status to detect a change
    /// and play its transition.
    /// </summary>
    private LevelManager.StageDTO.StageStatus status;
    private LevelManager.StageDTO stage;

    /// <summary>
    /// True while a transition sequence runs. OnMouseUpAsButton ignores taps until the sequence's
    /// final callback clears it.
    /// </summary>
    private bool is_tweening = false;

    //
    // Culling
    //

    [Header("Culling")]
    public GameObject cont_faces;
    public GameObject cont_uis;

    private RectTransform rt;
    /// <summary>
    /// Horizontal visible band in world units, built in Start and used by IsVisible.
    /// </summary>
    private Rect screen_rect;

    /// <summary>
    /// Last visibility result, so the containers are toggled only when visibility changes rather
    /// than every frame.
    /// </summary>
    private bool is_show = true;
    
    //
    // Core
    //

    private void Awake() {
        rt = GetComponent<RectTransform>();

        // The stage is looked up once, so stage_id must be set before Awake runs.
        stage = LevelManager.instance.GetStage(stage_id);

        faces = new GameObject[] { face_open1, face_open2, face_open3, face_closed, face_building };
        faces_beauty = new GameObject[] { face_open1, face_open2, face_open3 };
        uis = new GameObject[] { ui_open, ui_closed, ui_building, ui_opening };
    }

    private void Start() {
        // Adding the popup and curtain raycasters makes taps that land on an open popup or curtain
        // fail IsOverClear.
        gr.Add(PopupManager.instance.GetComponent<GraphicRaycaster>());
        gr.Add(CurtainManager.instance.GetComponent<GraphicRaycaster>());

        if (tuto_hand != null) {
            // The tutorial hand shows only while no gender has been chosen.
            tuto_hand.SetActive(!GenderManager.instance.HasGender);
        }

        // The band is centred on the origin, and its left edge is pushed out 2 units. With a
        // visible width of 10, x runs from -7 up to 5, and y spans the visible height.
        float screen_width = CameraFit.VISIBLE_SIZE.x * CameraFit.RATIO_FIX;
        float screen_height = CameraFit.VISIBLE_SIZE.y;
        screen_rect = new Rect(
            -screen_width / 2.0f - 2.0f,
            -screen_height / 2.0f,
            screen_width + 2.0f,
            screen_height
        );
    }

    private void OnDestroy() {
        // Removes the tick handler that SetStage added, so ticks stop reaching a destroyed button.
        LevelManager.instance.onTick -= UpdateTime;
    }

    /// <summary>
    /// Draws the current state without animation, fills the timer, then subscribes UpdateTime to
    /// every level tick. It relies on the stage cached in Awake.
    /// </summary>
    public void SetStage() {
        txt_stars.text = string.Format("{0}/{1}", stage.GetCurrentStars(), stage.GetTotalStars());

        this.status = stage.GetStatus;
        UpdateStatus();
        UpdateTime();

        LevelManager.instance.onTick += UpdateTime;
    }

    /// <summary>
    /// SetActive is called only on a transition between visible and hidden.
    /// </summary>
    private void Update() {
        bool is_visible = IsVisible();
        if (is_visible && !this.is_show) {
            cont_faces.SetActive(true);
            cont_uis.SetActive(true);
        }
        else if (!is_visible && this.is_show) {
            cont_faces.SetActive(false);
            cont_uis.SetActive(false);
        }
        this.is_show = is_visible;
    }

    /// <summary>
    /// Counts the button as visible when any world corner falls inside screen_rect.
    /// </summary>
    private bool IsVisible() {
        Vector3[] corners = new Vector3[4];
        rt.GetWorldCorners(corners);

        bool all_candidates_out = true;
        for (int i = 0; i < corners.Length; i++) {
            Vector3 candidate = corners[i];
            // Each corner's y is forced to 0, so only x is really tested. With a band of -7 to 5,
            // a corner at x = -6 counts and one at x = 5.5 does not. A button wider than the band
            // with no corner inside it reads as hidden.
            candidate.y = 0;
            if (screen_rect.Contains(candidate)) {
                all_candidates_out = false;
                break;
            }
        }

        return !all_candidates_out;
    }


    //
    // Status
    //

    private void UpdateStatus( bool animate_opening=false ) {
        switch (status) {
            case LevelManager.StageDTO.StageStatus.Open: {
                // The open face depends on the current beauty level, so it is re-picked on every
                // redraw.
                current_beauty_face = GetBeautyFace().GetComponent<Image>();

                ActivateFace(GetBeautyFace());
                ActivateUi(ui_open);
                if(!animate_opening) {
                    ani_opening.SetActive(false);
                }
                UpdateBeauty();
                break;
            }
            case LevelManager.StageDTO.StageStatus.Closed: {
                ActivateFace(face_closed);
                ActivateUi(ui_closed);
                ani_opening.SetActive(false);

                txt_closed_price.text = stage.unlock_price.value.ToString();
                img_closed_price.sprite = GetSpriteReward(stage.unlock_price.currency_id);
                // SetNativeSize resizes the icon to the newly assigned currency sprite.
                img_closed_price.SetNativeSize();
                break;
            }
            case LevelManager.StageDTO.StageStatus.Building: {
                ActivateFace(face_building);
                ActivateUi(ui_building);
                ani_opening.SetActive(false);

                txt_building_price.text = stage.accel_price.value.ToString();
                img_building_price.sprite = GetSpriteReward(stage.accel_price.currency_id);
                img_building_price.SetNativeSize();
                break;
            }
            case LevelManager.StageDTO.StageStatus.Opening: {
                current_beauty_face = face_open1.GetComponent<Image>();

                ActivateFace(face_open1);
                ActivateUi(ui_opening);
                ani_opening.SetActive(true);
                break;
            }
        }
    }

    /// <summary>
    /// A null next level means there is no further upgrade, so the upgrade price box is hidden.
    /// </summary>
    private void UpdateBeauty() {
        SpotLevelDTO spot_level = GetBeautyData();

        if(spot_level == null) {
            box_upgrade_price.SetActive(false);
        } else {
            box_upgrade_price.SetActive(true);
            BalanceManager.CurrencySTO beauty_price = GetBeautyPrice(spot_level);
            txt_upgrade_price.text = beauty_price.value.ToString();
            img_upgrade_price.sprite = GetSpriteReward(beauty_price.currency_id);
            img_upgrade_price.SetNativeSize();
        }
    }

    /// <summary>
    /// Runs on every level tick. Once Open is reached it returns at once, so later visual changes
    /// such as beauty upgrades are driven from OnClick instead.
    /// </summary>
    private void UpdateTime() {
        if (status == LevelManager.StageDTO.StageStatus.Open) {
            return;
        }

        LevelManager.StageDTO.StageStatus newStatus = stage.GetStatus;

        // A status change plays the matching transition. Moving to Closed has no animation.
        if (status != newStatus) {
            status = newStatus;

            switch (status) {
                case LevelManager.StageDTO.StageStatus.Open: {
                    AnimateOpen();
                    break;
                }
                case LevelManager.StageDTO.StageStatus.Closed: {
                    break;
                }
                case LevelManager.StageDTO.StageStatus.Building: {
                    AnimateBuild();
                    break;
                }
                case LevelManager.StageDTO.StageStatus.Opening: {
                    AnimateOpening();
                    break;
                }
            }
        }

        switch (status) {
            case LevelManager.StageDTO.StageStatus.Open: {
                break;
            }
            case LevelManager.StageDTO.StageStatus.Closed: {
                break;
            }
            case LevelManager.StageDTO.StageStatus.Building: {
                // The building countdown is refreshed on each tick from the stage's ETA.
                txt_building_time.text = TimeUtils.GetNiceTimeHMS(stage.GetETA());
                break;
            }
            case LevelManager.StageDTO.StageStatus.Opening: {
                break;
            }
        }
    }

    /// <summary>
    /// Runs a 2.5 s sequence. The opening panel shrinks for 0.5 s, and at zero scale the button is
    /// redrawn as Open and the opening animator and sound fire. After a 1.5 s pause the open panel
    /// grows back over 0.5 s.
    /// </summary>
    private void AnimateOpen() {
        is_tweening = true;

        Sequence s = DOTween.Sequence();

        // The open panel starts at zero scale so it stays hidden after the redraw until the last
        // tween grows it.
        ui_open.GetComponent<RectTransform>().localScale = new Vector3(0.0f, 0.0f, 1.0f);

        s.Append(ui_opening.GetComponent<RectTransform>().DOScale(new Vector3(0.0f, 0.0f, 1.0f), 0.5f).SetEase(Ease.InBack).OnComplete(() => {
                UpdateStatus(true);
                animator_opening.SetTrigger("isOpening");
                SoundManager.instance.PlayFx("opening-restaurant");
            }
        ));
        s.AppendInterval(1.5f);
        s.Append(ui_open.GetComponent<RectTransform>().DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.5f).SetEase(Ease.OutBack).OnComplete(() => {
                is_tweening = false;
            }
        ));

        // Fireworks start 1.5 s after the sequence begins, which falls 1 s into the pause. Invoke
        // finds the method by name, so ShootFireworks must keep its name.
        this.Invoke("ShootFireworks", 1.5f);
    }

    private void ShootFireworks() {
        particle_fireworks.SetActive(true);
    }

    /// <summary>
    /// The whole button shrinks for 0.5 s, is redrawn while invisible, waits 0.2 s and grows back
    /// for 0.5 s, 1.2 s in all.
    /// </summary>
    private void AnimateBuild() {
        is_tweening = true;

        Sequence s = DOTween.Sequence();

        s.Append(GetComponent<RectTransform>().DOScale(new Vector3(0.0f, 0.0f, 1.0f), 0.5f).SetEase(Ease.InBack).OnComplete(() => {
                UpdateStatus();
            }
        ));
        s.AppendInterval(0.2f);
        s.Append(GetComponent<RectTransform>().DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.5f).SetEase(Ease.OutBack).OnComplete(() => {
                is_tweening = false;
            }
        ));
    }

    /// <summary>
    /// Uses the same 1.2 s shrink, redraw and grow pattern as AnimateBuild, for the move into
    /// Opening.
    /// </summary>
    private void AnimateOpening() {
        is_tweening = true;

        Sequence s = DOTween.Sequence();

        s.Append(GetComponent<RectTransform>().DOScale(new Vector3(0.0f, 0.0f, 1.0f), 0.5f).SetEase(Ease.InBack).OnComplete(() => {
                UpdateStatus();
            }
        ));
        s.AppendInterval(0.2f);
        s.Append(GetComponent<RectTransform>().DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.5f).SetEase(Ease.OutBack).OnComplete(() => {
                is_tweening = false;
            }
        ));
    }

    /// <summary>
    /// Same shrink and grow as the status transitions. The collect button is prepared while the
    /// button is invisible and animated once it is full size again, together with the news
    /// particles.
    /// </summary>
    private void AnimateBeauty() {
        is_tweening = true;

        Sequence s = DOTween.Sequence();

        s.Append(GetComponent<RectTransform>().DOScale(new Vector3(0.0f, 0.0f, 1.0f), 0.5f).SetEase(Ease.InBack).OnComplete(() => {
                UpdateStatus();
                btn_collect.PrepareAnimateBeauty();
            }
        ));
        s.AppendInterval(0.2f);
        s.Append(GetComponent<RectTransform>().DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.5f).SetEase(Ease.OutBack).OnComplete(() => {
                is_tweening = false;
                btn_collect.AnimateBeauty();
                particle_news.Play();
            }
        ));
    }
    
    /// <summary>
    /// Pairs with ShowNewRestaurant: the button stays at zero scale until that call grows it.
    /// </summary>
    public void HideNewRestaurant() {
        GetComponent<RectTransform>().localScale = new Vector3(0.0f, 0.0f, 1.0f);
    }

    /// <summary>
    /// The confetti, the letters and the sound start only after the 0.5 s grow has finished.
    /// </summary>
    public void ShowNewRestaurant() {
        GetComponent<RectTransform>().DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.5f).SetEase(Ease.OutBack).OnComplete(() => {
                particle_confetti.SetActive(true);
                ShowNewLetters();
                SoundManager.instance.PlayFx("opening-restaurant");
            }
        );
    }

    /// <summary>
    /// The letters start fully transparent and 60 units below their resting spot. They fade in over
    /// 0.3 s while rising over 0.6 s, then get a punch scale and reveal their first child.
    /// </summary>
    private void ShowNewLetters() {
        ani_new.SetActive(true);
        Image img = ani_new.GetComponent<Image>();
        img.color = new Color(img.color.r, img.color.g, img.color.b, 0);

        // The resting position is captured before the offset is applied, so the tween returns to
        // it.
        Vector2 endPos = img.rectTransform.anchoredPosition;
        img.rectTransform.anchoredPosition = new Vector2(
            img.rectTransform.anchoredPosition.x,
            img.rectTransform.anchoredPosition.y - 60
        );
        img.DOFade(1.0f, 0.3f);
        img.rectTransform.DOAnchorPos(endPos, 0.6f).SetEase(Ease.OutBack).OnComplete(() => {
                img.rectTransform.DOPunchScale(new Vector3(1, 1, 0), 0.5f);
                img.rectTransform.GetChild(0).gameObject.SetActive(true);
            }
        );
    }

    /// <summary>
    /// Any press resets the map drag, so a press on a button starts a fresh drag test. The face is
    /// tinted grey only in Open or Opening and only when no UI covers the pointer.
    /// </summary>
    private void OnMouseDown() {
        ScreenStageMap.instance.MapWorld.ResetDrag();

        if (current_beauty_face != null) {
            if ((status == LevelManager.StageDTO.StageStatus.Open) || (status == LevelManager.StageDTO.StageStatus.Opening)) {
                if (IsOverClear()) {
                    current_beauty_face.color = new Color(0.85f, 0.85f, 0.85f, 0.9f);
                }
            }
        }
    }

    /// <summary>
    /// Restores full white on any release, whether or not the press tinted the face.
    /// </summary>
    private void OnMouseUp() {
        if (current_beauty_face != null) {
            current_beauty_face.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }
    }

    /// <summary>
    /// Taps act only in Open and Opening, and only when no transition is running, no UI covers the
    /// pointer and the map was not dragged. Closed and Building purchases go through OnClick.
    /// </summary>
    private void OnMouseUpAsButton() {
        if (!is_tweening) {
            if (IsOverClear() && !ScreenStageMap.instance.MapWorld.IsDrag()) {
                switch (status) {
                    case LevelManager.StageDTO.StageStatus.Open: {
                        ScreenStageMap.instance.MapWorld.SelectStage(stage_id);
                        break;
                    }
                    case LevelManager.StageDTO.StageStatus.Opening: {
                        // Opening the stage changes its live status, so the UpdateTime call sees
                        // Open and starts AnimateOpen. is_tweening is set first to block a second
                        // tap before that happens.
                        stage.Open();
                        is_tweening = true;
                        UpdateTime();
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Coins emit the Coin effect and any other currency emits Diamond. The particle count is
    /// the price clamped to 1..30, so a price of 500 emits 30 and a price of 0 emits 1.
    /// </summary>
    private void Chachin(Vector2 p, BalanceManager.CurrencySTO c) {
        EffectsManager.instance.Emit(
            c.currency_id == EnumConfig.CurrencyId.Coins ? EnumConfig.EffectId.Coin : EnumConfig.EffectId.Diamond,
            Mathf.Clamp((int)c.value, 1, 30),
            p
        );
        SoundManager.instance.PlayFx("ui-buy");
    }

    /// <summary>
    /// Sells the action for the current status. When the price is affordable, currency is only
    /// spent inside the confirm callback. Otherwise the shortfall is offered in the shop menu.
    /// </summary>
    public void OnClick() {
        switch (status) {
            case LevelManager.StageDTO.StageStatus.Open: {
                SpotLevelDTO spot_level = GetBeautyData();
                // A null next level means the beauty is at its last level, and the click does
                // nothing.
                if (spot_level != null) {
                    BalanceManager.CurrencySTO beauty_price = GetBeautyPrice(spot_level);
                    if (BalanceManager.instance.CanAffordCurrency(beauty_price.currency_id, beauty_price.value)) {
                        PopupConfirmSpend confirm_spend = PopupManager.instance.ShowPopup(EnumConfig.PopupId.ConfirmSpend).GetComponent<PopupConfirmSpend>();
                        confirm_spend.SetData(
                            beauty_price.currency_id,
                            beauty_price.value,
                            () => {
                                // Currency is subtracted only when the upgrade succeeds. The
                                // beauty data and animation are then refreshed.
                                if (SpotManager.instance.Upgrade(spot_level.id, stage_id)) {
                                    BalanceManager.instance.SubstractCurrency(beauty_price.currency_id, beauty_price.value);

                                    btn_collect.DoCollect( true );

                                    stage.UpdateBeauty();
                                    AnimateBeauty();

                                    Chachin(new Vector2(transform.position.x, transform.position.y), beauty_price);

                                    Tracking.RegisterEvent("buy_beauty_stage", new Dictionary<string, object>() {
                                            {"level_index", SpotManager.instance.GetItem(stage.beauty_id).GetLevel(stage_id) }
                                        }
                                    );
                                }
                            }
                        );
                    }
                    else {
                        // The shortfall is the price minus the balance. A price of 500 with 320
                        // held sends 180 to the shop menu.
                        float to_spend = beauty_price.value - BalanceManager.instance.GetCurrency(beauty_price.currency_id);
                                    
                        List<BalanceManager.CurrencySTO> sto = new List<BalanceManager.CurrencySTO>() {
                                new BalanceManager.CurrencySTO(beauty_price.currency_id, to_spend),
                        };
                        
                        MallerManager.instance.ShowMallerMenu(beauty_price.currency_id, sto);
                    }
                }

                break;
            }
            case LevelManager.StageDTO.StageStatus.Closed: {
                if (BalanceManager.instance.CanAffordCurrency(stage.unlock_price.currency_id, stage.unlock_price.value)) {
                    PopupConfirmSpend confirm_spend = PopupManager.instance.ShowPopup(EnumConfig.PopupId.ConfirmSpend).GetComponent<PopupConfirmSpend>();
                    confirm_spend.SetData(
                        stage.unlock_price.currency_id,
                        stage.unlock_price.value,
                        () => {
                            BalanceManager.instance.SubstractCurrency(stage.unlock_price.currency_id, stage.unlock_price.value);

                            // is_tweening is set before UpdateTime, which sees Building and starts
                            // AnimateBuild. That sequence clears the flag when it ends.
                            stage.Build();
                            is_tweening = true;

                            UpdateTime();

                            Chachin(new Vector2(transform.position.x, transform.position.y), stage.unlock_price);

                            // Buying the stage dismisses any leftover new-restaurant letters and
                            // confetti.
                            if (ani_new != null) {
                                ani_new.SetActive(false);
                            }
                            if (particle_confetti != null) {
                                particle_confetti.SetActive(false);
                            }

                            Tracking.RegisterEvent("buy_beauty_stage", new Dictionary<string, object>() {
                                    {"level_index", SpotManager.instance.GetItem(stage.beauty_id).GetLevel(stage_id) }
                                }
                            );
                            Tracking.RegisterEvent("buy_accel_stage", new Dictionary<string, object>() {
                                    {"level_index", 0 }
                                }
                            );
                        }
                    );
                } else {
                    float to_spend = stage.unlock_price.value - BalanceManager.instance.GetCurrency(stage.unlock_price.currency_id);
                                
                    List<BalanceManager.CurrencySTO> sto = new List<BalanceManager.CurrencySTO>() {
                            new BalanceManager.CurrencySTO(stage.unlock_price.currency_id, to_spend),
                        };
                    
                    MallerManager.instance.ShowMallerMenu(stage.unlock_price.currency_id, sto);
                }

                break;
            }
            case LevelManager.StageDTO.StageStatus.Building: {
                if (BalanceManager.instance.CanAffordCurrency(stage.accel_price.currency_id, stage.accel_price.value)) {
                    PopupConfirmSpend confirm_spend = PopupManager.instance.ShowPopup(EnumConfig.PopupId.ConfirmSpend).GetComponent<PopupConfirmSpend>();
                    confirm_spend.SetData(
                        stage.accel_price.currency_id,
                        stage.accel_price.value,
                        () => {
                            BalanceManager.instance.SubstractCurrency(stage.accel_price.currency_id, stage.accel_price.value);
                            
                            // UpdateTime then picks up whatever status the acceleration leaves and
                            // plays its transition.
                            stage.Accelerate();
                            UpdateTime();

                            Chachin(new Vector2(transform.position.x, transform.position.y), stage.accel_price);

                            Tracking.RegisterEvent("buy_accel_stage", new Dictionary<string, object>() {
                                    {"level_index", 1 }
                                }
                            );
                        }
                    );
                } else {
                    float to_spend = stage.accel_price.value - BalanceManager.instance.GetCurrency(stage.accel_price.currency_id);
                                
                    List<BalanceManager.CurrencySTO> sto = new List<BalanceManager.CurrencySTO>() {
                            new BalanceManager.CurrencySTO(stage.accel_price.currency_id, to_spend),
                        };
                    
                    MallerManager.instance.ShowMallerMenu(stage.accel_price.currency_id, sto);
                }
                
                break;
            }
        }
    }

    /// <summary>
    /// Returns false when any raycaster in gr reports a hit under the pointer. On the button's own
    /// canvas one hit is accepted, but two or more mean another graphic also lies under the
    /// pointer.
    /// </summary>
    private bool IsOverClear() {
        PointerEventData ped = new PointerEventData(null);
        ped.position = Input.mousePosition;
        List<RaycastResult> results = new List<RaycastResult>();

        for(int i = 0; i < gr.Count; ++i) {
            gr[i].Raycast(ped, results);
            if(results.Count > 0) {
                return false;
            }
        }

        List<RaycastResult> results_ui2 = new List<RaycastResult>();
        gr_canvas.Raycast(ped, results_ui2);
        if(results_ui2.Count > 1) {
            return false;
        }

        return true;
    }
    
    //
    // Functions Ui Auto
    //

    private Sprite GetSpriteReward(EnumConfig.CurrencyId reward_id) {
        switch(reward_id) {
            case EnumConfig.CurrencyId.Coins:       return sprite_coin;
            case EnumConfig.CurrencyId.Gems:        return sprite_gem;
            case EnumConfig.CurrencyId.Ingredients: return sprite_ing;
            default: return null;
        }
    }

    /// <summary>
    /// Returns the data for the level after the current one, so level 2 asks for level 3. Null
    /// means no further level.
    /// </summary>
    private SpotLevelDTO GetBeautyData() {
        SpotDTO spot = SpotManager.instance.GetItem(stage.beauty_id);
        int spot_level_id = spot.GetLevel(stage_id);

        return spot.GetLevelData(spot_level_id + 1);
    }

    /// <summary>
    /// Coins take priority over gems: coins 0 and gems 5 give Gems 5. When both costs are zero, the
    /// price is returned as the parameterless constructor built it.
    /// </summary>
    private BalanceManager.CurrencySTO GetBeautyPrice( SpotLevelDTO spot_level ) {
        BalanceManager.CurrencySTO beauty_price = new BalanceManager.CurrencySTO();
        
        if (spot_level.GetCostCoins(stage_id) > 0) {
            beauty_price.currency_id = EnumConfig.CurrencyId.Coins;
            beauty_price.value = spot_level.GetCostCoins(stage_id);
        }
        else if (spot_level.GetCostGems(stage_id) > 0) {
            beauty_price.currency_id = EnumConfig.CurrencyId.Gems;
            beauty_price.value = spot_level.GetCostGems(stage_id);
        }

        return beauty_price;
    }

    /// <summary>
    /// The beauty level indexes faces_beauty directly, so level 0 gives face_open1 and level 2
    /// gives face_open3. Levels must stay within 0 to 2.
    /// </summary>
    private GameObject GetBeautyFace() {
        SpotDTO spot = SpotManager.instance.GetItem(stage.beauty_id);
        int spot_level_id = spot.GetLevel(stage_id);
        return faces_beauty[spot_level_id];
    }

    /// <summary>
    /// Hides all five faces before showing the chosen one, so exactly one stays active.
    /// </summary>
    private void ActivateFace(GameObject face) {
        for(int i = 0; i < faces.Length; ++i) {
            faces[i].SetActive(false);
        }
        face.SetActive(true);
    }

    /// <summary>
    /// All panels are hidden, and the chosen one is shown only once a gender has been chosen.
    /// Before that, no panel is visible.
    /// </summary>
    private void ActivateUi(GameObject ui) {
        for(int i = 0; i < uis.Length; ++i) {
            uis[i].SetActive(false);
        }
        ui.SetActive( GenderManager.instance.HasGender );
    }
}
