/*
 * Checks the first launch and the notices shown at launch: the prefs reset and defaults, tablet
 * detection from DPI, the splash, language choice, crash-report consent, the instructions,
 * remote-config update notices, permission notices and the notification panel. Each test builds a
 * Host, optionally with settings such as screen width, DPI, a remote config file or denied
 * permissions. Relaunch restarts the app on the same prefs so that later launches can be checked,
 * and ToArScene finishes the first launch first.
 */
using System.IO;
using UnityEngine;
using Xunit;
using static Host;

public class StartupTests
{
    /// <summary>
    /// Path prefix of the generic notice elements; jw notices use a sibling JW node instead.
    /// </summary>
    const string Notice = "NotificationCanvas/Panel/Generic/";

    [Fact]
    public void FirstLaunchResetsPrefsLoadsTheBundledUiAndOffersTheLanguages()
    {
        // A fresh run sets HasPlayed-28 and the default prefs, reads as a phone at 1080 px wide,
        // and writes the english_uk UI text under StreamingAssets/Resources.
        using var host = new Host(s => s.ScreenWidth = 1080);
        Assert.Equal(1, PlayerPrefs.GetInt("HasPlayed-28"));
        Assert.Equal(0, PlayerPrefs.GetInt("counting"));
        Assert.Equal("english_uk", PlayerPrefs.GetString("country"));
        Assert.Equal("english_uk", PlayerPrefs.GetString("currentLanguage"));
        Assert.Equal(1, PlayerPrefs.GetInt("isFirstTime"));
        Assert.True(PlayerPrefs.HasKey("lastDate"));
        Assert.Equal("eropa", PlayerPrefs.GetString("benua"));
        Assert.Equal("v 1.4", TextOf("Canvas/Splash/Version"));
        Assert.False(WOWAppData.Instance.isTablet);
        Assert.Equal("Skip", Language.Instance.GetTranslation(Language.TextType.UI, "tutorial_skip"));
        Assert.True(File.Exists(Application.dataPath + "/StreamingAssets/Resources/TCCUI_english_uk.txt"));

        // The language panel appears between 0.9 and 1.1 s after launch, with the current language
        // preselected.
        App.Wait(0.9f);
        Assert.False(Shown("Canvas/LanguagePanel"));
        App.Wait(0.2f);
        Assert.True(Shown("Canvas/LanguagePanel/Buttons/english_uk/Selected"));
        Assert.False(Shown("Canvas/LanguagePanel/Buttons/dutch/Selected"));
    }

    [Fact]
    public void ARatingFlagSurvivesTheFirstLaunchResetAndAZeroDpiCountsAsATablet()
    {
        // Dpi 0 counts as a tablet; with HasPlayed-28 deleted, the relaunch repeats the
        // first-launch reset, which clears other keys, does not recreate counting, and turns
        // isRating yes into alreadyRating.
        using var host = new Host(s => s.Dpi = 0);
        Assert.True(WOWAppData.Instance.isTablet);
        PlayerPrefs.DeleteKey("HasPlayed-28");
        PlayerPrefs.SetString("isRating", "yes");
        PlayerPrefs.SetString("other", "x");
        host.Relaunch();
        Assert.Equal("alreadyRating", PlayerPrefs.GetString("isRating"));
        Assert.False(PlayerPrefs.HasKey("counting"));
        Assert.False(PlayerPrefs.HasKey("other"));
    }

    [Fact]
    public void TheSplashCloudsDriftTheLanguageGridFitsItsPanelAndTheInstructionsWearTheJwSkin()
    {
        using var host = new Host();
        var clouds = At("Canvas/Splash/Background/Clouds").transform;
        // The clouds are in -320..-280 after 5 s and in 550..600 by 10.1 s.
        App.Wait(5f);
        Assert.InRange(clouds.position.x, -320f, -280f);
        App.Wait(5.1f);
        Assert.InRange(clouds.position.x, 550f, 600f);
        App.Wait(0.1f);
        Assert.Equal(new Vector2(360, 90), At("Canvas/LanguagePanel/Buttons").GetComponent<UnityEngine.UI.GridLayoutGroup>().cellSize);
        App.Click("Canvas/LanguagePanel/OK");
        App.Wait(0.1f);
        App.Click("Canvas/CrashConsentPanel/Info/Accept");
        // After consent the instruction panel uses the JW font and sprite and a red channel of 0.5
        // on page 1.
        Assert.Equal("JW_font", At("Canvas/InstructionPanel/Skip/Label").GetComponent<UnityEngine.UI.Text>().font.name);
        Assert.Equal("JW_instruction2", At("Canvas/InstructionPanel/Page2/Picture").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.Equal(0.5f, At("Canvas/InstructionPanel/Page1").GetComponent<UnityEngine.UI.Image>().color.r);
    }

    [Fact]
    public void ChoosingALanguageSwitchesTheUiAndLeadsThroughConsentAndInstructionsToTheArScene()
    {
        using var host = new Host();
        App.Wait(1.1f);
        // Picking dutch moves the Selected marker; OK stores the language, and the consent title
        // is already translated.
        App.Click("Canvas/LanguagePanel/Buttons/dutch");
        Assert.True(Shown("Canvas/LanguagePanel/Buttons/dutch/Selected"));
        Assert.False(Shown("Canvas/LanguagePanel/Buttons/english_uk/Selected"));
        App.Click("Canvas/LanguagePanel/OK");
        App.Wait(0.1f);
        Assert.Equal("dutch", PlayerPrefs.GetString("currentLanguage"));
        Assert.Equal("Crashrapporten", TextOf("Canvas/CrashConsentPanel/Info/Title"));

        // Accept stores isCrashlyticAllowed as 1 and initialises Fabric; Skip clears isFirstTime
        // and shows the loader bar before the AR scene loads.
        App.Click("Canvas/CrashConsentPanel/Info/Accept");
        Assert.Equal(1, PlayerPrefs.GetInt("isCrashlyticAllowed"));
        Assert.True(Fabric.Runtime.Fabric.Initialized);
        Assert.Equal("Overslaan", TextOf("Canvas/InstructionPanel/Skip/Label"));

        App.Click("Canvas/InstructionPanel/Skip");
        Assert.Equal(0, PlayerPrefs.GetInt("isFirstTime"));
        Assert.True(Shown("Canvas/Splash/LoaderBar"));
        Loaded();
        Assert.Equal("Wow4DPlus", EngineHost.ActiveScene);
    }

    [Fact]
    public void DecliningCrashReportsAfterAnEarlierAcceptRemovesThatConsentAndKeepsTheIpOne()
    {
        using var host = new Host();
        PlayerPrefs.SetInt("isIPAllowed", 1);
        PlayerPrefs.SetInt("isCrashlyticAllowed", 1);
        App.Wait(1.1f);
        App.Click("Canvas/LanguagePanel/OK");
        App.Wait(0.1f);
        // Decline deletes isCrashlyticAllowed instead of storing 0, leaves isIPAllowed alone, does
        // not initialise Fabric, and still moves on to the instructions.
        App.Click("Canvas/CrashConsentPanel/Info/Decline");
        Assert.Equal(1, PlayerPrefs.GetInt("isIPAllowed"));
        Assert.False(PlayerPrefs.HasKey("isCrashlyticAllowed"));
        Assert.False(Fabric.Runtime.Fabric.Initialized);
        Assert.True(Shown("Canvas/InstructionPanel"));
    }

    /// <summary>
    /// Writes remote.json into the host folder and returns its path for RemoteConfig; version is
    /// inserted unquoted, so it must be a JSON number literal such as 1.5.
    /// </summary>
    string Config(Host host, string version, bool required)
    {
        var path = Path.Combine(host.Folder, "remote.json");
        File.WriteAllText(path, "{\"android_force_update_current_version\": " + version + ", \"android_force_update_required\": " +
            (required ? "true" : "false") + ", \"android_force_update_store_url\": \"market://details?id=sample\"}");
        return path;
    }

    [Fact]
    public void ALaterLaunchWithANewerVersionShowsTheUpdateNotice()
    {
        using var host = new Host();
        host.ToArScene();
        // A later launch whose config version is 1.5, above the splash's v 1.4, shows the update
        // notice instead of the language panel, with the action button at x -150.
        host.Relaunch(s => s.RemoteConfig = Config(host, "1.5", false));
        App.Wait(0.1f);
        Assert.False(Shown("Canvas/LanguagePanel"));
        Assert.True(Shown(Notice + "ImageUpdate"));
        Assert.Equal("New update", TextOf(Notice + "Title"));
        Assert.Equal(-150f, At(Notice + "ActionButton").transform.localPosition.x);
        App.Click(Notice + "ActionButton");
        Assert.Contains("market://details?id=sample", Application.openedURLs);
        // Close is shown for an optional update and lets the launch go on to the AR scene.
        App.Click(Notice + "CloseButton");
        Loaded();
        Assert.Equal("Wow4DPlus", EngineHost.ActiveScene);
    }

    [Fact]
    public void ARequiredUpdateHasNoCloseButtonAndAnOlderOrMissingConfigGoesStraightOn()
    {
        using var host = new Host();
        host.ToArScene();
        // A required newer version hides Close and keeps the app in loadScreen.
        host.Relaunch(s => s.RemoteConfig = Config(host, "2.0", true));
        App.Wait(0.2f);
        Assert.True(Shown(Notice + "ImageUpdate"));
        Assert.False(Shown(Notice + "CloseButton"));
        Assert.Equal("loadScreen", EngineHost.ActiveScene);

        // An equal version 1.4, or no config at all, goes straight to Wow4DPlus.
        host.Relaunch(s => s.RemoteConfig = Config(host, "1.4", true));
        Loaded();
        Assert.Equal("Wow4DPlus", EngineHost.ActiveScene);

        host.Relaunch(s => s.RemoteConfig = null);
        Loaded();
        Assert.Equal("Wow4DPlus", EngineHost.ActiveScene);
        Assert.True(Fabric.Runtime.Fabric.Initialized);
    }

    [Fact]
    public void ADeniedPermissionShowsItsNoticeWhoseButtonQuits()
    {
        using var host = new Host();
        host.ToArScene();
        // A denied CAMERA permission shows its notice, and the action button labelled Close
        // requests quit.
        host.Relaunch(s => s.DeniedPermissions = new[] { "CAMERA" });
        App.Wait(0.1f);
        Assert.Equal("Permission needed", TextOf(Notice + "Title"));
        Assert.StartsWith("The app needs the camera", TextOf(Notice + "Disclaimer"));
        Assert.Equal("Close", TextOf(Notice + "ActionButton/Label"));
        App.Click(Notice + "ActionButton");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void NoticesUseTheirImageTextsAndThemeAndCallBackAsTheirTypeSays()
    {
        using var host = new Host();
        var panel = NotificationPanelController.Instance;
        int finished = 0, cancelled = 0;
        // SUCCESS shows its own image, title and OK with no Close and the action button centred at
        // x 0; OnClick calls the first callback.
        panel.ShowNotification(WOWEnums.NotificationType.SUCCESS, () => finished++, () => cancelled++);
        Assert.True(Shown(Notice + "ImageSuccess"));
        Assert.False(Shown(Notice + "ImageFailed"));
        Assert.Equal("Success", TextOf(Notice + "Title"));
        Assert.Equal("OK", TextOf(Notice + "ActionButton/Label"));
        Assert.False(Shown(Notice + "CloseButton"));
        Assert.Equal(0f, At(Notice + "ActionButton").transform.localPosition.x);
        panel.OnClick();
        Assert.Equal((1, 0), (finished, cancelled));

        // For LOADING, OnClick calls the second callback and the panel stays shown.
        panel.ShowNotification(WOWEnums.NotificationType.LOADING, () => finished++, () => cancelled++);
        panel.OnClick();
        Assert.Equal((1, 1), (finished, cancelled));
        Assert.True(Shown("NotificationCanvas/Panel"));

        bool hiddenFirst = false;
        // VIDEO_SAVING with the last argument true shows a Cancel button; OnClickCancel hides the
        // panel before calling the cancel callback, so the callback sees it hidden.
        panel.ShowNotification(WOWEnums.NotificationType.VIDEO_SAVING, null, () => hiddenFirst = !Shown("NotificationCanvas/Panel"), true);
        Assert.True(Shown(Notice + "CloseButton"));
        Assert.Equal("Cancel", TextOf(Notice + "CloseButton/Label"));
        panel.OnClickCancel();
        Assert.True(hiddenFirst);

        // After the category switches to jw, notices use the JW sub-panel: the generic title hides
        // and the jw title and network image show.
        Language.Instance.ChangeCategory("jw");
        panel.ShowNotification(WOWEnums.NotificationType.NETWORK_FAILED);
        Assert.False(Shown(Notice + "Title"));
        Assert.True(Shown("NotificationCanvas/Panel/JW/ImageNetwork"));
        Assert.Equal("Connection error", TextOf("NotificationCanvas/Panel/JW/Title"));
    }
}
