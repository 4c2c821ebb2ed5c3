/*
 * Drives the game without a player. It loads the map scene, builds the managers and the map, steps
 * time and prints each stage button. It then taps the first button, destroys the map and builds a
 * level with an eight-step tutorial, feeding it each step's condition and printing the tutorial
 * text after each. The managers have their own root, so the stage the tap picks is still there for
 * the level to read.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The shortest host: builds the map and one level as their scenes would, runs frames, taps a stage
/// as a new player would, and prints what the screens show.
/// </summary>
public static class Program
{
    static void Run(float seconds)
    {
        // Run(0.1f) takes exactly one step: t becomes 0.1f and the loop test fails.
        for (float t = 0; t < seconds; t += 0.1f)
        {
            Engine.Step(0.1f);
        }
    }

    static void Tap(Component target)
    {
        // The pointer is placed on the target first, so message handlers that read
        // Input.mousePosition see the tap there. The messages then follow a click's order: down,
        // up, up-as-button.
        Input.mousePosition = target.transform.position;
        target.SendMessage("OnMouseDown");
        target.SendMessage("OnMouseUp");
        target.SendMessage("OnMouseUpAsButton");
    }

    static void PrintMap(StageMapWorld map)
    {
        Console.WriteLine("== Map (" + SceneManager.GetActiveScene().name + ")");
        Console.WriteLine("Balance: " + BalanceManager.instance.GetCurrency(EnumConfig.CurrencyId.Coins) + " coins, "
            + BalanceManager.instance.GetCurrency(EnumConfig.CurrencyId.Gems) + " gems");
        foreach (var button in map.GetComponentsInChildren<StageButton>())
        {
            var stage = LevelManager.instance.GetStage(button.stage_id);
            // The currency name is empty when the closed-price image has no sprite.
            Console.WriteLine(string.Format("{0} (world {1}): {2}, stars {3}, unlock {4} {5}, tutorial hand {6}",
                button.stage_id, button.world, stage.GetStatus, button.txt_stars.text, button.txt_closed_price.text,
                button.img_closed_price.sprite == null ? "" : button.img_closed_price.sprite.name,
                button.tuto_hand.activeSelf ? "shown" : "hidden"));
        }
    }

    public static void Main()
    {
        SceneManager.LoadScene("StageMap");
        Scenes.BuildManagers();
        var map = Scenes.BuildMap();
        Run(1);
        PrintMap(map);

        var first = map.GetComponentsInChildren<StageButton>()[0];
        Console.WriteLine("Tap " + first.stage_id);
        Tap(first);
        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name + ", stage " + LevelManager.instance.Stage);
        // The map root is the world's parent. The managers sit under their own root and survive
        // this.
        UnityEngine.Object.Destroy(map.transform.parent.gameObject);

        var level = Scenes.NewLevel();
        // AddTutorial runs while the level is still inactive, before any of its components wake.
        var tuto = Scenes.AddTutorial<TutoLevelCapuccino>(level);
        Scenes.AddStep(tuto, 0, "tuto_welcome", 3);
        Scenes.AddStep(tuto, 1, "tuto_orders", 0, "take_order");
        Poke(Scenes.AddStep(tuto, 2, "tuto_poke", 0, "poke_coffee"), EnumConfig.SpotId.Coffee, EnumConfig.ProductId.Coffee);
        Poke(Scenes.AddStep(tuto, 3, "tuto_serve", 0, "serve"), EnumConfig.SpotId.None, EnumConfig.ProductId.Coffee);
        Poke(Scenes.AddStep(tuto, 4, "tuto_poke", 0, "poke_coffee"), EnumConfig.SpotId.Coffee, EnumConfig.ProductId.Capuccino);
        Poke(Scenes.AddStep(tuto, 5, "tuto_poke", 0, "poke_cream"), EnumConfig.SpotId.Cream, EnumConfig.ProductId.Capuccino);
        Poke(Scenes.AddStep(tuto, 6, "tuto_serve", 0, "serve"), EnumConfig.SpotId.None, EnumConfig.ProductId.Capuccino);
        Scenes.AddStep(tuto, 7, "tuto_well_done", 2);
        level.SetActive(true);

        // GetStage(None) resolves to the stage the tap chose, and GetLevel(-1) to its first level
        // without stars, or its last.
        Console.WriteLine("== Level (" + LevelManager.instance.GetStage(EnumConfig.StageId.None).GetLevel(-1).game_mode + " mode)");
        var text = TutorialManager.instance.txt_tuto;
        Run(0.1f);
        Console.WriteLine("Tutorial: " + text.text);
        // The empty first entry only lets time pass, so step 0's three-second delay_next moves it
        // on. Each later entry matches, in order, the condition that steps 1 to 6 were given.
        foreach (var condition in new[] { "", "take_order", "poke_coffee", "serve", "poke_coffee", "poke_cream", "serve" })
        {
            if (condition != "")
            {
                Console.WriteLine("  (" + condition + ")");
                tuto.CheckCondition(condition);
            }
            Run(4);
            Console.WriteLine("Tutorial: " + text.text);
        }
        // Three seconds cover step 7's two-second delay_next before the final state is printed.
        Run(3);
        Console.WriteLine("Tutorial over: " + !TutorialManager.instance.IsActive + ", orders open: " + TakeOrder.IS_ENABLED);
    }

    static void Poke(TutoElement step, EnumConfig.SpotId spot_id, EnumConfig.ProductId product_id)
    {
        // Both entries carry the product. Only the #SPOT# entry names a machine, and it is
        // SpotId.None on the serve steps.
        step.replaces = new[] {
            new TutoElement.ReplaceDTO { decoy = "#SPOT#", spot_id = spot_id, product_id = product_id },
            new TutoElement.ReplaceDTO { decoy = "#PRODUCT#", product_id = product_id },
        };
    }
}
