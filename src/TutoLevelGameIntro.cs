/*
 * Adds per-step actions to the opening tutorial. Step 3 enables order taking, and "spot-coffee"
 * becomes pokeable at step 6 and stays so until step 8 ends. Each step start sends a tracking
 * event. A consumer spawns 2 s after step 0 ends, and another when the tutorial finishes.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutoLevelGameIntro : TutoLevel
{

    protected override void OnStartPhase()
    {
        base.OnStartPhase();

        switch (curr_order)
        {
            case 3:
                // ENABLE ORDER
                TakeOrder.IS_ENABLED = true;
                break;

            case 6:
                WorldIso.instance.GetPoke("spot-coffee").IsPokeable = true;
                break;
            default:
                break;
        }

        var event_name = "tutorial_step";
        var event_parameter = new Dictionary<string, object>();
        // The index is reported from 1, so step 0 is sent as step_index 1.
        event_parameter.Add("step_index", curr_order + 1);
        Tracking.RegisterEvent(event_name, event_parameter, false);

        MachineManager.instance.ProductTipThis(PlayerManager.instance.Player);

    }

    protected override void OnEndPhase()
    {
        base.OnEndPhase();

        switch (curr_order)
        {

            case 0:
                // Invoke delays the spawn by 2 seconds after step 0 ends.
                Invoke("OpenTheGate", 2);
                break;

            case 8:
                // Closing at step 8 rather than step 6 keeps the coffee spot pokeable through
                // steps 6, 7 and 8.
                WorldIso.instance.GetPoke("spot-coffee").IsPokeable = false;
                break;

            default:
                break;
        }
    }

    void OpenTheGate()
    {
        ObjectSpawner.instance.Spawn(EnumConfig.ObjectSpawnerId.Consumer);
    }

    protected override void OnEndTutorial()
    {
        base.OnEndTutorial();

        // ENABLE POKE ON MACHINES
        var pokes = WorldIso.instance.GetPokes();
        // Every poke in the world becomes pokeable, not only the ones this tutorial used.
        for (int i = 0; i < pokes.Count; i++)
        {
            pokes[i].IsPokeable = true;
        }

        // Open the gate
        OpenTheGate();
        // Unlike the other levels, tutorial mode is not turned off here; only the HUD is hidden.
        TutorialManager.instance.HideTutoHud();
    }

}
