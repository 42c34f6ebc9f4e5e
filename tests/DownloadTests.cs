/*
 * Drives Language's downloads against the served web folder: picking a UI language in the AR
 * scene's panel, falling back to a cached UI file, keeping the language when a download fails, and
 * product info that is fetched once, then read from cache or dropped when empty. Run starts a
 * Language routine as a coroutine inside EngineHost.Run, and App.Wait lets it advance in game
 * time.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;
using static Host;

public class DownloadTests
{
    const string Notice = "NotificationCanvas/Panel/Generic/";
    const string Panel = "Canvas/PopUps/LanguagePanel/";

    static void Run(IEnumerator routine) => EngineHost.Run(() => Language.Instance.StartCoroutine(routine));

    /// <summary>
    /// Builds a UI language file with an update field and a ui list holding one entry; key and
    /// value are spliced in unescaped, so they must not contain quotes.
    /// </summary>
    static string Ui(string key, string value) => "{\"update\":\"2026-12-11\",\"ui\":[{\"key\":\"" + key + "\",\"value\":\"" + value + "\"}]}";

    [Fact]
    public void TheArScenesLanguagePanelDownloadsTheChosenLanguageAndSwitchesToIt()
    {
        using var host = new Host();
        host.Serve("storage.example/app_files/UI/TCCUI_dutch.txt", Ui("scan_card", "Zoek een kaart"));
        host.ToArScene();
        // On the AR scene the IP consent comes first; Accept stores isIPAllowed as 1.
        Assert.True(Shown("Canvas/PopUps/IPConsentPanel/Info"));
        App.Click("Canvas/PopUps/IPConsentPanel/Info/Accept");
        Assert.Equal(1, PlayerPrefs.GetInt("isIPAllowed"));

        // Choosing dutch marks it with its rounded highlight named "Nederlands"; OK then downloads
        // the file, saves it under StreamingAssets/Resources, retranslates the Finder text and
        // shows the success notice.
        App.Click(Panel + "Buttons/dutch");
        Assert.True(Shown(Panel + "Buttons/dutch/rounded_dutch"));
        Assert.Equal("Nederlands", TextOf(Panel + "Buttons/dutch/rounded_dutch/Name"));
        App.Click(Panel + "OK");
        App.Wait(1f);
        Assert.Equal("dutch", Language.Instance.GetLanguage());
        Assert.Equal("Zoek een kaart", TextOf("Canvas/Finder/Text"));
        Assert.Contains("Zoek een kaart", File.ReadAllText(Application.dataPath + "/StreamingAssets/Resources/TCCUI_dutch.txt"));
        Assert.True(Shown(Notice + "ImageSuccess"));
        Assert.True(Shown("ARCamera"));
    }

    [Fact]
    public void AnEmptyUiFileSwitchesToTheCachedFileAndAFailedDownloadChangesNothing()
    {
        using var host = new Host();
        // The served Spanish file has an empty ui list, yet the language still switches and
        // "Omitir" is read from the cached Spanish file.
        host.Serve("storage.example/app_files/UI/TCCUI_spanish.txt", "{\"update\":\"x\",\"ui\":[]}");
        Language.Instance.SetNextLanguage("spanish");
        EngineHost.Run(Language.Instance.CheckUIUpdate);
        App.Wait(1f);
        Assert.Equal("spanish", Language.Instance.GetLanguage());
        Assert.Equal("Omitir", Language.Instance.GetTranslation(Language.TextType.UI, "tutorial_skip"));
        Assert.True(Shown(Notice + "ImageSuccess"));

        // With the bahasa file deleted the download fails: the language stays spanish and
        // ImageFailed shows.
        File.Delete(Path.Combine(host.Settings.WebRoot, "storage.example/app_files/UI/TCCUI_bahasa.txt"));
        Language.Instance.SetNextLanguage("bahasa");
        EngineHost.Run(Language.Instance.CheckUIUpdate);
        App.Wait(1f);
        Assert.Equal("spanish", Language.Instance.GetLanguage());
        Assert.True(Shown(Notice + "ImageFailed"));
    }

    [Fact]
    public void ProductInfoIsDownloadedOnceThenReadFromTheCache()
    {
        using var host = new Host();
        const string file = "storage.example/app_files/Products/dino/TCCINFO_english_uk_Rex.txt";
        // Only "name" is served, so a missing INFO key gives "NO INFORMATION" while a missing UI
        // key gives an empty string.
        host.Serve(file, "{\"update\":\"1\",\"desc\":[{\"key\":\"name\",\"value\":\"T. rex\"}]}");
        bool finished = false;
        Run(Language.Instance.CheckInfoUpdate("Rex", "dino", r => finished = r));
        App.Wait(1f);
        Assert.True(finished);
        Assert.Equal("T. rex", Language.Instance.GetTranslation(Language.TextType.INFO, "name"));
        Assert.Equal("NO INFORMATION", Language.Instance.GetTranslation(Language.TextType.INFO, "size"));
        Assert.Equal(string.Empty, Language.Instance.GetTranslation(Language.TextType.UI, "no_such_key"));
        Assert.True(Language.Instance.IsInfoUpdated("Rex", "dino"));
        Assert.True(WOWAppData.Instance.IsInfoDownloaded("TCCINFO_english_uk_Rex.txt"));

        // With the served file deleted, the second call reports success without any App.Wait, so a
        // cached info file finishes inside the first step.
        File.Delete(Path.Combine(host.Settings.WebRoot, file));
        finished = false;
        Run(Language.Instance.CheckInfoUpdate("Rex", "dino", r => finished = r));
        Assert.True(finished);
        Assert.Equal("T. rex", Language.Instance.GetTranslation(Language.TextType.INFO, "name"));
    }

    [Fact]
    public void AnInfoFileWithNoEntriesIsDropped()
    {
        using var host = new Host();
        // An info file whose desc list is empty can't be loaded, doesn't count as updated and
        // leaves no tempInfo.txt behind.
        host.Serve("storage.example/app_files/Products/jw/JWINFO_english_uk_Raptor.txt", "{\"update\":\"1\",\"desc\":[]}");
        Run(Language.Instance.CheckInfoUpdate("Raptor", "jw", r => { }));
        App.Wait(1f);
        Assert.False(Language.Instance.LoadInfoScript("Raptor", "jw"));
        Assert.False(Language.Instance.IsInfoUpdated("Raptor", "jw"));
        Assert.False(File.Exists(Application.dataPath + "/StreamingAssets/Resources/tempInfo.txt"));
    }
}
