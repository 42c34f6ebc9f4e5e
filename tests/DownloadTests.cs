using System.Collections;
using System.IO;
using System.Linq;
using RalveZa.WoW.Language;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;
using static Host;

public class DownloadTests
{
    const string Notice = "NotificationCanvas/Panel/Generic/";
    const string Panel = "Canvas/PopUps/LanguagePanel/";

    static void Run(IEnumerator routine) => EngineHost.Run(() => Language.Instance.StartCoroutine(routine));

    static string Ui(string key, string value) => "{\"update\":\"2026-12-11\",\"ui\":[{\"key\":\"" + key + "\",\"value\":\"" + value + "\"}]}";

    [Fact]
    public void TheArScenesLanguagePanelDownloadsTheChosenLanguageAndSwitchesToIt()
    {
        using var host = new Host();
        host.Serve("storage.example/app_files/UI/TCCUI_dutch.txt", Ui("scan_card", "Zoek een kaart"));
        host.ToArScene();
        Assert.True(Shown("Canvas/PopUps/IPConsentPanel/Info"));
        App.Click("Canvas/PopUps/IPConsentPanel/Info/Accept");
        Assert.Equal(1, PlayerPrefs.GetInt("isIPAllowed"));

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
        host.Serve("storage.example/app_files/UI/TCCUI_spanish.txt", "{\"update\":\"x\",\"ui\":[]}");
        Language.Instance.SetNextLanguage("spanish");
        EngineHost.Run(Language.Instance.CheckUIUpdate);
        App.Wait(1f);
        Assert.Equal("spanish", Language.Instance.GetLanguage());
        Assert.Equal("Omitir", Language.Instance.GetTranslation(Language.TextType.UI, "tutorial_skip"));
        Assert.True(Shown(Notice + "ImageSuccess"));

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
        host.Serve("storage.example/app_files/Products/jw/JWINFO_english_uk_Raptor.txt", "{\"update\":\"1\",\"desc\":[]}");
        Run(Language.Instance.CheckInfoUpdate("Raptor", "jw", r => { }));
        App.Wait(1f);
        Assert.False(Language.Instance.LoadInfoScript("Raptor", "jw"));
        Assert.False(Language.Instance.IsInfoUpdated("Raptor", "jw"));
        Assert.False(File.Exists(Application.dataPath + "/StreamingAssets/Resources/tempInfo.txt"));
    }

    [Fact]
    public void DownloadManagerReportsSavesAndStops()
    {
        using var host = new Host();
        host.Serve("files.example/a.txt", "alpha");
        string ok = null, missing = null, only = null, saved = null;
        bool okResult = false, missingResult = true, onlyOnError = false;
        var target = Path.Combine(host.Folder, "a-copy.txt");
        var existing = Path.Combine(host.Folder, "kept.txt");
        File.WriteAllText(existing, "old");
        EngineHost.Run(() =>
        {
            DownloadManager.GetResult("https://files.example/a.txt", (s, t) => { okResult = s; ok = t; });
            DownloadManager.GetResult("https://files.example/none.txt", (s, t) => { missingResult = s; missing = t; });
            DownloadManager.OnlySave("https://files.example/a.txt", target);
            DownloadManager.OnlyResult("https://files.example/a.txt", t => only = t);
            DownloadManager.OnlyResult("https://files.example/none.txt", t => onlyOnError = true);
            DownloadManager.ResultAndSave("https://files.example/a.txt", existing, (s, t) => saved = t);
        });
        App.Wait(1f);
        Assert.True(okResult);
        Assert.Equal("alpha", ok);
        Assert.False(missingResult);
        Assert.Contains("404", missing);
        Assert.Equal("alpha", File.ReadAllText(target));
        Assert.Equal("alpha", only);
        Assert.False(onlyOnError);
        Assert.Equal("alpha", saved);
        Assert.Equal("old", File.ReadAllText(existing));

        Assert.True(DownloadManager.IsFileReady(target));
        Assert.False(DownloadManager.IsFileReady(target + ".missing"));
        File.WriteAllText(target + ".empty", "");
        Assert.False(DownloadManager.IsFileReady(target + ".empty"));
        using (File.Open(target, FileMode.Open, FileAccess.Read, FileShare.Read))
            Assert.False(DownloadManager.IsFileReady(target));

        string late = null;
        EngineHost.Run(() =>
        {
            DownloadManager.GetResult("https://files.example/a.txt", (s, t) => late = t);
            DownloadManager.StopDownload();
        });
        App.Wait(1f);
        Assert.Null(late);
    }

    [Fact]
    public void TheCountryComesFromTheIpServiceAndTheStartupGoesOnToTheArScene()
    {
        using var host = new Host();
        host.Serve("developer.studio.example/api/1.0/misc/getipcountry", "spain");
        PlayerPrefs.SetInt("isIPAllowed", 1);
        EngineHost.Run(Object.FindObjectOfType<DownloadLanguageList>().download_bahasa);
        App.Wait(2f);
        Assert.Equal("spanish", PlayerPrefs.GetString("country"));
        Assert.Equal("jw", PlayerPrefs.GetString("currentCategory"));
        Assert.Equal("spain", PlayerPrefs.GetString("location"));
        Assert.Equal("Wow4DPlus", EngineHost.ActiveScene);

        host.Relaunch(s => s.WebRoot = null);
        PlayerPrefs.SetInt("isIPAllowed", 1);
        EngineHost.Run(Object.FindObjectOfType<DownloadLanguageList>().download_bahasa);
        App.Wait(2f);
        Assert.Equal("spain", PlayerPrefs.GetString("location"));
        Assert.Equal("Wow4DPlus", EngineHost.ActiveScene);
    }

    [Fact]
    public void EachCountryTextGivesItsCountryAndCategory()
    {
        using var host = new Host();
        var cases = new[] { ("russia", "russia", "dino"), ("united kingdom", "english_uk", "dino"), ("netherlands", "dutch", "jw"),
            ("luxembourg", "dutch", "jw"), ("romania", "romania", "jw"), ("japan", "english_uk", "dino") };
        foreach (var (text, country, category) in cases)
        {
            host.Serve("developer.studio.example/api/1.0/misc/getipcountry", text);
            Run(new SetCountry().FromIP(() => { }, () => { }));
            App.Wait(0.6f);
            Assert.Equal((country, category), (PlayerPrefs.GetString("country"), PlayerPrefs.GetString("currentCategory")));
            Assert.Equal(category, maindata.Category);
        }
        foreach (var (language, country) in new[] { (SystemLanguage.Dutch, "dutch"), (SystemLanguage.Spanish, "spanish"),
            (SystemLanguage.Indonesian, "bahasa"), (SystemLanguage.English, "english_uk"), (SystemLanguage.Unknown, "english_uk") })
        {
            Application.systemLanguage = language;
            bool done = false;
            new SetCountry().FromSystemLanguage(() => done = true);
            Assert.True(done);
            Assert.Equal(country, PlayerPrefs.GetString("country"));
        }
        PlayerPrefs.SetString("location", "spain");
        new SetBenua().SetNamaBenua();
        Assert.Equal("eropa", PlayerPrefs.GetString("benua"));
    }

    [Fact]
    public void TheBundledDefaultFilesAreCopiedAndLanguageOfflineKeepsExistingCopies()
    {
        using var host = new Host();
        App.Wait(0.1f);
        var folder = Application.dataPath + "/StreamingAssets/Resources/";
        foreach (var name in new[] { "TCCinfo_english", "JWinfo_english", "Spaceinfo_english", "listlang_dino", "listlang_space", "listlang_jw" })
            Assert.True(File.Exists(folder + name + ".txt"));
        Assert.Contains("english_uk", JsonUtility.FromJson<languangelist>(File.ReadAllText(folder + "listlang_jw.txt")).country);
        File.WriteAllText(folder + "listlang_dino.txt", "kept");
        Run(Object.FindObjectOfType<LanguageOffline>().copi_data());
        App.Wait(0.1f);
        Assert.Equal("kept", File.ReadAllText(folder + "listlang_dino.txt"));
        Assert.Equal("eropa", PlayerPrefs.GetString("benua"));
    }
}
