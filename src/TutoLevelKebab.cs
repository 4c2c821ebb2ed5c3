/*
 * Adds per-step actions to this level's tutorial. Step 1 enables order taking. "spot-kebab" is
 * pokeable during steps 2 and 4, and "spot-bliny0" during steps 5 and 7. Step 0's end spawns a
 * consumer, and the tutorial's end leaves tutorial mode.
 */
using UnityEngine;

public class TutoLevelKebab : TutoLevel
{

    protected override void OnStartPhase()
    {
        base.OnStartPhase();

        // The step index now being shown, counted from 0.
        switch (curr_order)
        {
            case 1:
                // ENABLE ORDER
                TakeOrder.IS_ENABLED = true;
                break;

            case 2:
                WorldIso.instance.GetPoke("spot-kebab").IsPokeable = true;
                break;

            case 4:
                WorldIso.instance.GetPoke("spot-kebab").IsPokeable = true;
                break;

            case 5:
                WorldIso.instance.GetPoke("spot-bliny0").IsPokeable = true;
                break;

            case 7:
                WorldIso.instance.GetPoke("spot-bliny0").IsPokeable = true;
                break;

            default:
                break;
        }

        // Runs on every step start, after any spot has been enabled.
        MachineManager.instance.ProductTipThis(PlayerManager.instance.Player);
    }

    protected override void OnEndPhase()
    {
        base.OnEndPhase();

        // The finished step's index, because NextPhase2 increments it only later.
        switch (curr_order)
        {
            case 0:
                OpenTheGate();
                break;

            case 2:
                WorldIso.instance.GetPoke("spot-kebab").IsPokeable = false;
                break;

            case 4:
                WorldIso.instance.GetPoke("spot-kebab").IsPokeable = false;
                break;

            case 5:
                WorldIso.instance.GetPoke("spot-bliny0").IsPokeable = false;
                break;

            case 7:
                WorldIso.instance.GetPoke("spot-bliny0").IsPokeable = false;
                break;

            default:
                break;
        }
    }

    void OpenTheGate()
    {
        // Runs once, when step 0 ends.
        ObjectSpawner.instance.Spawn(EnumConfig.ObjectSpawnerId.Consumer);
    }

    protected override void OnEndTutorial()
    {
        base.OnEndTutorial();
        TutorialManager.instance.TutoModeOff();
        // Hides the tutorial HUD after tutorial mode is switched off.
        TutorialManager.instance.HideTutoHud();
    }


}
