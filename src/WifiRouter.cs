/*
 * Each time its timer elapses while the game runs, no tutorial is active and the level isn't fast
 * mode, the router rolls fail_box if it isn't already failing. A failure shows both alerts, raises
 * onStatusChange with true and shows help. Clicking the failing router during play fixes it,
 * raises false, hides the help and plays two delayed repair hits.
 */
using UnityEngine;
using DG.Tweening;

public class WifiRouter : MonoBehaviour
{
    public GameObject fail_alert;
    public GameObject lazy_alert;

    RandomBox fail_box;

    bool is_failing;

    string[] sound_repair = {
        "repair-hit-1", "repair-hit-2", "repair-hit-3"
    };

    /// <summary>
    /// The event is raised with true in Fail and false in Fix, and null-checked in case nothing is
    /// subscribed.
    /// </summary>
    public event OnStatusChange onStatusChange;

    public delegate void OnStatusChange(bool is_failing);

    bool flag_fast_mode;

    TimeTrigger trigger_fail;

    void Awake() 
    {
        fail_alert.SetActive(false);
        lazy_alert.SetActive(false);

        trigger_fail = new TimeTrigger(15, 15);

    }

    void Start()
    {
        var data = GetComponent<ObjectSpot.ObjectSpotChild>().spot.FabData.GetComponent<WifiData>();
        fail_box = new RandomBox(data.fail_chance, 0);
        LevelManager.LevelDTO lvl = LevelManager.instance.GetStage(EnumConfig.StageId.None).GetLevel(-1);
        // In fast-mode levels Update returns at once, so the router never fails.
        flag_fast_mode = lvl.game_mode == EnumConfig.GameModeId.Fast;

    }

    void Update()
    {
        if (flag_fast_mode)
        {
            return;
        }
        if (!GameLogic.instance.IsRunning)
        {
            return;
        }
        if (TutorialManager.instance.IsActive)
        {
            return;
        }

        float dt = Time.deltaTime;
        // The timer only advances when every earlier check passes, and an elapsed period is wasted
        // while the router is already failing.
        if (trigger_fail.Update(dt))
        {
            if (!is_failing)
            {
                if (fail_box.Pick())
                {
                    Fail();
                }
            }
        }
    }

    void Fail()
    {
        is_failing = true;
        fail_alert.SetActive(true);
        lazy_alert.SetActive(true);

        if (onStatusChange != null)
        {
            onStatusChange(is_failing);
        }

        SoundManager.instance.PlayFx("router-broke");
        TutorialManager.instance.ShowHelp("help_router_fail", transform.localPosition, true, false);
    }

    void Fix()
    {
        is_failing = false;
        fail_alert.SetActive(false);
        lazy_alert.SetActive(false);

		EffectsManager.instance.AddEffect(EnumConfig.EffectId.RouterHit, transform.position + new Vector3(-50, 60, 0));

		// Two calls 0.4 seconds apart give two punch-and-sound repair hits.
		Invoke("DoPlashPlash", 0.2f);
		Invoke("DoPlashPlash", 0.6f);

        if (onStatusChange != null)
        {
            onStatusChange(is_failing);
        }

        TutorialManager.instance.HideHelp("help_router_fail");
    }

	void DoPlashPlash()
	{
		// The scale punch goes outward on X and inward on Y, each by a random 0.3 to 0.5.
		float scale_x = Random.Range(0.3f, 0.5f);
		float scale_y = Random.Range(0.3f, 0.5f);
        transform.DOPunchScale(new Vector3(scale_x, -scale_y, 0), 0.2f, 5, 1);

        // The integer Random.Range excludes its upper bound, so the index is 0 to 2.
        SoundManager.instance.PlayFx(sound_repair[Random.Range(0, sound_repair.Length)]);
	}

    void OnMouseDown()
    {
        // Clicks do nothing unless the game is running and the router is failing.
        if (GameLogic.instance.IsRunning)
        {
            if (is_failing)
            {
                Fix();
            }
        }
    }
}
