/*
 * Adds per-step actions to this level's tutorial. Step 1 enables order taking. The coffee spot is
 * pokeable during steps 2 and 4, "spot-blender0" during 5 and 7, and "spot-cream0" during 8 and
 * 10. The end of step 0 spawns a consumer, and the end of the tutorial leaves tutorial mode and
 * hides its HUD.
 */
using UnityEngine;

public class TutoLevelCoffeeFrappe : TutoLevel
{

    protected override void OnStartPhase()
    {
        base.OnStartPhase();

        // Runs after the base class has chosen the step and before it accepts conditions.
        switch (curr_order)
        {
            // TakeOrder stays enabled for the rest of the tutorial, because OnEndPhase never turns
            // it off.
            case 1:
                // ENABLE ORDER
                TakeOrder.IS_ENABLED = true;
                break;

            case 2:
                WorldIso.instance.GetPoke("spot-coffee").IsPokeable = true;
                break;

            case 4:
                WorldIso.instance.GetPoke("spot-coffee").IsPokeable = true;
                break;

            case 5:
                WorldIso.instance.GetPoke("spot-blender0").IsPokeable = true;
                break;

            case 7:
                WorldIso.instance.GetPoke("spot-blender0").IsPokeable = true;
                break;

            case 8:
                WorldIso.instance.GetPoke("spot-cream0").IsPokeable = true;
                break;

            case 10:
                WorldIso.instance.GetPoke("spot-cream0").IsPokeable = true;
                break;

            default:
                break;
        }

        // Runs on every step start.
        MachineManager.instance.ProductTipThis(PlayerManager.instance.Player);
    }

    protected override void OnEndPhase()
    {
        base.OnEndPhase();

        // The step index here is the one just finished. Each pair of cases opens a spot at the
        // start of a step and closes it at the same step's end.
        switch (curr_order)
        {
            case 0:
                // Runs when step 0 ends, before its holes have finished closing.
                OpenTheGate();
                break;

            case 2:
                WorldIso.instance.GetPoke("spot-coffee").IsPokeable = false;
                break;

            case 4:
                WorldIso.instance.GetPoke("spot-coffee").IsPokeable = false;
                break;

            case 5:
                WorldIso.instance.GetPoke("spot-blender0").IsPokeable = false;
                break;

            case 7:
                WorldIso.instance.GetPoke("spot-blender0").IsPokeable = false;
                break;

            case 8:
                WorldIso.instance.GetPoke("spot-cream0").IsPokeable = false;
                break;

            case 10:
                WorldIso.instance.GetPoke("spot-cream0").IsPokeable = false;
                break;

            default:
                break;
        }
    }

    void OpenTheGate()
    {
        // Spawns a consumer, presumably the first customer the later steps rely on.
        ObjectSpawner.instance.Spawn(EnumConfig.ObjectSpawnerId.Consumer);
    }

    protected override void OnEndTutorial()
    {
        base.OnEndTutorial();
        TutorialManager.instance.TutoModeOff();
        TutorialManager.instance.HideTutoHud();
    }

}
