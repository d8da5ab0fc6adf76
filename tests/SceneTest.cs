/*
 * Base for the tests: each instance resets the engine loop and goes offline. Helpers then create
 * assets, events that log their names into raised, inactive objects, fixed-length runs, captured
 * console text and the shared managers. Tests run one at a time because they share the engine
 * loop, the HTTP proxy and Console.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty scene, offline, and builds what it needs the engine's way.</summary>
public abstract class SceneTest
{
    protected const float Frame = 1f / 30;
    protected readonly List<string> raised = new List<string>();

    protected SceneTest()
    {
        EngineLoop.Reset();
        // Requests through HttpClient's default proxy go to local port 9 until Online points the
        // proxy at LoopbackInternet's address.
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:9");
    }

    protected static void Online() => HttpClient.DefaultProxy = new WebProxy(LoopbackInternet.Address);

    protected static T Asset<T>() where T : ScriptableObject, new() => ScriptableObject.CreateInstance<T>();

    protected GameEvent Event(string name)
    {
        var gameEvent = Asset<GameEvent>();
        gameEvent.listeners.AddListener(() => raised.Add(name));
        return gameEvent;
    }

    protected static GameObject Inactive(string name, GameObject parent = null)
    {
        var obj = new GameObject(name);
        obj.SetActive(false);
        obj.transform.SetParent(parent?.transform);
        return obj;
    }

    protected static void Run(float seconds)
    {
        // Steps whole frames; the half-frame margin rounds to the nearest count, so float error
        // cannot make Run(0.4) step 13 frames instead of 12.
        for (float t = 0; t < seconds - Frame / 2; t += Frame) EngineLoop.Step(Frame);
    }

    protected static string Output(Action action)
    {
        var before = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        // Console is restored even if the action throws.
        try { action(); }
        finally { Console.SetOut(before); }
        return output.ToString();
    }

    /// <summary>The scene's managers; returns the popup's text.</summary>
    protected static TextMeshProUGUI Managers(bool gold = false)
    {
        var managers = Inactive("Managers");
        managers.AddComponent<GoldVersionManager>().isGold = gold;
        var popUp = managers.AddComponent<PopUpManager>();
        popUp.popUp = Inactive("PopUp", managers);
        popUp.messageText = popUp.popUp.AddComponent<TextMeshProUGUI>();
        // Reads localization.txt from the test output directory.
        managers.AddComponent<TextLocalizationManager>().localizationFile = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "localization.txt")));
        managers.AddComponent<GooglePlayManager>().email = "player@example.com";
        managers.SetActive(true);
        return popUp.messageText;
    }
}
