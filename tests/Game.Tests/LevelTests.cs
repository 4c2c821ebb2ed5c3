/*
 * Drives tutorial levels through the static engine. Each test builds the managers and a level,
 * attaches a tutorial of a given type and adds steps, each with a text key, a time and the
 * conditions it waits on. It then activates the level and advances time in 0.1-second ticks while
 * reporting conditions. Finally it checks the shown text, the HUD and overlay, which machines are
 * pokeable, the consumer count, the order gate and the tracked events. NewTutorial is the shared
 * setup. Play builds on it with steps that each wait on one "next", so a test walks a level by
 * reporting "next" and running 0.6 seconds per step.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static EnumConfig;

public class LevelTests : GameTest
{
    /// <summary>
    /// Stage is set to CoffeeShop before NewLevel is called, and only then is the tutorial attached
    /// to the new level.
    /// </summary>
    static TutoLevel NewTutorial(Type type, out GameObject level)
    {
        Scenes.BuildManagers();
        LevelManager.instance.Stage = StageId.CoffeeShop;
        level = Scenes.NewLevel();
        // AddTutorial is generic, so reflection closes it over the runtime type to attach that
        // tutorial subclass; the cast requires type to be a TutoLevel.
        return (TutoLevel)typeof(Scenes).GetMethod("AddTutorial").MakeGenericMethod(type).Invoke(null, new object[] { level });
    }

    /// <summary>A started tutorial of that level whose steps each move on at "next".</summary>
    static TutoLevel Play(Type type, int steps)
    {
        var tuto = NewTutorial(type, out var level);
        // The steps are added before the level is activated. Each one has a zero time and the
        // single condition "next".
        for (int i = 0; i < steps; i++) Scenes.AddStep(tuto, i, "tuto_welcome", 0, "next");
        level.SetActive(true);
        Run(0.1f);
        return tuto;
    }

    /// <summary>
    /// The true argument also counts inactive consumers under the spawner.
    /// </summary>
    static int Consumers() => ObjectSpawner.instance.GetComponentsInChildren<Transform>(true).Count(t => t.name == "Consumer");

    static string Text() => TutorialManager.instance.txt_tuto.text;

    [Fact]
    public void TutorialRunsItsStepsInOrderAndEndsTheLevel()
    {
        // The device language is set before the managers are built, so every step text below is
        // the Spanish one.
        Application.systemLanguage = SystemLanguage.Spanish;
        var tuto = NewTutorial(typeof(TutoLevelCapuccino), out var level);
        // Step 0 has a 5-second time and no condition. Step 1 needs poke_cream and then serve.
        // Step 2 has a 1-second time.
        var first = Scenes.AddStep(tuto, 0, "tuto_welcome", 5);
        var poke = Scenes.AddStep(tuto, 1, "tuto_poke", 0, "poke_cream", "serve");
        poke.spot_position = "spot-cream0";
        // Both decoys are replaced in step 1's text, with the cream spot and the capuccino
        // product, as the Spanish assertion below shows.
        poke.replaces = new[] {
            new TutoElement.ReplaceDTO { decoy = "#SPOT#", spot_id = SpotId.Cream, product_id = ProductId.Capuccino },
            new TutoElement.ReplaceDTO { decoy = "#PRODUCT#", product_id = ProductId.Capuccino },
        };
        Scenes.AddStep(tuto, 2, "tuto_well_done", 1);
        level.SetActive(true);
        var tm = TutorialManager.instance;

        // At half a second the hole is at full scale and the arrow sits at -10 on x. Half a second
        // later the arrow has reached 0.
        Run(0.5f);
        Assert.Equal("¡Bienvenido a tu restaurante!", Text());
        Assert.True(first.gameObject.activeSelf && tm.laca.activeSelf && tm.btn_skip.activeSelf);
        Assert.Equal(1f, first.holes[0].localScale.x, 3);
        Assert.Equal(-10f, first.arrows[0].localPosition.x, 3);
        Run(0.5f);
        Assert.Equal(0f, first.arrows[0].localPosition.x, 3);

        tm.OnClickSkip();
        // This condition arrives while step 0 is still closing; it is kept and counts for step 1.
        tuto.CheckCondition("poke_cream"); // while step 0 closes: waits for step 1
        Run(0.6f);
        Assert.False(first.gameObject.activeSelf);
        Assert.Equal("Toca la nata para hacer el capuchino.", Text());
        Assert.False(tm.btn_skip.activeSelf);
        var machine = WorldIso.instance.GetMachine("spot-cream0");
        // The step is anchored at the cream machine's position plus its center.
        Assert.Equal(machine.transform.localPosition + machine.GetCenter(), (Vector3)((RectTransform)poke.transform).anchoredPosition);

        // Three seconds with only poke_cream met leave step 1 open, because it still needs serve.
        Run(3);
        Assert.Equal("Toca la nata para hacer el capuchino.", Text());
        tuto.CheckCondition("serve");
        Run(0.6f);
        Assert.Equal("¡Bien hecho! El restaurante es tuyo.", Text());
        Assert.True(tm.IsActive && tm.tuto_hud.activeSelf);

        // Step 2's 1-second time, then its close, end the level within these 2 seconds, and
        // tutorial mode, HUD and overlay all turn off.
        Run(2);
        Assert.False(tm.IsActive || tm.tuto_hud.activeSelf || tm.laca.activeSelf);
    }

    /// <summary>
    /// Each row gives the tutorial type, the first step at which orders are enabled, and a list
    /// whose entry i names the only machine (after "spot-") pokeable at step i.
    /// </summary>
    [Theory]
    [InlineData(typeof(TutoLevelCapuccino), 1, ",,coffee,,coffee,cream0,,cream0")]
    [InlineData(typeof(TutoLevelCoffeeFrappe), 1, ",,coffee,,coffee,blender0,,blender0,cream0,,cream0")]
    [InlineData(typeof(TutoLevelCoffeeFrozen), 1, ",,coffee,,coffee,blender0,,blender0")]
    [InlineData(typeof(TutoLevelFruitsFrappe), 1, ",,blender0,,blender0,cream0,,cream0")]
    [InlineData(typeof(TutoLevelFishBean), 1, ",,fryer0,,fryer0,bean-bar")]
    [InlineData(typeof(TutoLevelFishSalad), 1, ",,fryer0,,fryer0,salad-bar")]
    [InlineData(typeof(TutoLevelFishBeanSalad), 1, ",,fryer0,,fryer0,bean-bar,salad-bar")]
    [InlineData(typeof(TutoLevelKebab), 1, ",,kebab,,kebab,bliny0,,bliny0")]
    [InlineData(typeof(TutoLevelGameIntro), 3, ",,,,,,coffee,coffee,coffee")]
    public void EachLevelOpensOrdersGateAndSpotsAtItsSteps(Type type, int orders_step, string pokeable)
    {
        var spots = pokeable.Split(',');
        var tuto = Play(type, 12);
        for (int i = 0; i < 12; i++)
        {
            // GameTest sets the gate to true, so when it reads false before orders_step the
            // tutorial has closed it.
            Assert.Equal(i >= orders_step, TakeOrder.IS_ENABLED);
            if (i == 0) Assert.Equal(0, Consumers());
            if (i == 5) Assert.Equal(1, Consumers());
            foreach (var name in Scenes.MACHINES)
            {
                var poke = WorldIso.instance.GetPoke(name);
                // For the Capuccino row, entry 2 is "coffee" and entry 5 is "cream0", so
                // spot-coffee alone is pokeable at step 2 and spot-cream0 alone at step 5.
                Assert.True(poke.IsPokeable == (i < spots.Length && name == "spot-" + spots[i]), name + " at step " + i);
                // A machine's tip shows exactly when its poke is pokeable.
                Assert.Equal(poke.IsPokeable, WorldIso.instance.GetMachine(name).tip.activeSelf);
            }
            tuto.CheckCondition("next");
            Run(0.6f);
        }
        Assert.False(TutorialManager.instance.tuto_hud.activeSelf);
        // The intro's own end keeps tutorial mode on.
        if (type != typeof(TutoLevelGameIntro)) Assert.False(TutorialManager.instance.IsActive);
    }

    [Fact]
    public void IntroReportsEachStepAndOpensEverythingAtItsEnd()
    {
        // Ten "next" reports close all ten steps. Tracking then holds one tutorial_step event per
        // step, numbered 1 to 10 in order; every poke is open and two consumers exist.
        var tuto = Play(typeof(TutoLevelGameIntro), 10);
        for (int i = 0; i < 10; i++)
        {
            tuto.CheckCondition("next");
            Run(0.6f);
        }
        var steps = Tracking.events.Where(e => e.StartsWith("tutorial_step"));
        Assert.Equal(Enumerable.Range(1, 10).Select(n => "tutorial_step step_index=" + n), steps);
        Assert.All(WorldIso.instance.GetPokes(), p => Assert.True(p.IsPokeable));
        Assert.Equal(2, Consumers());
    }

    /// <summary>
    /// The device language alone picks Spanish, and Japanese yields the English text. An override
    /// wins over the device language in both directions.
    /// </summary>
    [Theory]
    [InlineData(SystemLanguage.Spanish, null, "¡Bienvenido a tu restaurante!")]
    [InlineData(SystemLanguage.Japanese, null, "Welcome to your restaurant!")]
    [InlineData(SystemLanguage.English, SystemLanguage.Spanish, "¡Bienvenido a tu restaurante!")]
    [InlineData(SystemLanguage.Spanish, SystemLanguage.Japanese, "Welcome to your restaurant!")]
    public void GameSpeaksTheDeviceOrOverrideLanguage(SystemLanguage device, SystemLanguage? forced, string welcome)
    {
        Application.systemLanguage = device;
        Scenes.BuildManagers();
        if (forced != null)
        {
            // The second manager is created inactive so its override fields are set before it
            // activates. The assertion reads LocalizationManager.instance, so the new manager must
            // take over that instance.
            var go = new GameObject("LocalizationManager");
            go.SetActive(false);
            var manager = go.AddComponent<LocalizationManager>();
            manager.languages = LocalizationManager.instance.languages;
            manager.override_language = true;
            manager.override_system_language = forced.Value;
            go.SetActive(true);
        }
        Assert.Equal(welcome, LocalizationManager.instance.GetText("tuto_welcome"));
    }

    [Fact]
    public void ConditionsCountOncePerCopyAndNotWithoutConditionsOrAfterTheEnd()
    {
        // Step 0 waits 30 seconds with no condition. Step 1 lists serve twice, so each copy needs
        // its own report.
        var tuto = NewTutorial(typeof(TutoLevel), out var level);
        Scenes.AddStep(tuto, 0, "tuto_welcome", 30);
        var serve = Scenes.AddStep(tuto, 1, "tuto_serve", 0, "serve", "serve");
        level.SetActive(true);
        Run(0.1f);
        // A serve reported while step 0 is open, a step with no conditions, does not count: the
        // welcome text stays.
        tuto.CheckCondition("serve");
        Run(0.6f);
        Assert.Equal("Welcome to your restaurant!", Text());
        TutorialManager.instance.OnClickSkip();
        Run(0.6f);
        tuto.CheckCondition("serve");
        Run(0.6f);
        // One serve satisfies only one copy, so step 1 stays open and still has serve. The second
        // serve closes it, and a serve after the end leaves no serve condition.
        Assert.True(serve.gameObject.activeSelf && tuto.HasCondition("serve"));
        tuto.CheckCondition("serve");
        Run(0.6f);
        Assert.False(serve.gameObject.activeSelf);
        tuto.CheckCondition("serve");
        Run(0.6f);
        Assert.False(tuto.HasCondition("serve"));
    }

    [Fact]
    public void AllConditionsReportedWhileAStepClosesCountForTheNext()
    {
        var tuto = NewTutorial(typeof(TutoLevel), out var level);
        Scenes.AddStep(tuto, 0, "tuto_orders", 0, "take_order");
        Scenes.AddStep(tuto, 1, "tuto_serve", 0, "poke_coffee", "serve");
        Scenes.AddStep(tuto, 2, "tuto_well_done", 30);
        level.SetActive(true);
        Run(0.1f);
        // take_order closes step 0. poke_coffee and serve, reported while it closes, both count
        // for step 1, so within 1.2 seconds step 2 shows.
        tuto.CheckCondition("take_order");
        tuto.CheckCondition("poke_coffee");
        tuto.CheckCondition("serve");
        Run(1.2f);
        Assert.Equal("Well done! The restaurant is yours.", Text());
    }

    [Fact]
    public void SkipIsIgnoredWhileBusyAndSkipOrAMetConditionCancelsTheStepsTimer()
    {
        var tuto = NewTutorial(typeof(TutoLevel), out var level);
        Scenes.AddStep(tuto, 0, "tuto_welcome", 1);
        Scenes.AddStep(tuto, 1, "tuto_orders", 2, "take_order");
        var serve = Scenes.AddStep(tuto, 2, "tuto_serve", 2);
        level.SetActive(true);
        Run(0.1f);
        // The second skip arrives while step 0 is closing and is ignored, so after 0.6 seconds
        // step 1 shows, not step 2.
        TutorialManager.instance.OnClickSkip();
        TutorialManager.instance.OnClickSkip();
        Run(0.6f);
        Assert.Equal("A customer! Tap them to take the order.", Text());
        Run(1);
        Assert.Equal("A customer! Tap them to take the order.", Text());
        // After a further second step 1 is still open, even though its time is 2. take_order then
        // closes it, and within 2 seconds step 2 is active.
        tuto.CheckCondition("take_order");
        Run(2);
        Assert.True(serve.gameObject.activeSelf);
    }
}
