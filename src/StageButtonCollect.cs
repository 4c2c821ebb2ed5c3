/*
 * Shows a recollect's growing value on a stage button, plays a money effect for each increase, and
 * lets the player collect it with a shrink-and-regrow animation. Awake caches the recollect DTO
 * for recollect_id. Start refreshes the button and subscribes UpdateTime to RecollectManager's
 * onTick; OnDestroy unsubscribes. UpdateTime writes the "value/max" label, emits the gain since
 * last_value, then calls UpdateCollect to set the button and faces from CanCollect. DoCollect
 * collects, sends reward particles to the end marker for the reward's currency, saves, and shrinks
 * the button; OnEndAnimation grows it back.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class StageButtonCollect : MonoBehaviour
{
    [Header("Core")]
    public EnumConfig.RecollectId recollect_id;
    public RectTransform rt_face;
    public GameObject face_open;
    public GameObject face_closed;

    [Header ("Reward End")]
    public GameObject end_coin;
    public GameObject end_ingredient;
    public GameObject end_gem;

    [Header("Reward")]
    public TextMeshProUGUI txt_reward;

    Button btn;
    RectTransform rt;
    RecollectManager.RecollectDTO recollect;
    /// <summary>
    /// True while the collect shrink tween runs, so UpdateTime plays no money effect during it.
    /// </summary>
    bool flag_tweening;
    /// <summary>
    /// -1 is a sentinel. The first UpdateTime only records the value, because an effect needs
    /// last_value &gt;= 0.
    /// </summary>
    float last_value = -1f;

    void Awake()
    {
        btn = GetComponent<Button>();
        rt = GetComponent<RectTransform>();

        recollect = RecollectManager.instance.GetRecollect(recollect_id);
    }

    void Start()
    {
        UpdateTime();
        RecollectManager.instance.onTick += UpdateTime;
    }

    void OnDestroy()
    {
        RecollectManager.instance.onTick -= UpdateTime;
    }

    void UpdateTime()
    {

        // When there is no DTO or it is disabled, UpdateCollect is skipped too, so the button
        // keeps its current state.
        if (recollect == null || !recollect.enabled)
            return;

        var value = recollect.CurrValue;
        txt_reward.text = value + "/" + recollect.LevelData.recollect_max_value;

        // Emit money
        if (!flag_tweening && value != last_value && last_value >= 0)
        {
            // The cast truncates the gain: a change from 12 to 14.7 emits 2. A drop in value gives
            // a negative amount.
            var delta = (int)(value - last_value);
            // The effect starts 50 units above the button.
            var origin = new Vector2(transform.position.x, transform.position.y + 50);
            EffectsManager.instance.AddEffectWithParameters(EnumConfig.EffectId.Money,
                new Parameters().AddInt("money", delta), origin);
        }

        // This is recorded even while tweening, so changes during the animation are never emitted
        // later.
        last_value = value;


        UpdateCollect();

    }

    void UpdateCollect()
    {
        // CanCollect is read from a fresh manager lookup, not from the cached recollect.
        var able = RecollectManager.instance.GetRecollect(recollect_id).CanCollect;

        btn.interactable = able;
        face_open.SetActive(able);
        face_closed.SetActive(!able);
    }

    public void PrepareAnimateBeauty()
    {
        UpdateTime();
    }

    /// <summary>
    /// The face tilts to -20 degrees and rises to y 40 over 0.3 s. With two Yoyo loops it returns,
    /// for 0.6 s in all.
    /// </summary>
    public void AnimateBeauty()
    {
        UpdateTime();
        rt_face.DOLocalRotate(new Vector3(0, 0, -20), 0.3f)
                .SetLoops(2, LoopType.Yoyo)
                .SetEase(Ease.OutCubic);
        rt_face.DOAnchorPosY(40.0f, 0.3f)
               .SetLoops(2, LoopType.Yoyo)
               .SetEase(Ease.OutCubic);

        EffectsManager.instance.Emit(EnumConfig.EffectId.UpgradePiggy, 65, transform.position);
    }

    public void OnClick()
    {
        DoCollect(false);
    }

    /// <summary>
    /// The pressed scale of 0.95 appears only when collecting is possible. OnClickUp always
    /// restores 1.
    /// </summary>
    public void OnClickDown()
    {
        var recollect = RecollectManager.instance.GetRecollect(recollect_id);
        if (recollect.CanCollect)
        {
            transform.localScale = new Vector3(0.95f, 0.95f, 1.0f);
        }
    }

    public void OnClickUp()
    {
        transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }

    /// <summary>
    /// force_collect collects even when CanCollect is false.
    /// </summary>
    public void DoCollect(bool force_collect)
    {
        var recollect = RecollectManager.instance.GetRecollect(recollect_id);
        if (recollect.CanCollect || force_collect)
        {
            // Zeroing this makes the refresh below compare the post-collect value against 0, not
            // against the pre-collect amount.
            last_value = 0;

            var reward = recollect.Collect();
            var origin = transform.position;
            var destiny = GetEndReward(reward.currency_id);

            UpdateTime();

            ParticleRewardManager.instance.Emit(reward.currency_id, reward.value, origin, destiny, true);

            // This is set after the refresh above. That refresh can still emit an effect if the
            // new value is nonzero.
            flag_tweening = true;
            btn.interactable = false;
            float single_duration = 0.8f;
            // Shrinks to zero over 0.8 s with InBack, then OnEndAnimation runs.
            rt.DOScale(new Vector3(0, 0, 1.0f), single_duration)
                .SetEase(Ease.InBack)
                .OnComplete(OnEndAnimation);

            // The particle count is clamped: a reward of 120 emits 30, and a negative reward emits
            // 0.
            EffectsManager.instance.Emit(EnumConfig.EffectId.CollectPiggy, Mathf.Clamp((int)reward.value, 0, 30),transform.position);

            RecollectManager.instance.GetRecollect(recollect_id).Peek();

            SaveManager.instance.Save();

            SoundManager.instance.PlayFx("coin-cash");

        }
    }

    /// <summary>
    /// The UpdateTime here restores interactable from CanCollect. After a 0.5 s delay the button
    /// regrows over 0.8 s.
    /// </summary>
    void OnEndAnimation()
    {
        flag_tweening = false;
        UpdateTime();

        float single_duration = 0.8f;
        rt.DOScale(new Vector3(1.0f, 1.0f, 1.0f), single_duration)
            .SetDelay(0.5f)
            .SetEase(Ease.OutBack);
    }

    Vector3 GetEndReward(EnumConfig.CurrencyId reward_id)
    {
        switch (reward_id)
        {
            case EnumConfig.CurrencyId.Coins:
                return end_coin.transform.position;
            case EnumConfig.CurrencyId.Gems:
                return end_gem.transform.position;
            case EnumConfig.CurrencyId.Ingredients:
                return end_ingredient.transform.position;
            default:
                break;
        }

        // Any currency other than the three listed gives the zero vector as the destination.
        return new Vector3();
    }

}
