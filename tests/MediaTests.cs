/*
 * Starts each test from a fresh install with the Pachycephalosaurus model shown and works the AR
 * camera menu: a five-second screen recording, the last-video panel and photos, checking notice
 * texts and which files reach the Wow4D gallery folder. A capture is only written to the gallery
 * when the notice's action button or a panel's Save is pressed; CloseButton discards it.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Host;

public class MediaTests
{
    const string Notice = "NotificationCanvas/Panel/Generic/";
    const string Camera = "Canvas/Menu/AR/Camera/";

    static Host Ready() => Host.Ready("Pachycephalosaurus");

    /// <summary>
    /// Gives an empty array while the Wow4D folder doesn't exist yet, so "nothing saved" can be
    /// asserted before any save.
    /// </summary>
    static string[] Gallery(Host host, string pattern) =>
        Directory.Exists(NativeGallery.GalleryPath + "/Wow4D") ? Directory.GetFiles(NativeGallery.GalleryPath + "/Wow4D", pattern) : new string[0];

    [Fact]
    public void ARecordingRunsFiveSecondsWaitsForItsFileAndIsSavedOnYes()
    {
        using var host = Ready();
        App.Click(Camera + "Record");
        Assert.True(RecordScreenVideo.recording);
        // At 2.5 s the fill is near half, 2.5 of 5 s; the bounds 0.45 to 0.55 leave room for frame
        // timing.
        App.Wait(2.5f);
        Assert.InRange(At(Camera + "Record/Progress/Fill").GetComponent<UnityEngine.UI.Image>().fillAmount, 0.45f, 0.55f);
        // By 5.05 s recording has stopped and the notice says "Please wait..." without an action
        // button; 0.3 s later it offers to save.
        App.Wait(2.55f);
        Assert.False(RecordScreenVideo.recording);
        Assert.False(Shown(Camera + "Record/Progress"));
        Assert.Equal("Please wait...", TextOf(Notice + "Title"));
        Assert.False(Shown(Notice + "ActionButton"));
        App.Wait(0.3f);
        Assert.Equal("Save this video?", TextOf(Notice + "Message"));
        App.Click(Notice + "ActionButton");
        Assert.Equal("Video saved", TextOf(Notice + "Title"));
        // Exactly one file, named Wow4D, then 14 digits, then .mp4.
        Assert.Matches(new Regex(@"Wow4D\d{14}\.mp4$"), Assert.Single(Gallery(host, "*.mp4")));

        // A second recording dismissed with CloseButton closes the panel and leaves the gallery at
        // one file.
        App.Click(Notice + "ActionButton");
        App.Click(Camera + "Record");
        App.Wait(5.4f);
        App.Click(Notice + "CloseButton");
        Assert.False(Shown("NotificationCanvas/Panel"));
        Assert.Single(Gallery(host, "*.mp4"));
    }

    [Fact]
    public void TheLastVideoIsSavedFromTheVideoPanel()
    {
        using var host = Ready();
        App.Click(Camera + "Record");
        App.Wait(5.4f);
        App.Click(Notice + "CloseButton");
        Assert.Empty(Gallery(host, "*.mp4"));

        // The video panel hides UICamera while open; Cancel brings back UICamera and the menu.
        App.Click(Camera + "LastVideo");
        Assert.True(Shown("Canvas/VideoPanel"));
        Assert.False(Shown("UICamera"));
        App.Click("Canvas/VideoPanel/Cancel");
        Assert.True(Shown("UICamera") && Shown("Canvas/Menu"));
        Assert.False(Shown("Canvas/VideoPanel"));

        App.Click(Camera + "LastVideo");
        // Saving from the panel hides the menu behind the "Video saved" notice, and its action
        // button returns to menu and camera.
        App.Click("Canvas/VideoPanel/Save");
        Assert.False(Shown("Canvas/Menu"));
        Assert.Equal("Video saved", TextOf(Notice + "Title"));
        Assert.Single(Gallery(host, "*.mp4"));
        App.Click(Notice + "ActionButton");
        Assert.True(Shown("Canvas/Menu") && Shown("UICamera"));
        Assert.False(Shown("Canvas/VideoPanel") || Shown("NotificationCanvas/Panel"));

        App.Marker("Pachycephalosaurus", false);
        // A JW card works the same way through MenuJW, VideoPanelJW and the JW notice, ending back
        // on MenuJW's AR view.
        ShowCard("Special_jw_Mosasaurus");
        App.Click("Canvas/MenuJW/AR/Camera/Record");
        App.Wait(5.4f);
        App.Click("NotificationCanvas/Panel/JW/CloseButton");
        App.Click("Canvas/MenuJW/AR/Camera/LastVideo");
        App.Click("Canvas/VideoPanelJW/Save");
        App.Click("NotificationCanvas/Panel/JW/ActionButton");
        Assert.True(Shown("Canvas/MenuJW/AR"));
        Assert.False(Shown("Canvas/Menu") || Shown("Canvas/VideoPanelJW"));
    }

    [Fact]
    public void APhotoIsCapturedAndSavedOnlyOnYes()
    {
        using var host = Ready();
        App.Click(Camera + "Photo");
        Assert.Equal("Save this photo?", TextOf(Notice + "Message"));
        // Closing the prompt saves no photo; only the action button writes the PNG.
        App.Click(Notice + "CloseButton");
        Assert.Empty(Gallery(host, "*.png"));

        App.Wait(1f);
        App.Click(Camera + "Photo");
        App.Click(Notice + "ActionButton");
        Assert.Equal("Photo saved", TextOf(Notice + "Title"));
        Assert.Matches(new Regex(@"Wow4D\d{14}\.png$"), Assert.Single(Gallery(host, "*.png")));
    }
}
