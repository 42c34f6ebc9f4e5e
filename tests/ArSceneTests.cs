/*
 * Each test starts a fresh Host, brings the first launch to the AR scene with ToCards, and then
 * acts as the camera with App.Marker, raising or dropping a card. It checks the
 * download-permission panels, the model download with its progress readout and file cache, offline
 * and failed loads, and the menus, logos and music chosen by the selected card. It also covers the
 * rating prompt, how selection moves between several cards, and what a lost card leaves behind.
 * PlayerPrefs and the cache folder carry over a Relaunch, so later launches in one test see
 * earlier choices and files.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Host;

public class ArSceneTests
{
    const string Dino = "Pachycephalosaurus";
    const string Bundle = "https://storage.googleapis.com/wow4d-static/wow4d_v3/AndroidAssets/pachycephalosaurus.wow4d";
    static string Cache => Application.dataPath + "/StreamingAssets/Resources/";

    /// <summary>
    /// The first child of the card's threeDObject is taken as the loaded model, so null here means
    /// nothing has been placed under the holder.
    /// </summary>
    static GameObject ModelOf(string marker) => Card(marker).threeDObject.transform.childCount > 0 ? Card(marker).threeDObject.transform.GetChild(0).gameObject : null;
    /// <summary>
    /// Counts only requests for the Pachycephalosaurus bundle; the cache test expects 1 after the
    /// first show and 0 after a Relaunch.
    /// </summary>
    static int BundleRequests() => WebRoot.Requests.Count(r => r == Bundle);

    [Fact]
    public void AFirstCardAsksForDownloadPermissionByItsTheme()
    {
        using var host = new Host();
        host.ToCards();
        // Velociraptor belongs to the JW theme (it later shows the MenuJW logos), so the JW panel
        // asks; No leaves no model and stores no downloadPermission, so the next card asks again.
        App.Marker("Velociraptor", true);
        Assert.True(Shown("Canvas/DownloadPermissionJW"));
        Assert.False(Shown("Canvas/DownloadPermission"));
        App.Click("Canvas/DownloadPermissionJW/No");
        App.Wait(2f);
        Assert.False(Shown("Canvas/DownloadPermissionJW"));
        Assert.Null(ModelOf("Velociraptor"));
        Assert.False(PlayerPrefs.HasKey("downloadPermission"));

        App.Marker(Dino, true);
        Assert.True(Shown("Canvas/DownloadPermission"));
        // Yes stores downloadPermission as 1, which is why Mars then loads with no panel at all.
        App.Click("Canvas/DownloadPermission/Reminder");
        App.Click("Canvas/DownloadPermission/Yes");
        Assert.Equal(1, PlayerPrefs.GetInt("downloadPermission"));
        App.Marker("Mars", true);
        Assert.False(Shown("Canvas/DownloadPermission"));
        App.Wait(5f);
        Assert.NotNull(ModelOf("Mars"));
    }

    [Fact]
    public void AFoundCardDownloadsItsModelPicturesAndInfoThenShowsTheModel()
    {
        using var host = new Host();
        host.ToCards();
        // Files of an older version are planted in the cache so the test can see them removed once
        // the newer bundle is saved.
        Directory.CreateDirectory(Cache);
        File.WriteAllText(Cache + Dino + "$1.wow4d", "old");
        File.WriteAllText(Cache + Dino + "$1.wow4d.meta", "old");
        PlayerPrefs.SetInt("downloadPermission", 1);
        App.Marker(Dino, true);
        var shown = new System.Collections.Generic.List<int>();
        // Reads the Percentage text under the temporary loader every 0.02 s, 200 times (4 s of
        // game time), keeping only readings that end in %.
        for (int i = 0; i < 200; i++)
        {
            App.Wait(0.02f);
            var percentage = Ui.Find("ARImageTrackers/ImageTarget_" + Dino + "/3d_" + Dino + "$1765000000000000/Percentage");
            if (percentage != null && percentage.GetComponent<TextMesh>().text.EndsWith("%"))
                shown.Add(int.Parse(percentage.GetComponent<TextMesh>().text.TrimEnd('%')));
        }
        // More than ten readings, the first under 50, the last 100 and no reading below the one
        // before it: the progress rises smoothly to completion.
        Assert.True(shown.Count > 10 && shown.First() < 50 && shown.Last() == 100);
        Assert.Equal(shown.OrderBy(p => p), shown);
        Assert.False(File.Exists(Cache + Dino + "$1.wow4d"));
        Assert.False(File.Exists(Cache + Dino + "$1.wow4d.meta"));
        // The bundle is now stored under its new versioned name, next to the location, pose and
        // comparison pictures and the english_uk info text.
        Assert.True(File.Exists(Cache + Dino + "$1765000000000000.wow4d"));
        foreach (var part in new[] { "location", "pose", "comparison" }) Assert.True(File.Exists(Cache + Dino + "-" + part + ".jpg"));
        Assert.True(File.Exists(Cache + "TCCINFO_english_uk_" + Dino + ".txt"));

        // Half a second later the model carries the unversioned name while its holder is still
        // above 1.1 scale; a second more brings it to 1 within three decimals, so the model
        // appears with a shrinking animation.
        App.Wait(0.5f);
        Assert.Equal("3d_" + Dino, ModelOf(Dino).name);
        Assert.True(ModelOf(Dino).activeInHierarchy);
        Assert.True(Card(Dino).threeDObject.transform.localScale.x > 1.1f);
        App.Wait(1f);
        Assert.Equal(1f, Card(Dino).threeDObject.transform.localScale.x, 3);
        Assert.Same(Card(Dino), ARSceneController.Instance.GetSelectedTracker());
        Assert.Null(Ui.Find("ARImageTrackers/ImageTarget_" + Dino + "/3d_" + Dino + "$1765000000000000"));
        Assert.Equal(1, BundleRequests());

        // Losing and finding the card again shows the same model; after a Relaunch on the same
        // folder the cached bundle is used with no new request.
        App.Marker(Dino, false);
        ShowCard(Dino, 2f);
        Assert.True(ModelOf(Dino).activeInHierarchy);
        host.Relaunch();
        Loaded();
        ShowCard(Dino);
        Assert.True(ModelOf(Dino).activeInHierarchy);
        Assert.Equal(0, BundleRequests());
    }

    [Fact]
    public void OfflineACachedCopyIsUsedAndWithoutOneTheCardFails()
    {
        using var host = new Host();
        host.ToCards();
        ShowCard(Dino);
        // A null WebRoot takes the web away; the dinosaur cached on the first launch still loads,
        // while Mars, never downloaded, gives no model and the ImageFailed notice.
        host.Relaunch(s => s.WebRoot = null);
        Loaded();
        ShowCard(Dino);
        Assert.True(ModelOf(Dino).activeInHierarchy);
        ShowCard("Mars");
        Assert.Null(ModelOf("Mars"));
        Assert.True(Shown("NotificationCanvas/Panel/Generic/ImageFailed"));
    }

    [Fact]
    public void AMissingOrTruncatedBundleOrPictureEndsTheLoaderWithANetworkNotice()
    {
        using var host = new Host();
        host.ToCards();
        // Three failures: Mars's bundle deleted, Rabbit's bundle replaced by the five bytes
        // "short" so it is truncated, and one Carrot picture deleted.
        File.Delete(Path.Combine(host.Settings.WebRoot, "storage.googleapis.com/wow4d-static/wow4d_v3/AndroidAssets/mars.wow4d"));
        host.Serve("storage.googleapis.com/wow4d-static/wow4d_v3/AndroidAssets/rabbit.wow4d", "short");
        File.Delete(Path.Combine(host.Settings.WebRoot, "developer.content-host.example/assets/wowfood/Carrot_2.jpg"));
        foreach (var marker in new[] { "Mars", "Rabbit", "Carrot" })
        {
            // The notice is hidden before each card so that Shown reports the notice this card
            // raised.
            NotificationPanelController.Instance.HideNotification();
            ShowCard(marker);
            Assert.True(Shown("NotificationCanvas/Panel/Generic/ImageNetwork"));
            Assert.Equal(2, Card(marker).transform.childCount);
        }
        Assert.Null(ModelOf("Mars"));
    }

    [Fact]
    public void TheSelectedCardSetsTheCategoryMenusLogosAndMusic()
    {
        using var host = new Host();
        host.ToCards();
        ShowCard(Dino);
        var ar = ARSceneController.Instance;
        // Dino cards set the category "dino" and the plain menu, with play, drive and both VR
        // buttons enabled.
        Assert.Equal("dino", Language.Instance.GetCategory());
        Assert.True(Shown("Canvas/Menu/AR/Header/View") && Shown("Canvas/Menu/Logo"));
        Assert.False(Shown("Canvas/MenuJW"));
        Assert.True(ar.playButton.interactable && ar.driveButton.interactable && ar.VRARModeButton.interactable && ar.VRModeButton.interactable);
        App.Marker(Dino, false);

        // Carrot disables play and holo mode but keeps lock mode enabled.
        ShowCard("Carrot");
        Assert.False(ar.playButton.interactable || ar.holoModeButton.interactable);
        Assert.True(ar.lockModeButton.interactable);
        App.Marker("Carrot", false);

        // Special_jw_Mosasaurus shows MenuJW with the Mellero logo instead of logoJW, while
        // Velociraptor shows logoJW; both show the legal logo.
        ShowCard("Special_jw_Mosasaurus");
        Assert.True(Shown("Canvas/MenuJW/AR/Header") && Shown("Canvas/MenuJW/logoJWMellero") && Shown("Canvas/MenuJW/logoLegalJW"));
        Assert.False(Shown("Canvas/MenuJW/logoJW") || Shown("Canvas/Menu"));
        App.Marker("Special_jw_Mosasaurus", false);
        ShowCard("Velociraptor");
        Assert.True(Shown("Canvas/MenuJW/logoJW") && Shown("Canvas/MenuJW/logoLegalJW"));
        App.Marker("Velociraptor", false);

        // With location "russian", Mars shows LogoTest in place of Logo; its space theme plays
        // space_bgm at full volume.
        PlayerPrefs.SetString("location", "russian");
        ShowCard("Mars");
        Assert.True(Shown("Canvas/Menu/LogoTest"));
        Assert.False(Shown("Canvas/Menu/Logo"));
        var music = At("SoundManager").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Assert.Equal("space_bgm", music.clip.name);
        Assert.Equal(1f, music.volume);

        // A Relaunch reporting 0 dpi leaves the VR AR button disabled for the dinosaur, while play
        // stays enabled.
        host.Relaunch(s => s.Dpi = 0);
        Loaded();
        ShowCard(Dino);
        Assert.False(ARSceneController.Instance.VRARModeButton.interactable);
        Assert.True(ARSceneController.Instance.playButton.interactable);
    }

    [Fact]
    public void TheFirstRatingPromptComesAWeekOrMoreAfterTheFirstLaunch()
    {
        using var host = new Host();
        host.ToCards();
        // lastDate is written as dd/MM/yyyy; 30 days back and a relaunch bring the rating prompt
        // and set counting to 1.
        PlayerPrefs.SetString("lastDate", System.DateTime.Now.AddDays(-30).ToString("dd/MM/yyyy"));
        host.Relaunch();
        Loaded();
        Assert.True(Shown("NotificationCanvas/Panel/Generic/ImageRating"));
        Assert.Equal(1, PlayerPrefs.GetInt("counting"));
    }

    [Fact]
    public void WithTwoCardsTheCursorMarksTheSelectedOneAndLosingCardsMovesTheSelection()
    {
        using var host = new Host();
        host.ToCards();
        // With two cards up, the card shown last (Mars) is selected and the cursor is parented to
        // its parentModel.
        ShowCard(Dino);
        ShowCard("Mars");
        var ar = ARSceneController.Instance;
        Assert.Same(Card("Mars"), ar.GetSelectedTracker());
        Assert.True(ar.selectedCursor.activeInHierarchy);
        Assert.Same(Card("Mars").parentModel.transform, ar.selectedCursor.transform.parent);

        // Losing Mars hands the selection back to the dinosaur within 0.2 s and the category
        // follows; losing both clears it and hides header and logo.
        App.Marker("Mars", false);
        App.Wait(0.2f);
        Assert.Same(Card(Dino), ar.GetSelectedTracker());
        Assert.Equal("dino", Language.Instance.GetCategory());
        App.Marker(Dino, false);
        App.Wait(0.2f);
        Assert.Null(ar.GetSelectedTracker());
        Assert.False(Shown("Canvas/Menu/AR/Header/View") || Shown("Canvas/Menu/Logo"));

        ShowCard(Dino, 2f);
        ShowCard("Mars", 2f);
        // Deactivating Mars's model holder without losing the marker also moves the selection to
        // the dinosaur.
        Card("Mars").threeDObject.SetActive(false);
        App.Wait(0.2f);
        Assert.Same(Card(Dino), ar.GetSelectedTracker());
    }

    [Fact]
    public void ALostCardHidesItsModelAndAFoundOneComesBackOrReloadsAfterALanguageChange()
    {
        using var host = new Host();
        host.ToCards();
        ShowCard(Dino);
        // A lost card deactivates its holder and tags it "lost"; with nama_reseller "pos1", Mars's
        // inactive holder is tagged "found" instead.
        App.Marker(Dino, false);
        Assert.False(Card(Dino).threeDObject.activeSelf);
        Assert.Equal("lost", Card(Dino).threeDObject.tag);
        Assert.Null(ARSceneController.Instance.GetSelectedTracker());

        Card("Mars").nama_reseller = "pos1";
        ShowCard("Mars");
        App.Marker("Mars", false);
        Assert.False(Card("Mars").threeDObject.activeSelf);
        Assert.Equal("found", Card("Mars").threeDObject.tag);

        // The found-again dinosaur returns with no new bundle request; switching to dutch fetches
        // its dutch info file, changes the description and still loads no bundle again.
        ShowCard(Dino);
        Assert.True(ModelOf(Dino).activeInHierarchy);
        Assert.Equal(1, BundleRequests());
        Language.Instance.SetNextLanguage("dutch");
        EngineHost.Run(Language.Instance.CheckUIUpdate);
        App.Wait(5f);
        Assert.Contains(WebRoot.Requests, r => r.EndsWith("TCCINFO_dutch_" + Dino + ".txt"));
        Assert.Equal("Een " + Dino + " om in 3D te bekijken.", Language.Instance.GetTranslation(Language.TextType.INFO, "description"));
        Assert.True(ModelOf(Dino).activeInHierarchy);
        Assert.Equal(1, BundleRequests());
    }
}
