using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the app as the player does, on a fresh app folder (and web root) per test.</summary>
public sealed class Host : IDisposable
{
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));
    public readonly List<string> Log = new List<string>();
    public Settings Settings;

    public Host(Action<Settings> configure = null)
    {
        Settings = new Settings { AppFolder = Path.Combine(Folder, "app"), WebRoot = Path.Combine(Folder, "web") };
        foreach (var file in Directory.GetFiles(Settings.DefaultWebRoot(), "*", SearchOption.AllDirectories))
            Serve(Path.GetRelativePath(Settings.DefaultWebRoot(), file), File.ReadAllBytes(file));
        configure?.Invoke(Settings);
        Debug.Sink = Log.Add;
        App.Start(Settings);
    }

    /// <summary>The app started again on the same folder: a later launch.</summary>
    public void Relaunch(Action<Settings> configure = null)
    {
        configure?.Invoke(Settings);
        App.Start(Settings);
    }

    /// <summary>First launch taken through the language panel, consent and instructions to the AR scene.</summary>
    public void ToArScene(string language = "english_uk")
    {
        App.Wait(1.1f);
        App.Click("Canvas/LanguagePanel/Buttons/" + language);
        App.Click("Canvas/LanguagePanel/OK");
        App.Wait(0.1f);
        App.Click("Canvas/CrashConsentPanel/Info/Accept");
        App.Click("Canvas/InstructionPanel/Skip");
        Loaded();
    }

    /// <summary>First launch on to the AR scene, its first-visit pop-ups closed: ready for cards.</summary>
    public void ToCards()
    {
        ToArScene();
        App.Click("Canvas/PopUps/IPConsentPanel/Info/Accept");
        App.Click("Canvas/PopUps/LanguagePanel/OK");
        App.Wait(1f);
        NotificationPanelController.Instance.HideNotification();
    }

    /// <summary>A card seen by the camera, downloaded with permission, until its model shows.</summary>
    public static void ShowCard(string marker, float seconds = 5f)
    {
        App.Marker(marker, true);
        foreach (var panel in new[] { "Canvas/DownloadPermission/", "Canvas/DownloadPermissionJW/" })
            if (Shown(panel))
            {
                App.Click(panel + "Reminder");
                App.Click(panel + "Yes");
            }
        App.Wait(seconds);
    }

    /// <summary>A fresh install taken to the AR scene with the card's model shown.</summary>
    public static Host Ready(string marker)
    {
        var host = new Host();
        host.ToCards();
        ShowCard(marker);
        return host;
    }

    public static Vuforia.DefaultTrackableEventHandlerWear4D Card(string marker) =>
        At("ARImageTrackers/ImageTarget_" + marker).GetComponent<Vuforia.DefaultTrackableEventHandlerWear4D>();

    /// <summary>A file the web stand-in answers for a URL's host and path.</summary>
    public void Serve(string hostAndPath, string content) => Serve(hostAndPath, System.Text.Encoding.UTF8.GetBytes(content));
    public void Serve(string hostAndPath, byte[] content)
    {
        var path = Path.Combine(Settings.WebRoot, hostAndPath);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, content);
    }

    /// <summary>Time for a scene load to finish.</summary>
    public static void Loaded() => App.Wait(EngineHost.SceneLoadSeconds + 0.1f);

    public static GameObject At(string path) => Ui.Find(path) ?? throw new Xunit.Sdk.XunitException("no object " + path);
    public static bool Shown(string path) => Ui.Find(path)?.activeInHierarchy == true;
    public static string TextOf(string path) => At(path).GetComponent<Text>().text;

    public void Dispose()
    {
        Debug.Sink = Console.WriteLine;
        try { Directory.Delete(Folder, true); } catch (IOException) { }
    }
}
