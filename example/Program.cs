// Does the engine's part for one scene: builds it from the game's own classes, the way the
// editor's scene holds them, and steps frames. The player's run is the input: DISTANCE to run.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using EZCameraShake;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

// The first argument is the distance the run goes to, parsed with the invariant culture so
// "2500.5" reads the same on any system. With no argument it is 3000, and text that is not a
// number throws before the scene is built.
float goal = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 3000f;
// Every HttpClient that uses the default proxy, including the one WWW builds, now reaches the
// loopback responder, which answers 200 with an empty body to any request.
HttpClient.DefaultProxy = new WebProxy(LoopbackInternet.Address);

// CreateInstance runs the asset's OnEnable before the name is assigned, so OnEnable sees no name
// yet.
T Asset<T>(string name) where T : ScriptableObject, new()
{
    var asset = ScriptableObject.CreateInstance<T>();
    asset.name = name;
    return asset;
}

// The logging listener is added first, so it prints before any listener the scene adds later,
// because listeners run in the order they were added.
GameEvent Event(string name)
{
    var gameEvent = Asset<GameEvent>(name);
    gameEvent.listeners.AddListener(() => Console.WriteLine("event: " + name));
    return gameEvent;
}

// Made inactive so components added later get no Awake or OnEnable until this object and all its
// parents are on; a null parent leaves it at the root.
GameObject Inactive(string name, GameObject parent = null)
{
    var obj = new GameObject(name);
    obj.SetActive(false);
    obj.transform.SetParent(parent?.transform);
    return obj;
}

// Assets.
var distance = Asset<FloatVariable>("distance");
var deltaDistance = Asset<FloatVariable>("deltaDistance");
var dificulty = Asset<FloatVariable>("dificulty");
var globalScroll = Asset<FloatVariable>("globalScrollSpeed");
// The scroll multiplier of 1 and scrolling on are set before any component is active, so they hold
// from the first Awake.
globalScroll.value = 1;
var isScrolling = Asset<BoolVariable>("isScrolling");
isScrolling.value = true;
var bundlesLoaded = Asset<BoolVariable>("bundlesLoaded");
bundlesLoaded.value = true;
var gameplayActivated = Asset<BoolVariable>("gameplayActivated");
var adDouble = Asset<BoolVariable>("adDouble");
var adLife = Asset<BoolVariable>("adLife");
var adCrumbs = Asset<BoolVariable>("adCrumbs");
var config = Asset<PlayerConfiguration>("Player Configuration");
config.language = "English";

var inventory = Asset<SkinInventory>("Skin Inventory");
// Each tuple is a name, a distance price and an owned flag: Classic is owned at price 0, Red costs
// 500 and Gold 1000. Every skin gets its own buy event and the key "skin_" plus its name.
var skins = new[] { ("Classic", 0f, true), ("Red", 500f, false), ("Gold", 1000f, false) }.Select(s =>
{
    var skin = Asset<Skin>(s.Item1);
    (skin.nameKey, skin.distancePrice, skin.buyed, skin.SkinBuy) = ("skin_" + s.Item1, s.Item2, s.Item3, Event("SkinBuy " + s.Item1));
    return skin;
}).ToList();
// The save system, the billboard component and the skins warning all hold this one inventory,
// whose skins are printed at the end.
var saveSystem = Asset<SaveLoadSystem>("Save Load System");
saveSystem.skinInventory = inventory;
saveSystem.skins = skins;
var google = Asset<GooglePlayGamesSystem>("Google Play Games System");
google.googleConnected = Event("googleConnected");
google.saveSystem = saveSystem;

// One crumb each with 3, 4 and 7 levels: every level flag starts false, the icons run from "icon
// 1" up to the level count, and UnlockLevel(1) is called on each.
var crumbs = new[] { 3, 4, 7 }.Select(levels =>
{
    var crumb = Asset<HistoryCrumb>("Crumb of " + levels);
    crumb.historyClip = new VideoClip { name = "clip " + levels };
    crumb.levels = Enumerable.Repeat(false, levels).ToList();
    crumb.levelIcons = Enumerable.Range(1, levels).Select(i => new Sprite { name = "icon " + i }).ToList();
    crumb.UnlockLevel(1);
    return crumb;
}).ToList();

// Templates under an inactive holder.
var prefabs = Inactive("Prefabs");
// The billboard is active itself but stays off in the scene because the Prefabs holder is
// inactive; its sprite bounds are 12 by 8 by 0.
GameObject Billboard(string name)
{
    var billboard = Inactive(name, prefabs);
    billboard.AddComponent<SpriteRenderer>().sprite = new Sprite { bounds = new Bounds { size = new Vector3(12, 8, 0) } };
    billboard.SetActive(true);
    return billboard;
}
var playHistoryCrumb = Event("playHistoryCrumb");
// The button sits under the inactive Prefabs holder, so its HistoryCrumbSelect does not wake here.
// lvls gets Level 1 to Level n in order, and every button shares one playHistoryCrumb event.
GameObject CrumbButton(int levels)
{
    var button = Inactive("Crumb Button " + levels, prefabs);
    var select = button.AddComponent<HistoryCrumbSelect>();
    select.playHistoryCrumb = playHistoryCrumb;
    for (int i = 0; i < levels; i++)
        select.lvls.Add(Inactive("Level " + (i + 1), button).AddComponent<Image>());
    button.SetActive(true);
    return button;
}

// Managers.
var managers = Inactive("Managers");
managers.AddComponent<GoldVersionManager>().isGold = false;
var popUp = managers.AddComponent<PopUpManager>();
popUp.popUp = Inactive("PopUp", managers);
popUp.messageText = popUp.popUp.AddComponent<TextMeshProUGUI>();
// The text is read from localization.txt beside the program; a missing file throws here.
managers.AddComponent<TextLocalizationManager>().localizationFile = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "localization.txt")));
managers.AddComponent<GooglePlayManager>().email = "player@example.com";
var video = Inactive("Video Canvas", managers);
video.AddComponent<RawImage>();
video.AddComponent<StreamVideoOnCanvas>().player = video.AddComponent<VideoPlayer>();
// Turned on while Managers is still off, so the video behaviours wake only when Managers does.
video.SetActive(true);
managers.AddComponent<HistoryCrumbPlayer>().videoplayer = video;
managers.SetActive(true);
// Created active, so the shaker's Awake sets CameraShaker.Instance at once; the summary at the end
// reads it.
new GameObject("Main Camera").AddComponent<CameraShaker>();

// Gameplay systems, turned on by InitializationTimeSlicing.
var sceneMaster = Inactive("Scene Master");
var email = sceneMaster.AddComponent<GetPlayerEmail>();
(email.sendEmailBase, email.sendEmailBasePtBr, email.sendEmailNormal, email.sendEmailSpecial) =
    (Event("sendEmailBase"), Event("sendEmailBasePtBr"), Event("sendEmailNormal"), Event("sendEmailSpecial"));
email.RateUsPanel = Inactive("Rate Us Panel", prefabs);
email.playerConfig = config;
sceneMaster.AddComponent<FrameHold>().holdTime = 0.2f;

var vehicleSystem = Inactive("Vehicle System");
var shake = vehicleSystem.AddComponent<VehicleShake>();
(shake.magnitude, shake.roughness, shake.fadeIn, shake.fadeOut) = (2f, 4f, 0.1f, 0.5f);
var outdoor = vehicleSystem.AddComponent<ItemOutdoor>();
outdoor.skinInventory = inventory;
(outdoor.globalScroolSpeed, outdoor.isScrolling, outdoor.distance) = (globalScroll, isScrolling, distance);
(outdoor.outdoorPrefabDouble, outdoor.outdoorPrefabLife, outdoor.outdoorPrefabDistance) = (Billboard("Outdoor Double"), Billboard("Outdoor Life"), Billboard("Outdoor Crumbs"));
(outdoor.adDouble, outdoor.adLife, outdoor.adCrumbs) = (adDouble, adLife, adCrumbs);
(outdoor.doubleDuration, outdoor.lifeDuration, outdoor.crumbsDuration) = (300f, 300f, 300f);
(outdoor.vehicleActive, outdoor.outdoorActive, outdoor.outdoorShown) = (Asset<BoolVariable>("vehicleActive"), Asset<BoolVariable>("outdoorActive"), Asset<BoolVariable>("outdoorShown"));
(outdoor.doubleCalled, outdoor.lifeCalled, outdoor.crumbsCalled) = (Asset<BoolVariable>("doubleCalled"), Asset<BoolVariable>("lifeCalled"), Asset<BoolVariable>("crumbsCalled"));
(outdoor.returnFromAd, outdoor.adShown) = (Event("returnFromAd"), Event("adShown"));
(outdoor.probability, outdoor.checkTimer) = (100f, 1f);

var distanceSystem = Inactive("Distance System");
var toDificulty = distanceSystem.AddComponent<DistanceToDificulty>();
(toDificulty.distance, toDificulty.deltaDistance, toDificulty.dificulty, toDificulty.globalScroll) = (distance, deltaDistance, dificulty, globalScroll);
(toDificulty.telegraphTimeMultiplier, toDificulty.thisMatchDeaths) = (Asset<FloatVariable>("telegraphTimeMultiplier"), Asset<FloatVariable>("thisMatchDeaths"));
(toDificulty.dificultyChange, toDificulty.dificultyEventSend) = (Event("dificultyChange"), Event("dificultyEventSend"));
var skinsWarning = distanceSystem.AddComponent<UnlockedSkinsWarning>();
(skinsWarning.distance, skinsWarning.availableSkins, skinsWarning.skinInventory) = (distance, skins, inventory);

var playerSystem = Inactive("Player System");
toDificulty.playerAnim = playerSystem.AddComponent<Animator>();

var canvases = Inactive("Canvases");
var crumbPanel = Inactive("History Crumb Panel", canvases);
var crumbUI = crumbPanel.AddComponent<HistoryCrumbSelectUI>();
(crumbUI.selectButton3, crumbUI.selectButton4, crumbUI.selectButton7, crumbUI.historyCrumbs) = (CrumbButton(3), CrumbButton(4), CrumbButton(7), crumbs);
crumbPanel.SetActive(true);
Inactive("Gold Badge", canvases).AddComponent<SetActiveIfGold>().gameObject.SetActive(true);
var buyGold = Inactive("Buy Gold Button", canvases);
// The flag is set while Canvases is off, so it is already in place when this component wakes; the
// badge keeps the default flag.
buyGold.AddComponent<SetActiveIfGold>().ifGoldIsOff = true;
buyGold.SetActive(true);

// This object receives the seven system roots, all still off, and is turned on only after the
// wiring below is in place.
var slicingObject = Inactive("Initialization");
var slicing = slicingObject.AddComponent<InitializationTimeSlicing>();
(slicing.sceneMaster, slicing.vehicleSystem, slicing.distanceSystem, slicing.playerSystem, slicing.canvases) = (sceneMaster, vehicleSystem, distanceSystem, playerSystem, canvases);
(slicing.crumbSystem, slicing.backgroundSystem) = (Inactive("Crumb System"), Inactive("Background System"));
(slicing.gameplaySystemsLoaded, slicing.gameplayActivated, slicing.bundlesLoaded) = (Event("gameplaySystemsLoaded"), gameplayActivated, bundlesLoaded);

// The scene's wiring.
slicing.gameplaySystemsLoaded.listeners.AddListener(google.InitializeGoogle);
// gameplaySystemsLoaded's listeners run in this order: its log line, then google.InitializeGoogle,
// then email.AddToSessions.
slicing.gameplaySystemsLoaded.listeners.AddListener(email.AddToSessions);
toDificulty.dificultyChange.listeners.AddListener(shake.Shake);
toDificulty.dificultyChange.listeners.AddListener(() => Console.WriteLine($"difficulty {dificulty.value} at distance {toDificulty.currentDistance}"));
// Turning it on last runs its Awake and OnEnable with every listener in place; its Start waits for
// the first Step.
slicingObject.SetActive(true);

// The run: the player covers 5 units a frame once gameplay is on and taps each billboard that comes.
string tapped = null;
// Each pass is one frame of 1/30 second, and distance grows by 5 only on frames where
// gameplayActivated is true. With goal 3000 that takes 600 such frames, 20 seconds of game time at
// time scale 1.
while (distance.value < goal)
{
    EngineLoop.Step(1f / 30);
    if (gameplayActivated.value)
    {
        distance.value += 5;
        deltaDistance.value += 5;
    }
    if (outdoor.currentOutdoor != tapped)
    {
        tapped = outdoor.currentOutdoor;
        Console.WriteLine($"billboard on screen: {tapped} at distance {distance.value}");
        // The tapped name maps to 1 for "double", 2 for "life" and 3 for "crumbs". IndexOf gives
        // -1 for null or any other name, so ShowAd is then called with 0.
        outdoor.ShowAd(Array.IndexOf(new[] { "double", "life", "crumbs" }, tapped) + 1);
    }
}

Console.WriteLine($"distance {distance.value}, difficulty {dificulty.value}, {CameraShaker.Instance.shakes.Count} shakes");
// Show sets the text only after its real-time wait, so this prints null unless a ShowMessage wait
// ran out during the run.
Console.WriteLine($"popup: {popUp.messageText.text}");
Console.WriteLine("skins owned: " + string.Join(", ", inventory.skins.Select(s => s.name)));
Console.WriteLine($"bonuses on: double {adDouble.value}, life {adLife.value}, crumbs {adCrumbs.value}");
