/*
 * Drives a coffee shop level through simulated time to check the wifi router. With fail chance 1
 * it fails at 15, 30 and 45 s, and a tap repairs it. While it is down, its alerts show and the
 * couch turns customers away. Play builds the level and caches the router and couch that Failing,
 * Punched and the taps read, so it must run first. Other cases check couch payouts around failures
 * and game stops, and four conditions that keep the router up.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class WifiTests : GameTest
{
    WifiRouter router;
    WifiCouchSpot couch;

    // A coffee shop level whose router fails at every period (chance 1) or never (chance 0).
    GameObject Play(float fail_chance, bool tutorial = false)
    {
        Scenes.BuildManagers();
        LevelManager.instance.Stage = EnumConfig.StageId.CoffeeShop;
        var level = Scenes.NewLevel();
        if (tutorial) Scenes.AddStep(Scenes.AddTutorial<TutoLevel>(level), 0, "tuto_welcome", 0);
        level.SetActive(true);
        level.GetComponentInChildren<WifiData>().fail_chance = fail_chance;
        router = WorldIso.instance.GetObject("spot-router").GetComponent<WifiRouter>();
        couch = level.GetComponentInChildren<WifiCouchSpot>();
        return level;
    }

    /// <summary>
    /// Runs up to an absolute game time: at Time.time 20.2, At(30.2f) runs 10 s.
    /// </summary>
    static void At(float time) => Run(time - Time.time);

    /// <summary>
    /// UnityEngine.Object overloads ==, so a destroyed customer compares equal to null and counts
    /// as gone.
    /// </summary>
    static bool Gone(Object o) => o == null;

    /// <summary>
    /// Searches parent and its active descendants, returning the first object with that name, or
    /// null.
    /// </summary>
    static GameObject Child(Component parent, string name) =>
        parent.GetComponentsInChildren<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);

    // Both alerts show, and the couch refuses customers, while the router fails.
    bool Failing()
    {
        bool failing = router.fail_alert.activeSelf;
        Assert.Equal(failing, router.lazy_alert.activeSelf);
        Assert.Equal(failing, !couch.CanSit());
        return failing;
    }

    // Steps the time given; true if the router punched with a repair sound meanwhile.
    bool Punched(float seconds)
    {
        bool squashed = false;
        // The 0.001 margin stops float drift in t from adding a step: with seconds 0.2, exactly
        // two 0.1 s steps run.
        for (float t = 0; t < seconds - 0.001f; t += 0.1f)
        {
            Engine.Step(0.1f);
            squashed |= router.transform.localScale.x != 1;
        }
        var sounds = SoundManager.instance.GetComponentsInChildren<AudioSource>().Where(s => s.name.StartsWith("repair-hit") && s.isPlaying).ToList();
        // Stopping the counted sounds leaves the next call to see only repair hits started in its
        // own window.
        sounds.ForEach(s => s.Stop());
        // Exactly one playing sound is required, so two overlapping hits in one window give false.
        return squashed && sounds.Count == 1;
    }

    [Fact]
    public void RouterFailsEachPeriodAndATapFixesIt()
    {
        Play(1);
        Run(14.8f);
        // A tap before the 15 s failure must have no effect: no broke sound and no hit effect.
        Tap(router);
        Assert.False(Failing());
        Assert.False(SoundManager.instance.IsPlayingFx("router-broke"));
        Assert.Null(Child(EffectsManager.instance, "RouterHit"));

        Run(0.4f);
        Assert.True(Failing());
        Assert.True(SoundManager.instance.IsPlayingFx("router-broke"));
        var help = Child(TutorialManager.instance, "help_router_fail");
        Assert.Equal("The wifi is down! Tap the router to fix it.", help.GetComponent<TextMeshProUGUI>().text);

        Tap(router);
        Assert.False(Failing());
        Assert.NotNull(Child(EffectsManager.instance, "RouterHit"));
        Assert.Null(Child(TutorialManager.instance, "help_router_fail"));
        // The windows span 0 to 0.1, 0.1 to 0.3, 0.3 to 0.5 and 0.5 to 0.7 s after the repair tap,
        // so a squash with its sound is expected in the second and fourth only.
        Assert.Equal(new[] { false, true, false, true }, new[] { Punched(0.1f), Punched(0.2f), Punched(0.2f), Punched(0.2f) });

        // The 30 s failure shows the period keeps running after a repair.
        At(30.2f);
        Assert.True(Failing());
    }

    [Theory]
    [InlineData("quit", false)]
    [InlineData("timeout", false)]
    [InlineData("quit", true)]
    public void CouchSeatsCustomersWhoPayUnlessTheRouterFails(string stop_code, bool failing_at_stop)
    {
        // The router fails at 15, 30 and 45 s; the game stops at 45.5 s.
        Play(1);
        // With "timeout" the game ends by itself at 45.5 s; the other case calls StopGame at 45.2
        // s.
        if (stop_code == "timeout") GameLogic.instance.game_time = 45.5f;
        int Takings() => GameLogic.instance.takings;
        CustomerWifi Sit()
        {
            Assert.True(couch.IsSitAvailable() && couch.CanSit());
            var customer = Scenes.NewCustomer();
            couch.SitCustomer(customer);
            Assert.False(couch.IsSitAvailable());
            return customer;
        }

        Run(1);
        var a = Sit(); // angered at 15 s, leaves unpaid at 20 s
        At(15.2f);
        Assert.True(a.angry_face.activeSelf);
        At(19.8f);
        Assert.False(Gone(a));
        At(20.2f);
        // The seat is free again, but CanSit stays false because the router is still down.
        Assert.True(Gone(a) && couch.IsSitAvailable() && !couch.CanSit());
        Assert.Equal(0, Takings());

        Tap(router);
        var b = Sit(); // 15 s of working router: 20.2 to 30 s, then 30.2 to 35.4 s
        At(30.2f);
        Assert.True(b.angry_face.activeSelf);
        Tap(router);
        Assert.False(b.angry_face.activeSelf);
        At(35.2f);
        Assert.False(Gone(b));
        At(35.6f);
        Assert.True(Gone(b));
        Assert.Equal(20, Takings());
        Assert.Equal("+20", Child(EffectsManager.instance, "Money").GetComponent<TextMeshProUGUI>().text);

        var c = Sit(); // seated when the game stops
        At(45.2f);
        if (!failing_at_stop) Tap(router);
        if (stop_code != "timeout") GameLogic.instance.StopGame(stop_code);
        At(46.2f);
        Assert.False(GameLogic.instance.IsRunning);
        // Right after the stop, only a quit with a working router has already paid for c;
        // otherwise takings stay at 20.
        Assert.Equal(stop_code == "quit" && !failing_at_stop ? 40 : 20, Takings());
        At(47.2f);
        Assert.True(Gone(c));
        // By 47.2 s c has left, and it has paid 20 unless the router was down at the stop.
        Assert.Equal(failing_at_stop ? 20 : 40, Takings());
    }

    [Theory]
    [InlineData("chance0")]
    [InlineData("fast")]
    [InlineData("tutorial")]
    [InlineData("stopped")]
    public void RouterNeverFails(string why)
    {
        // Every case except "chance0" uses chance 1, so only the named condition keeps the router
        // up.
        Play(why == "chance0" ? 0 : 1, why == "tutorial");
        if (why == "fast") LevelManager.instance.GetStage(EnumConfig.StageId.None).GetLevel(-1).game_mode = EnumConfig.GameModeId.Fast;
        Run(0.1f);
        if (why == "stopped") GameLogic.instance.StopGame("quit");
        // 31 s covers the 15 and 30 s failures that chance 1 would otherwise bring.
        Run(31);
        Assert.False(Failing());
        Assert.Null(Child(TutorialManager.instance, "help_router_fail"));
    }
}
