/*
 * Adds per-step actions to this level's tutorial. Step 1 enables order taking. "spot-fryer0" is
 * pokeable during steps 2 and 4, and "spot-salad-bar" during step 5. Finishing step 0 spawns a
 * consumer.
 */
using UnityEngine;

public class TutoLevelFishSalad : TutoLevel
{

    protected override void OnStartPhase()
    {
        base.OnStartPhase();

        // Steps without a case leave every spot as it was.
        switch (curr_order)
        {
            case 1:
                // ENABLE ORDER
                TakeOrder.IS_ENABLED = true;
                break;

            case 2:
                WorldIso.instance.GetPoke("spot-fryer0").IsPokeable = true;
                break;

            case 4:
                WorldIso.instance.GetPoke("spot-fryer0").IsPokeable = true;
                break;

            case 5:
                WorldIso.instance.GetPoke("spot-salad-bar").IsPokeable = true;
                break;

            default:
                break;
        }

        // Runs at the start of every step.
        MachineManager.instance.ProductTipThis(PlayerManager.instance.Player);
    }

    protected override void OnEndPhase()
    {
        base.OnEndPhase();

        // Here curr_order is the step that just ended, so these cases undo the matching start
        // cases.
        switch (curr_order)
        {
            case 0:
                OpenTheGate();
                break;

            case 2:
                WorldIso.instance.GetPoke("spot-fryer0").IsPokeable = false;
                break;

            case 4:
                WorldIso.instance.GetPoke("spot-fryer0").IsPokeable = false;
                break;

            case 5:
                WorldIso.instance.GetPoke("spot-salad-bar").IsPokeable = false;
                break;

            default:
                break;
        }
    }

    void OpenTheGate()
    {
        // Runs once, at the end of step 0.
        ObjectSpawner.instance.Spawn(EnumConfig.ObjectSpawnerId.Consumer);
    }

    protected override void OnEndTutorial()
    {
        base.OnEndTutorial();
        // Ends tutorial mode and hides its HUD.
        TutorialManager.instance.TutoModeOff();
        TutorialManager.instance.HideTutoHud();
    }


}
