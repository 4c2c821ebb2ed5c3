/*
 * Tests the stage map: its paging between worlds, each restaurant button's faces, status UI,
 * prices and piggy, and what buying, speeding up, opening, upgrading and tapping a stage do. It
 * also covers the new-restaurant animation, the looping animations and the construction sound.
 * Build is the shared entry point: it sets the gender pref, builds the managers, runs a setup that
 * edits the saved state, builds the map and runs one second. Tests that check saving call
 * Engine.Reset and then Build again. The helpers step the engine: Until waits for a condition,
 * Moves samples a value, Shows checks faces and UIs, and Page checks the scroll position and
 * arrows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Cur = EnumConfig.CurrencyId;
using Id = EnumConfig.StageId;
using Status = LevelManager.StageDTO.StageStatus;

/// <summary>
/// The stage map: its pages, its restaurant buttons and their piggies.
/// </summary>
public class MapTests : GameTest
{
    StageMapWorld map;
    /// <summary>
    /// Set by Build, including inactive buttons. buttons[i] belongs to stage i + 1, as the tests
    /// pair buttons[1] with Stage(2).
    /// </summary>
    StageButton[] buttons;

    // Managers, then what the saved game holds (setup), then the map, run for a second.
    void Build(Action setup = null, bool gender = true)
    {
        // Passing false leaves the gender pref unset; the button tests expect status UIs to be
        // hidden and tutorial hands shown in that case.
        if (gender) PlayerPrefs.SetString("gender", "f");
        Scenes.BuildManagers();
        // Setup runs after the managers exist and before the map is built, so the map reads the
        // edited state.
        setup?.Invoke();
        map = Scenes.BuildMap();
        buttons = map.GetComponentsInChildren<StageButton>(true);
        Run(1);
    }

    static LevelManager.StageDTO Stage(int id) => LevelManager.instance.GetStage((Id)id);
    static RecollectManager.RecollectDTO Piggy(int id) => RecollectManager.instance.GetRecollect((EnumConfig.RecollectId)id);
    static float Balance(Cur c) => BalanceManager.instance.GetCurrency(c);
    static PopupConfirmSpend Popup => PopupManager.instance.popups[0].GetComponent<PopupConfirmSpend>();
    /// <summary>
    /// Times are in milliseconds: Now + 3725000 reads "01:02:05", which is 3725 seconds.
    /// </summary>
    static long Now => TimeUtils.Now();
    static bool Playing(string fx) => SoundManager.instance.IsPlayingFx(fx);

    static void Until(Func<bool> done, float seconds = 5)
    {
        // Steps in 0.1-second ticks, up to 5 seconds by default, stopping as soon as done holds;
        // the test fails if it never does.
        for (float t = 0; t < seconds && !done(); t += 0.1f) Engine.Step(0.1f);
        Assert.True(done());
    }

    // Still moving: over a second and a half it takes more than two values.
    static bool Moves(Func<Vector3> value)
    {
        var seen = new HashSet<Vector3>();
        for (int i = 0; i < 15; i++) { Engine.Step(0.1f); seen.Add(value()); }
        // Fifteen ticks cover 1.5 seconds. More than two distinct values rules out a value that
        // changed only once.
        return seen.Count > 2;
    }

    // Exactly that face shows, and that status UI only with a gender.
    static void Shows(StageButton b, GameObject face, GameObject ui, bool gender = true)
    {
        var faces = new[] { b.face_open1, b.face_open2, b.face_open3, b.face_closed, b.face_building };
        Assert.Equal(new[] { face }, faces.Where(f => f.activeSelf));
        // With gender off, every status UI must be hidden, even the one passed in.
        foreach (var u in new[] { b.ui_open, b.ui_closed, b.ui_building, b.ui_opening }) Assert.Equal(gender && u == ui, u.activeSelf);
    }

    void Page(double x, bool prev, bool next)
    {
        // Pages sit 720 apart, at 0 and -720. The x position is rounded so small offsets still
        // match.
        Assert.Equal(x, Math.Round(map.world_content.transform.localPosition.x));
        Assert.Equal(prev, map.btn_prev.activeSelf);
        Assert.Equal(next, map.btn_next.activeSelf);
    }

    void Swipe(float dx)
    {
        map.OnScrollBeginDrag();
        map.world_content.transform.localPosition += new Vector3(dx, 0);
        // One second after the drag ends lets the map snap to a page.
        map.OnScrollEndDrag();
        Run(1);
    }

    [Fact]
    public void OpensOnTheLastStagesWorldAndPagesWithinTheWorlds()
    {
        // Stage is set to FishHouse before the map is built. The map opens on the second page with
        // only the back arrow shown, and Stage becomes None.
        Build(() => LevelManager.instance.Stage = Id.FishHouse);
        Assert.Equal(Id.None, LevelManager.instance.Stage);
        Page(-720, true, false);
        // Paging past either end stays put. A 100-unit swipe either way snaps to the neighbouring
        // page, clamped at both ends.
        map.NextPage(); Run(1); Page(-720, true, false);
        map.PrevPage(); Run(1); Page(0, false, true);
        map.PrevPage(); Run(1); Page(0, false, true);
        Swipe(-100); Page(-720, true, false);
        Swipe(-100); Page(-720, true, false);
        Swipe(100); Page(0, false, true);
    }

    [Theory, InlineData(true), InlineData(false)]
    public void EachButtonShowsItsStage(bool gender)
    {
        Build(() =>
        {
            // Stage 1 has 3 + 2 stars, shown as "5/9". Stage 2 still builds for 3725 s. Stage 4's
            // build ended a second ago, so its button is opening.
            Stage(1).levels[0].stars = 3;
            Stage(1).levels[1].stars = 2;
            Stage(2).build_end = Now + 3725000;
            Stage(4).build_end = Now - 1000;
        }, gender);
        var b = buttons;
        Shows(b[0], b[0].face_open1, b[0].ui_open, gender);
        Assert.Equal("5/9", b[0].txt_stars.text);
        Assert.Equal("200", b[0].txt_upgrade_price.text);
        Assert.Equal("coin", b[0].img_upgrade_price.sprite.name);
        Shows(b[1], b[1].face_building, b[1].ui_building, gender);
        Assert.Equal("01:02:05", b[1].txt_building_time.text);
        Assert.Equal("5", b[1].txt_building_price.text);
        // Taking 65000 ms off moves 01:02:05 to 01:01:00; Until waits for the text to refresh.
        Stage(2).build_end -= 65000;
        Until(() => b[1].txt_building_time.text == "01:01:00");
        Shows(b[2], b[2].face_closed, b[2].ui_closed, gender);
        Assert.Equal("1000", b[2].txt_closed_price.text);
        Assert.Equal("coin", b[2].img_closed_price.sprite.name);
        Shows(b[3], b[3].face_open1, b[3].ui_opening, gender);
        // Only the first two buttons have their face and UI containers active.
        Assert.Equal(new[] { true, true, false, false }, b.Select(x => x.cont_faces.activeSelf));
        Assert.Equal(new[] { true, true, false, false }, b.Select(x => x.cont_uis.activeSelf));
        Assert.All(b, x => Assert.Equal(!gender, x.tuto_hand.activeSelf));
    }

    [Fact]
    public void BuyingAClosedStageTakesThePriceAndStartsBuilding()
    {
        // Coins start at 500. Stage 2 costs 300, leaving 200, and builds for 30 seconds.
        Build();
        buttons[1].OnClick();
        Assert.Equal("300 Coins", Popup.txt_price.text);
        Popup.OnConfirm();
        Run(1);
        Assert.Equal(200, Balance(Cur.Coins));
        Assert.Equal(Status.Building, Stage(2).GetStatus);
        Shows(buttons[1], buttons[1].face_building, buttons[1].ui_building);
        Assert.Equal("00:00:30", buttons[1].txt_building_time.text);

        // Stage 3 costs 1000, more than the 200 left, so no popup opens; the shop menu opens for
        // the missing 800.
        buttons[2].OnClick();
        Assert.False(Popup.gameObject.activeSelf);
        Assert.True(MallerManager.instance.menu.activeSelf);
        Assert.Equal(Cur.Coins, MallerManager.instance.currency_id);
        Assert.Equal("800 Coins", MallerManager.instance.txt_missing.text);
    }

    [Fact]
    public void SpeedingUpABuildingStageTakesTheAccelPriceAndOpensIt()
    {
        // Speeding up costs 5 gems, and the 20 gems become 15. The stage then waits to be opened
        // rather than opening at once.
        Build(() => Stage(2).build_end = Now + 30000);
        buttons[1].OnClick();
        Assert.Equal("5 Gems", Popup.txt_price.text);
        Popup.OnConfirm();
        Run(1);
        Assert.Equal(15, Balance(Cur.Gems));
        Assert.Equal(Status.Opening, Stage(2).GetStatus);
        Shows(buttons[1], buttons[1].face_open1, buttons[1].ui_opening);
    }

    [Fact]
    public void TappingAnOpeningStageOpensItAndStartsItsPiggy()
    {
        // The build ended a second ago, so the stage is opening. The tap opens it with fireworks
        // and a sound and enables its piggy.
        Build(() => Stage(2).build_end = Now - 1000);
        var b = buttons[1];
        Tap(b);
        Run(2);
        Assert.Equal(Status.Open, Stage(2).GetStatus);
        Shows(b, b.face_open1, b.ui_open);
        Assert.True(b.particle_fireworks.activeSelf);
        Assert.True(Playing("opening-restaurant"));
        Assert.True(Piggy(2).enabled);
        // Moving the piggy's start back 60000 ms, one minute, fills it to 8 of 80.
        Piggy(2).start -= 60000;
        Until(() => b.btn_collect.txt_reward.text == "8/80");
    }

    [Fact]
    public void TappingAnOpenStagePlaysItUnlessDraggedOrCovered()
    {
        // The StageMap scene is loaded first so the later switch to LevelMap can be seen.
        SceneManager.LoadScene("StageMap");
        Build();
        var b = buttons[0];
        Input.mousePosition = b.transform.position;
        b.SendMessage("OnMouseDown");
        // A 40-unit drag between down and up cancels this tap. The popup opened by buttons[1] then
        // covers the map, so the next tap also does nothing.
        map.OnDragValueChanged(new Vector2(40, 0));
        b.SendMessage("OnMouseUpAsButton");
        buttons[1].OnClick();
        Tap(b);
        Assert.Equal("StageMap", SceneManager.GetActiveScene().name);
        Assert.Equal(Id.None, LevelManager.instance.Stage);

        // Once the popup is cancelled, a tap plays stage 1 and loads LevelMap.
        Popup.OnCancel();
        Tap(b);
        Assert.Equal("LevelMap", SceneManager.GetActiveScene().name);
        Assert.Equal(Id.CoffeeShop, LevelManager.instance.Stage);
    }

    [Fact]
    public void UpgradingTheDecorRaisesFaceAndPiggyUpToTheTop()
    {
        Build();
        var b = buttons[0];
        var decor = SpotManager.instance.GetItem(EnumConfig.SpotId.Decor);
        b.OnClick();
        // The first decor upgrade costs 200 coins; collecting the piggy adds 50, hence 350. The
        // face moves to open2, and the piggy rises to level 1 and empties to 0/100.
        Popup.OnConfirm();
        Run(1.5f);
        Assert.Equal(1, decor.GetLevel(Id.CoffeeShop));
        Assert.Equal(350, Balance(Cur.Coins)); // 500 - 200, + 50 from the piggy
        Shows(b, b.face_open2, b.ui_open);
        Assert.Equal(1, Piggy(1).level);
        Assert.Equal("0/100", b.btn_collect.txt_reward.text);
        Assert.Equal("10", b.txt_upgrade_price.text);
        Assert.Equal("gem", b.img_upgrade_price.sprite.name);

        // Fifteen of the 20 gems are removed, so the 10-gem upgrade opens the shop for the missing
        // 5.
        BalanceManager.instance.SubstractCurrency(Cur.Gems, 15);
        b.OnClick();
        Assert.False(Popup.gameObject.activeSelf);
        Assert.Equal("5 Gems", MallerManager.instance.txt_missing.text);

        // With 20 gems back, the upgrade leaves 10. The face reaches open3, the piggy reaches
        // level 2, and the price box hides because there is no higher upgrade.
        BalanceManager.instance.AddCurrency(Cur.Gems, 15);
        b.OnClick();
        Popup.OnConfirm();
        Run(1.5f);
        Assert.Equal(10, Balance(Cur.Gems));
        Shows(b, b.face_open3, b.ui_open);
        Assert.Equal(2, Piggy(1).level);
        Assert.False(b.box_upgrade_price.activeSelf);
    }

    [Fact]
    public void AnUpgradedStageKeepsItsPiggyLevelOnTheNextStart()
    {
        Build();
        buttons[0].OnClick();
        Popup.OnConfirm();
        Run(1.5f);
        // The upgrade made before Engine.Reset comes back in the next Build: face, piggy level and
        // an empty piggy.
        Engine.Reset();
        Build();
        Shows(buttons[0], buttons[0].face_open2, buttons[0].ui_open);
        Assert.Equal(1, Piggy(1).level);
        Assert.Equal("0/100", buttons[0].btn_collect.txt_reward.text);
    }

    [Fact]
    public void ShowNewRestaurantPansPopsThenCallsBack()
    {
        Build();
        var b = buttons[2];
        bool called = false;
        // For two seconds the callback waits and the button stays at scale 0. Within the next 0.6
        // s it is called and the map is on the second page. Another 1.5 s brings the button to
        // full scale with confetti.
        map.ShowNewRestaurant(Id.FishHouse, () => called = true);
        Run(2);
        Assert.False(called);
        Assert.Equal(0, b.transform.localScale.x);
        Run(0.6f);
        Assert.True(called);
        Page(-720, true, false);
        Run(1.5f);
        Assert.Equal(1, b.transform.localScale.x);
        Assert.True(b.particle_confetti.activeSelf);
        Assert.True(b.ani_new.transform.GetChild(0).gameObject.activeInHierarchy);

        called = false;
        // Id.None calls back at once, without running the engine.
        map.ShowNewRestaurant(Id.None, () => called = true);
        Assert.True(called);
    }

    [Fact]
    public void PiggyShowsGrowsCollectsAndIsSaved()
    {
        Build();
        var piggy = buttons[0].btn_collect;
        Assert.Equal("50/50", piggy.txt_reward.text);
        // The first click collects the full 50 coins, 500 + 50 = 550. The second finds the piggy
        // empty and adds nothing.
        piggy.OnClick();
        piggy.OnClick(); // empty: nothing more
        Assert.Equal(550, Balance(Cur.Coins));
        Assert.Equal("0/50", piggy.txt_reward.text);

        Run(1.5f);
        // Moving the start back 120000 ms, two minutes, adds 10 coins to the piggy, shown as a
        // "+10" effect.
        Piggy(1).start -= 120000;
        TextMeshProUGUI money = null;
        Until(() => (money = EffectsManager.instance.GetComponentsInChildren<TextMeshProUGUI>().FirstOrDefault(t => t.name == "Money")) != null);
        Assert.Equal("+10", money.text);
        Assert.Equal("10/50", piggy.txt_reward.text);

        Engine.Reset();
        Build();
        // After a reload the collected coins are still there and the piggy reads 0/50.
        Assert.Equal(550, Balance(Cur.Coins));
        Assert.Equal("0/50", buttons[0].btn_collect.txt_reward.text);
    }

    [Fact]
    public void AnimationsLoopAndOneConstructionSoundPlays()
    {
        Build(() =>
        {
            // Stages 1 and 2 both build for a minute, so two building zones animate.
            Stage(1).is_open = false;
            Stage(1).build_end = Stage(2).build_end = Now + 60000;
        });
        var zones = buttons.Take(2).Select(x => x.face_building.GetComponent<StageBuildingZone>()).ToArray();
        // After 30 seconds the tools, the next arrow and the construction sound are still going,
        // so they loop.
        Run(30);
        foreach (var z in zones)
        {
            Assert.True(Moves(() => z.hammer.transform.localRotation.eulerAngles));
            Assert.True(Moves(() => z.pickaxe.transform.localRotation.eulerAngles));
            Assert.True(Moves(() => z.saw.transform.localPosition));
        }
        Assert.True(Moves(() => map.btn_next.transform.localPosition));
        Assert.True(Playing("construction-set"));

        // The sound stops while the second page shows and resumes on return.
        map.NextPage(); Run(1);
        Assert.False(Playing("construction-set"));
        map.PrevPage(); Run(1);
        Assert.True(Playing("construction-set"));

        // Stage 1's building ends but stage 2's continues, so the sound keeps playing. It stops
        // once both are done.
        Stage(1).build_end = Now;
        Until(() => !buttons[0].face_building.activeSelf);
        Assert.True(Playing("construction-set"));
        Stage(2).build_end = Now;
        Until(() => !buttons[1].face_building.activeSelf);
        Assert.False(Playing("construction-set"));

        LevelManager.instance.Stage = Id.CoffeeShop;
        var level = Scenes.NewLevel();
        level.SetActive(true);
        Run(0.1f);
        var router = level.GetComponentsInChildren<WifiRouter>()[0];
        // The router's fail alert is still moving 30 seconds after the failure.
        router.SendMessage("Fail");
        Run(30);
        Assert.True(Moves(() => router.fail_alert.transform.localPosition));
    }

    [Fact]
    public void ThePlayedLevelIsTheFirstWithoutStarsAndDecorGoesUpOneLevelAtATime()
    {
        Scenes.BuildManagers();
        var stage = Stage(2);
        stage.levels[0].stars = 2;
        // GetLevel(-1) skips levels that have stars: with level 0 at 2 stars it returns level 1,
        // and with every level at 1 star it returns level 2.
        Assert.Same(stage.levels[1], stage.GetLevel(-1));
        stage.levels.ForEach(l => l.stars = 1);
        Assert.Same(stage.levels[2], stage.GetLevel(-1));

        var decor = SpotManager.instance.GetItem(EnumConfig.SpotId.Decor);
        // Decor level 102 cannot be bought before 101. 101 can be bought only once, and only for
        // FruitBar; CoffeeShop stays at 0.
        Assert.False(SpotManager.instance.Upgrade(102, Id.FruitBar));
        Assert.True(SpotManager.instance.Upgrade(101, Id.FruitBar));
        Assert.False(SpotManager.instance.Upgrade(101, Id.FruitBar));
        Assert.Equal(new[] { 1, 0 }, new[] { decor.GetLevel(Id.FruitBar), decor.GetLevel(Id.CoffeeShop) });
    }
}
