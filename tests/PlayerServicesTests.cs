/*
 * Checks player-facing services, each built in a bare scene where Managers supplies the popup,
 * gold flag, localization and player email. It covers mailing-list events and the rate-us panel by
 * session count, keeping a single edition manager, showing objects by edition, Google sign-in with
 * save loading, history crumb buttons and video, and skins unlocked by distance. The rate-us panel
 * and the Google UIs are checked through console text that Output captures.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class MailingListTests : SceneTest
{
    GetPlayerEmail Build(string language)
    {
        Managers();
        var obj = Inactive("Scene Master");
        var email = obj.AddComponent<GetPlayerEmail>();
        (email.sendEmailBase, email.sendEmailBasePtBr) = (Event("base"), Event("basePtBr"));
        (email.sendEmailNormal, email.sendEmailSpecial) = (Event("normal"), Event("special"));
        email.playerConfig = Asset<PlayerConfiguration>();
        email.playerConfig.language = language;
        email.RateUsPanel = Inactive("Rate Us Panel");
        obj.SetActive(true);
        // Two frames run the component's start-up before any session is added.
        Run(2 * Frame);
        return email;
    }

    /// <summary>
    /// Clears raised before each of seven AddToSessions calls and joins what that call raised, so
    /// an empty string marks a session with no list event.
    /// </summary>
    string[] SevenSessions(GetPlayerEmail email) =>
        Enumerable.Range(1, 7).Select(_ =>
        {
            raised.Clear();
            email.AddToSessions();
            return string.Join(",", raised);
        }).ToArray();

    [Fact]
    public void OnlineSessionsOneThreeAndSevenRaiseTheirListsOnceAndRateUsComesAboveSeven()
    {
        Online();
        var email = Build("English");
        string RateUs() => Output(() =>
        {
            email.CheckRateUSFunction();
            Run(1.1f);
        });
        // Session 1 raises base, session 3 normal and session 7 special; the email comes from the
        // GooglePlayManager that Managers adds.
        Assert.Equal(new[] { "base", "", "normal", "", "", "", "special" }, SevenSessions(email));
        Assert.Equal("player@example.com", email.email);
        // After seven sessions the rate check, given 1.1 seconds, prints nothing; an eighth
        // session makes it print.
        Assert.DoesNotContain("Rate Panel Called", RateUs());
        email.AddToSessions();
        Assert.Contains("Rate Panel Called", RateUs());

        EngineLoop.Reset();
        Online();
        // Portuguese swaps the first-session event for basePtBr.
        Assert.Equal("basePtBr", SevenSessions(Build("Portuguese"))[0]);
    }

    [Fact]
    public void OfflineNoListEventIsRaised()
    {
        // Without Online, no session raises anything.
        Assert.All(SevenSessions(Build("English")), Assert.Empty);
    }
}

public class EditionTests : SceneTest
{
    [Fact]
    public void FirstManagerStaysAndObjectsShowByEdition()
    {
        foreach (var gold in new[] { true, false })
        {
            EngineLoop.Reset();
            var first = Inactive("Gold Version Manager");
            first.AddComponent<GoldVersionManager>().isGold = gold;
            first.SetActive(true);
            var second = new GameObject("Gold Version Manager");
            second.AddComponent<GoldVersionManager>();
            var goldOnly = new GameObject("Gold Badge");
            goldOnly.AddComponent<SetActiveIfGold>();
            var freeOnly = new GameObject("Buy Gold Button");
            freeOnly.AddComponent<SetActiveIfGold>().ifGoldIsOff = true;
            EngineLoop.Step(Frame);
            // Unity's equality reads a destroyed object as null, so the second manager is gone
            // after one frame and the first stays the instance.
            Assert.True(second == null);
            Assert.Same(first.GetComponent<GoldVersionManager>(), GoldVersionManager.instance);
            // By default SetActiveIfGold shows its object only in the gold edition; ifGoldIsOff
            // inverts that.
            Assert.Equal((gold, !gold), (goldOnly.activeSelf, freeOnly.activeSelf));
        }
    }
}

public class GoogleSignInTests : SceneTest
{
    /// <summary>
    /// Builds a save with two skins, one of them bought, and a Google system wired to it; the
    /// inventory is returned so tests can see what loading puts there.
    /// </summary>
    GooglePlayGamesSystem Build(out SkinInventory inventory)
    {
        var owned = Asset<Skin>();
        owned.buyed = true;
        var save = Asset<SaveLoadSystem>();
        (save.skinInventory, save.skins) = (Asset<SkinInventory>(), new() { Asset<Skin>(), owned });
        inventory = save.skinInventory;
        var google = Asset<GooglePlayGamesSystem>();
        (google.saveSystem, google.googleConnected) = (save, Event("googleConnected"));
        return google;
    }

    [Fact]
    public void InitializeGoogleConnectsLoadsTheSaveAndOnlyThenOpensTheUIs()
    {
        var popUp = Managers();
        var google = Build(out var inventory);
        string UIs() => Output(() =>
        {
            google.ShowAchievements();
            google.ShowLeaderboard();
        });
        // Before sign-in, asking for the UIs prints nothing.
        Assert.Equal("", UIs());
        google.InitializeGoogle();
        EngineLoop.Step(Frame);
        Assert.True(google.connected);
        Assert.Equal(new[] { "googleConnected" }, raised);
        Assert.Equal("Google Connected", popUp.text);
        // Loading keeps only the bought skin in the inventory.
        Assert.True(inventory.skins.Single().buyed);
        Assert.Contains("Achievements", UIs());
        Assert.Contains("YOUR_LEADERBOARD_ID", UIs());
    }

    [Fact]
    public void ConnectBeforeActivationFailsButLoadsAndWhenSignedInSaysAlreadyConnected()
    {
        var popUp = Managers();
        var google = Build(out var inventory);
        // Connecting before InitializeGoogle reports not connected and raises nothing, yet the
        // inventory still receives the one bought skin.
        google.GoogleConnect();
        EngineLoop.Step(Frame);
        Assert.Equal(("Google Not Connected", false), (popUp.text, google.connected));
        Assert.Empty(raised);
        Assert.Single(inventory.skins);

        google.InitializeGoogle();
        // Cleared so the check below sees only what the second connect raises.
        raised.Clear();
        google.GoogleConnect();
        EngineLoop.Step(Frame);
        Assert.Equal("Google Already Connected", popUp.text);
        Assert.Equal(new[] { "googleConnected" }, raised);
    }
}

public class HistoryCrumbTests : SceneTest
{
    /// <summary>
    /// Makes a crumb with the given number of locked levels, icons, and a clip named after the
    /// count; unlocked holds 1-based level numbers, as Crumb(7, 1, 7) shows.
    /// </summary>
    static HistoryCrumb Crumb(int levels, params int[] unlocked)
    {
        var crumb = Asset<HistoryCrumb>();
        crumb.historyClip = new VideoClip { name = "clip " + levels };
        crumb.levels = Enumerable.Repeat(false, levels).ToList();
        crumb.levelIcons = Enumerable.Range(0, levels).Select(_ => new Sprite()).ToList();
        foreach (var level in unlocked) crumb.UnlockLevel(level);
        return crumb;
    }

    /// <summary>
    /// Builds a button prefab under prefabs with one Image per level, each parented to the button.
    /// </summary>
    GameObject Button(GameObject prefabs, int levels)
    {
        var button = Inactive("Crumb Button", prefabs);
        var select = button.AddComponent<HistoryCrumbSelect>();
        select.playHistoryCrumb = Event("playHistoryCrumb");
        for (int i = 0; i < levels; i++)
            select.lvls.Add(new GameObject("Level").AddComponent<Image>());
        select.lvls.ForEach(level => level.transform.SetParent(button.transform));
        button.SetActive(true);
        return button;
    }

    /// <summary>
    /// Builds the canvas that shows video on a RawImage and the player object that points at it;
    /// the RawImage is returned so tests can read the texture shown.
    /// </summary>
    static RawImage VideoCanvas()
    {
        var video = Inactive("Video Canvas");
        var rawImage = video.AddComponent<RawImage>();
        video.AddComponent<StreamVideoOnCanvas>().player = video.AddComponent<VideoPlayer>();
        video.SetActive(true);
        new GameObject("History Crumb Player").AddComponent<HistoryCrumbPlayer>().videoplayer = video;
        return rawImage;
    }

    [Fact]
    public void PanelGetsAButtonPerCrumbShowingItsUnlockedLevelsAndAFullCrumbPlaysItsClip()
    {
        var crumbs = new[] { Crumb(3, 1, 2, 3), Crumb(4, 2), Crumb(7, 1, 7), Crumb(5, 1) };
        var prefabs = Inactive("Prefabs");
        var panel = Inactive("History Crumb Panel");
        var ui = panel.AddComponent<HistoryCrumbSelectUI>();
        (ui.selectButton3, ui.selectButton4, ui.selectButton7) = (Button(prefabs, 3), Button(prefabs, 4), Button(prefabs, 7));
        ui.historyCrumbs.AddRange(crumbs);
        var rawImage = VideoCanvas();
        rawImage.GetComponent<VideoPlayer>().prepareSeconds = 2f;
        panel.SetActive(true);
        EngineLoop.Step(Frame);

        var buttons = panel.transform.Cast<Transform>().Select(t => t.GetComponent<HistoryCrumbSelect>()).ToList();
        // Only the 3, 4 and 7 level crumbs get buttons, since no 5-level button is given.
        Assert.Equal(crumbs.Take(3), buttons.Select(b => b.crumb));
        Assert.All(buttons, b =>
        {
            Assert.All(b.lvls, level => Assert.Same(b.transform, level.transform.parent));
            // Each level image shows its icon when unlocked and no sprite when locked.
            Assert.Equal(b.crumb.levels.Select((on, i) => on ? b.crumb.levelIcons[i] : null), b.lvls.Select(level => level.sprite));
        });
        buttons[0].ShowHistoryCrumb();
        // 3.1 seconds covers the 2 seconds of preparation set above.
        Run(3.1f);
        Assert.Equal("clip 3", rawImage.texture.name);
        Assert.Equal(new[] { "playHistoryCrumb" }, raised);
    }

    [Fact]
    public void CrumbIsFullOnlyWhenEveryLevelIsAndALockedOnePlaysNothing()
    {
        var crumb = Crumb(3, 1, 2);
        Assert.False(crumb.isFullyUnlocked);
        // Unlocking the last of three levels makes the crumb full.
        crumb.UnlockLevel(3);
        Assert.True(crumb.isFullyUnlocked);

        var rawImage = VideoCanvas();
        var select = new GameObject("Crumb Button").AddComponent<HistoryCrumbSelect>();
        (select.crumb, select.playHistoryCrumb) = (Crumb(4, 1, 2, 3), Event("playHistoryCrumb"));
        select.ShowHistoryCrumb();
        Run(2f);
        // A crumb with three of four levels unlocked shows no texture and raises nothing.
        Assert.Null(rawImage.texture);
        Assert.Empty(raised);
    }
}

public class SkinUnlockTests : SceneTest
{
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void GoldEditionUnlocksTheSkinAtExactlyItsDistanceOnceAndFreeNone(bool gold)
    {
        // Managers passes gold on to the GoldVersionManager.
        var popUp = Managers(gold);
        var obj = Inactive("Distance System");
        var warning = obj.AddComponent<UnlockedSkinsWarning>();
        (warning.distance, warning.skinInventory) = (Asset<FloatVariable>(), Asset<SkinInventory>());
        foreach (var price in new[] { 500f, 1000f })
        {
            var skin = Asset<Skin>();
            (skin.nameKey, skin.distancePrice, skin.SkinBuy) = ("skin_" + price, price, Event("SkinBuy " + price));
            warning.availableSkins.Add(skin);
        }
        obj.SetActive(true);
        EngineLoop.Step(Frame);
        warning.distance.value = 500;
        // Two checks at distance 500 unlock the 500 skin once in gold and nothing in the free
        // edition; the 1000 skin stays locked.
        warning.CheckSkinUnlock();
        warning.CheckSkinUnlock();
        EngineLoop.Step(Frame);
        Assert.Equal(gold ? warning.availableSkins.Take(1) : new Skin[0], warning.skinInventory.skins);
        Assert.Equal(gold ? new[] { "SkinBuy 500" } : new string[0], raised);
        // The popup names the unlocked skin by nameKey; in the free edition its text stays null.
        Assert.Equal(gold ? "Skin unlocked: skin_500 !!!" : null, popUp.text);
    }
}
