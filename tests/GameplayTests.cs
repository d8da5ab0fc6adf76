/*
 * Exercises gameplay components in a bare scene by stepping the engine loop one thirtieth of a
 * second at a time. It covers difficulty by distance, frame hold and camera shake, the staged
 * start-up of the gameplay systems, and billboards with rewarded ads. Most fixtures add components
 * to an object created inactive, fill every field with fresh assets and with events that log into
 * raised, and only then activate it, so start-up code sees wired fields. Timings are checked in
 * frames or in ranges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EZCameraShake;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class DifficultyTests : SceneTest
{
    DistanceToDificulty Build()
    {
        var obj = Inactive("Distance System");
        var d = obj.AddComponent<DistanceToDificulty>();
        (d.distance, d.deltaDistance, d.dificulty) = (Asset<FloatVariable>(), Asset<FloatVariable>(), Asset<FloatVariable>());
        (d.globalScroll, d.telegraphTimeMultiplier, d.thisMatchDeaths) = (Asset<FloatVariable>(), Asset<FloatVariable>(), Asset<FloatVariable>());
        (d.dificultyChange, d.dificultyEventSend) = (Event("dificultyChange"), Event("dificultyEventSend"));
        d.playerAnim = obj.AddComponent<Animator>();
        obj.SetActive(true);
        return d;
    }

    /// <summary>
    /// Sets each distance in turn, steps one frame so the component can react, and reads the level
    /// as an integer; ToArray forces the steps to run, in order.
    /// </summary>
    static int[] Walk(DistanceToDificulty d, params float[] distances) =>
        distances.Select(at =>
        {
            d.distance.value = at;
            EngineLoop.Step(Frame);
            return (int)d.dificulty.value;
        }).ToArray();

    [Fact]
    public void LevelsRiseByDistanceThenAlternateSixAndEightPast2500()
    {
        var d = Build();
        d.thisMatchDeaths.value = 2;
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8 }, Walk(d, 0, 150, 300, 700, 1100, 1300, 1600, 2100));
        // One dificultyChange per level, so no level fires twice on the way up.
        Assert.Equal(8, raised.Count(e => e == "dificultyChange"));
        Assert.Equal((8, 2100, 2), (d.currentDificulty, d.currentDistance, d.currentMatchDeaths));

        // With deltaDistance at 499, distance 2999 still reads 8; each pass below then adds 500,
        // giving 999 at 3000 for 6, 1499 at 3500 for 8 and 1999 at 4000 for 6.
        d.deltaDistance.value = 499;
        Assert.Equal(new[] { 8 }, Walk(d, 2999));
        var levels = new List<int>();
        for (int i = 0; i < 3; i++)
        {
            d.deltaDistance.value += 500;
            levels.AddRange(Walk(d, 3000 + 500 * i));
        }
        Assert.Equal(new[] { 6, 8, 6 }, levels);
    }

    [Fact]
    public void ResetRearmsLevelsOneToSixOnlyAndPepperSkipsOneToThree()
    {
        var d = Build();
        Walk(d, 0, 150, 300, 700, 1100, 1300, 1600, 2100);
        d.ResetChangeFlags();
        // Distance 1600 gave 7 on the way up; after ResetChangeFlags it gives 6, as only levels
        // one to six fire again.
        Assert.Equal(new[] { 6 }, Walk(d, 1600));

        EngineLoop.Reset();
        var pepper = Build();
        pepper.PepperActive();
        // Pepper skips levels one to three: up to 300 the level stays 0, and 700 goes straight to
        // 4.
        Assert.Equal(new[] { 0, 0, 0, 4 }, Walk(pepper, 0, 150, 300, 700));
    }
}

public class FrameHoldAndShakeTests : SceneTest
{
    [Fact]
    public void FrameHoldStopsTimeForTheHoldInRealTime()
    {
        var hold = new GameObject("Scene Master").AddComponent<FrameHold>();
        hold.holdTime = 0.5f;
        hold.FrameHoldMethod();
        // Run(0.4) is 12 frames, inside the 0.5 second hold, and 0.2 seconds more passes it; the
        // frames pass while timeScale is 0, so the hold ends on real time.
        Run(0.4f);
        Assert.Equal(0f, Time.timeScale);
        Run(0.2f);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ShakeMultipliesMagnitudeAndRoughnessByEachSetFlag()
    {
        var camera = new GameObject("Main Camera").AddComponent<CameraShaker>();
        var shake = new GameObject("Vehicle System").AddComponent<VehicleShake>();
        (shake.magnitude, shake.roughness) = (2f, 3f);
        shake.Shake();
        shake.SetNormal();
        shake.SetHard();
        shake.Shake();
        shake.SetEasy();
        shake.SetMonster();
        shake.Shake();
        // The second shake is 1.56 times the first and the third is 1.4 times the second, so the
        // earlier factor still applies; rounding to three places absorbs float error.
        Assert.Equal(new[] { (2f, 3f), (3.12f, 4.68f), (4.368f, 6.552f) },
            camera.shakes.Select(s => (MathF.Round(s.magnitude, 3), MathF.Round(s.roughness, 3))));
    }
}

public class StagedStartTests : SceneTest
{
    static readonly string[] Order = { "sceneMaster", "backgroundSystem", "crumbSystem", "vehicleSystem", "distanceSystem", "playerSystem", "canvases" };

    /// <summary>Steps until gameplay is on; returns the frame each system came on and how many
    /// systems were on when gameplaySystemsLoaded was raised.</summary>
    (List<(string name, int frame)> on, int onAtLoaded) Start(bool frameDelay, int bundlesAtFrame)
    {
        var systems = Order.Select(name => new GameObject(name)).ToArray();
        var obj = Inactive("Initialization");
        var s = obj.AddComponent<InitializationTimeSlicing>();
        (s.sceneMaster, s.backgroundSystem, s.crumbSystem, s.vehicleSystem) = (systems[0], systems[1], systems[2], systems[3]);
        (s.distanceSystem, s.playerSystem, s.canvases, s.frameDelay) = (systems[4], systems[5], systems[6], frameDelay);
        (s.gameplayActivated, s.bundlesLoaded, s.gameplaySystemsLoaded) = (Asset<BoolVariable>(), Asset<BoolVariable>(), Asset<GameEvent>());
        int onAtLoaded = -1;
        // Counts the active systems when gameplaySystemsLoaded fires, showing it fires only after
        // all seven are on; -1 means it never fired.
        s.gameplaySystemsLoaded.listeners.AddListener(() => onAtLoaded = systems.Count(g => g.activeSelf));
        obj.SetActive(true);
        Assert.DoesNotContain(systems, g => g.activeSelf);

        var on = new List<(string name, int frame)>();
        // Capped at 1000 frames so a stalled start ends the test instead of hanging.
        for (int frame = 0; !s.gameplayActivated.value && frame < 1000; frame++)
        {
            // int.MaxValue keeps bundles unloaded for the whole run.
            s.bundlesLoaded.value = frame >= bundlesAtFrame;
            EngineLoop.Step(Frame);
            // Records each system on the first frame it is seen active; the name check stops later
            // frames from adding it again.
            on.AddRange(systems.Where(g => g.activeSelf && on.All(o => o.name != g.name)).Select(g => (g.name, frame)));
        }
        return (on, onAtLoaded);
    }

    [Fact]
    public void SystemsComeOnInOrderADelayApartOnceBundlesLoadOrAfterTheCap()
    {
        // Bundles at frame 30 start the first system by frame 32; bundles that never load fall
        // back to a cap near frame 150, five seconds at 30 frames.
        foreach (var (bundlesAt, firstAt) in new[] { (30, 30), (int.MaxValue, 150) })
        {
            EngineLoop.Reset();
            var (on, onAtLoaded) = Start(false, bundlesAt);
            Assert.Equal(Order, on.Select(o => o.name));
            Assert.InRange(on[0].frame, firstAt, firstAt + 2);
            Assert.All(on.Zip(on.Skip(1)), p => Assert.InRange(p.Second.frame - p.First.frame, 15, 16));
            Assert.Equal(7, onAtLoaded);
        }
    }

    [Fact]
    public void PerFramePathTurnsOneSystemOnAFrameCanvasesLast()
    {
        var (on, onAtLoaded) = Start(true, int.MaxValue);
        Assert.Equal(Order, on.Select(o => o.name));
        // With frameDelay, the first two systems share frame 0 and each later one follows a frame
        // after, without waiting for bundles.
        Assert.Equal(new[] { 0, 0, 1, 2, 3, 4, 5 }, on.Select(o => o.frame));
        Assert.Equal(7, onAtLoaded);
    }
}

public class BillboardTests : SceneTest
{
    TextMeshProUGUI popUp;

    ItemOutdoor Build()
    {
        popUp = Managers();
        var prefabs = Inactive("Prefabs");
        GameObject Billboard()
        {
            var billboard = new GameObject("Billboard");
            billboard.transform.SetParent(prefabs.transform);
            billboard.AddComponent<SpriteRenderer>().sprite = new Sprite { bounds = new Bounds { size = new Vector3(12, 8, 0) } };
            return billboard;
        }
        var obj = Inactive("Vehicle System");
        var o = obj.AddComponent<ItemOutdoor>();
        (o.outdoorPrefabDouble, o.outdoorPrefabLife, o.outdoorPrefabDistance) = (Billboard(), Billboard(), Billboard());
        (o.globalScroolSpeed, o.distance) = (Asset<FloatVariable>(), Asset<FloatVariable>());
        (o.isScrolling, o.vehicleActive, o.outdoorActive, o.outdoorShown) = (Asset<BoolVariable>(), Asset<BoolVariable>(), Asset<BoolVariable>(), Asset<BoolVariable>());
        (o.adDouble, o.adLife, o.adCrumbs) = (Asset<BoolVariable>(), Asset<BoolVariable>(), Asset<BoolVariable>());
        (o.doubleCalled, o.lifeCalled, o.crumbsCalled) = (Asset<BoolVariable>(), Asset<BoolVariable>(), Asset<BoolVariable>());
        (o.returnFromAd, o.adShown) = (Event("returnFromAd"), Event("adShown"));
        (o.globalScroolSpeed.value, o.isScrolling.value, o.doubleDuration, o.lifeDuration, o.crumbsDuration) = (1f, true, 100f, 100f, 100f);
        (o.probability, o.checkTimer) = (100f, 0.5f);
        obj.SetActive(true);
        return o;
    }

    [Fact]
    public void CalledBillboardScrollsInRetiresAndAFinishedAdGrantsItsBonusForItsDistance()
    {
        Online();
        var o = Build();
        // Waits up to 300 frames for a call, then pushes the timer to 1000 so no second call
        // starts during the test.
        for (int frame = 0; o.currentOutdoor == null && frame < 300; frame++) EngineLoop.Step(Frame);
        o.checkTimer = 1000;
        // Maps the called name to a 1-based index (double 1, life 2, crumbs 3), the same numbers
        // ShowAd takes; the billboard is the single child of the matching child of the system.
        int index = Array.IndexOf(new[] { "double", "life", "crumbs" }, o.currentOutdoor) + 1;
        var billboard = o.transform.Cast<Transform>().ElementAt(index - 1).Cast<Transform>().Single();
        Assert.True(billboard.gameObject.activeSelf);
        Assert.False(o.vehicleActive.value);
        float calledAt = billboard.position.x;
        // A called billboard is active, takes the vehicle off, starts at x 11 to 12 and moves left
        // on the next frame.
        Assert.InRange(calledAt, 11f, 12f);
        EngineLoop.Step(Frame);
        Assert.True(billboard.position.x < calledAt);

        for (int frame = 0; billboard.gameObject.activeSelf && frame < 600; frame++)
        {
            o.distance.value += 1;
            EngineLoop.Step(Frame);
        }
        Assert.False(billboard.gameObject.activeSelf);
        // Once retired, it is parked at outdoorPoolPos and the vehicle returns, while outdoorShown
        // stays true.
        Assert.Equal(o.outdoorPoolPos, (Vector2)billboard.position);
        Assert.True(o.vehicleActive.value);
        Assert.True(o.outdoorShown.value, "retired once off screen, while the spawn margin still holds");

        var bonus = new[] { o.adDouble, o.adLife, o.adCrumbs }[index - 1];
        o.ShowAd(index);
        EngineLoop.Step(Frame);
        Assert.True(bonus.value);
        Assert.Equal(new[] { "returnFromAd", "adShown" }, raised);
        float granted = o.distance.value;
        for (int frame = 0; bonus.value && frame < 600; frame++)
        {
            o.distance.value += 5;
            EngineLoop.Step(Frame);
        }
        // Distance grows by 5 a frame until the bonus ends; the range gives slack over the
        // 100-unit duration set in Build.
        Assert.InRange(o.distance.value - granted, 100f, 120f);
    }

    [Theory]
    [InlineData(ShowResult.Failed, "The ad failed to show.")]
    [InlineData(ShowResult.Skipped, "Loading ad...")]
    public void AdNotFinishedGrantsNothing(ShowResult end, string message)
    {
        var o = Build();
        // Neither a failed nor a skipped view sets adLife or raises an event; only the popup text
        // differs.
        Advertisement.viewerEnds = end;
        o.ShowAd(2);
        EngineLoop.Step(Frame);
        Assert.Equal(message, popUp.text);
        Assert.False(o.adLife.value);
        Assert.Empty(raised);
    }

    [Fact]
    public void AdNeverReadyShowsTheLimitMessageAfterTenRealSeconds()
    {
        var o = Build();
        Advertisement.ready = false;
        o.ShowAd(1);
        // With timeScale at 0, the ten-second limit still runs out between 9.9 and 10.1 seconds of
        // stepped frames.
        Time.timeScale = 0;
        Run(9.9f);
        Assert.Equal("Loading ad...", popUp.text);
        Run(0.2f);
        Assert.Equal("The ad could not load. Try again later.", popUp.text);
    }

    [Fact]
    public void OfflineNoBillboardIsCalled()
    {
        // Without Online the scene stays offline, so after ten seconds no billboard has been
        // called.
        var o = Build();
        Run(10f);
        Assert.Null(o.currentOutdoor);
        Assert.False(o.outdoorActive.value);
    }
}
