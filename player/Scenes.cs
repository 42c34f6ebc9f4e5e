/*
 * Builds each scene's objects in code and registers each builder under the scene name that
 * EngineHost.LoadScene uses. Builders create objects with the Ui helpers and fill component fields
 * with Set or with reflection by field name. Each named field must therefore exist on its
 * component. The startup builder also creates the persistent objects and wires the splash
 * controller. LanguagePanel and IPConsent are shared with the AR scene built in the partial
 * class's other half.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Ui;

/// <summary>The scene builders, one per scene name, as the engine's scene files would hold them.</summary>
public static partial class Scenes
{
    /// <summary>The languages the language panel offers, with their shown names.</summary>
    public static readonly (string key, string name)[] Languages =
    {
        ("english_uk", "English"), ("dutch", "Nederlands"), ("spanish", "Español"), ("bahasa", "Bahasa Indonesia"), ("russian", "Русский"),
    };

    /// <summary>
    /// LoadScene looks builders up by these names, so Register must run before the first LoadScene,
    /// as App.Start does.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene(WOWConfig.SCENE_SPLASH, LoadScreen);
        EngineHost.RegisterScene(WOWConfig.SCENE_ARMODE, ArMode);
        EngineHost.RegisterScene(WOWConfig.SCENE_VRMODE, VrMode);
        EngineHost.RegisterScene(WOWConfig.SCENE_HOLOMODE, HoloMode);
        EngineHost.RegisterScene(WOWConfig.SCENE_LOCKMODE, LockMode);
    }

    /// <summary>
    /// The MainCamera tag lets code that asks for the main camera find this object. Any extra
    /// component types are passed straight to Obj.
    /// </summary>
    static void MainCamera(params System.Type[] components)
    {
        var camera = Obj("Main Camera", null, true, components);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
    }

    /// <summary>Objects that outlive the startup scene: Language, the notice panel and the sound manager.</summary>
    static void Persistent()
    {
        // Set writes a field by name, here the three language lists this component saves.
        var language = Obj("Language").AddComponent<Language>();
        Set(language.GetComponent<LanguageOffline>(), "languageSave", new[] { "listlang_dino", "listlang_space", "listlang_jw" });

        var sound = Obj("SoundManager");
        var source = sound.AddComponent<AudioSource>();
        var listener = sound.AddComponent<AudioListener>();
        var manager = sound.AddComponent<SoundManager>();
        Set(manager, "audioListener", listener);
        Set(manager, "audioSource", source);
        // A single 120-second clip is provided for the sound manager.
        Set(manager, "audioClips", new[] { new AudioClip { name = "space_bgm", length = 120f } });

        NotificationPanel();
    }

    /// <summary>
    /// Fills the notification controller's fields by name for both themes. The theme object's field
    /// uses a word ("panelGeneric" or "panelJW"), while every other field takes the suffix only for
    /// JW, for example "imageSuccess" and "imageSuccessJW".
    /// </summary>
    static void NotificationPanel()
    {
        var canvas = Obj("NotificationCanvas");
        var n = canvas.AddComponent<NotificationPanelController>();
        n.panel = Obj("Panel", canvas.transform);
        foreach (var jw in new[] { false, true })
        {
            var theme = Obj(jw ? "JW" : "Generic", n.panel.transform);
            string s = jw ? "JW" : string.Empty;
            // GetField with only a name finds public fields, so every built name must match a
            // public field of the controller.
            var fields = typeof(NotificationPanelController);
            fields.GetField("panel" + (jw ? "JW" : "Generic")).SetValue(n, theme);
            fields.GetField("background" + s).SetValue(n, Img("Background", theme.transform).gameObject);
            foreach (var image in new[] { "Success", "Failed", "Loading", "Saved", "Update", "Network", "Saving", "Rating" })
                fields.GetField("image" + image + s).SetValue(n, Img("Image" + image, theme.transform).gameObject);
            foreach (var text in new[] { "title", "message", "disclaimer" })
                fields.GetField(text + "Translate" + s).SetValue(n, Label(char.ToUpper(text[0]) + text.Substring(1), theme.transform, key: "").GetComponent<TranslateText>());
            var action = Btn("ActionButton", theme.transform, "", n.OnClick);
            var close = Btn("CloseButton", theme.transform, "", n.OnClickCancel);
            fields.GetField("buttonAction" + s).SetValue(n, action.gameObject);
            fields.GetField("buttonClose" + s).SetValue(n, close.gameObject);
            // The button labels are searched including inactive children.
            fields.GetField("buttonLabelTranslate" + s).SetValue(n, action.GetComponentInChildren<TranslateText>(true));
            fields.GetField("buttonCloseLabelTranslate" + s).SetValue(n, close.GetComponentInChildren<TranslateText>(true));
        }
    }

    /// <summary>The startup scene: splash, language choice, consents and instructions.</summary>
    static void LoadScreen()
    {
        // Persistent objects are created before the scene's own objects.
        Persistent();
        MainCamera();
        var canvas = Obj("Canvas").transform;

        var splashScreen = Obj("Splash", canvas);
        // The clouds sit inside the background image, and their parallax runs between spawn x 600
        // and stop x -600.
        var clouds = Img("Clouds", Img("Background", splashScreen.transform).transform).gameObject.AddComponent<ParalaxController>();
        Set(clouds, "stopPositionX", -600f);
        Set(clouds, "spawnPositionX", 600f);
        var loaderBackground = Img("LoaderBackground", splashScreen.transform);
        var loaderBar = Img("LoaderBar", splashScreen.transform);
        var loaderText = Label("LoaderText", splashScreen.transform);
        var pleaseWait = Label("PleaseWait", splashScreen.transform, key: "waiting_video_content");
        var version = Label("Version", splashScreen.transform);
        var round = Obj("RoundButton", splashScreen.transform, false);

        var languagePanel = LanguagePanel(canvas, "LanguagePanel", false);

        var crashPanel = Obj("CrashConsentPanel", canvas, false).AddComponent<CrashlyticConsentPanel>();
        var crashInfo = Obj("Info", crashPanel.transform, false);
        Label("Title", crashInfo.transform, key: "crash_consent_title");
        Label("Message", crashInfo.transform, key: "crash_consent_content");
        Btn("Accept", crashInfo.transform, "ip_yes", crashPanel.OnAccept);
        Btn("Decline", crashInfo.transform, "ip_no", crashPanel.OnDecline);
        Set(crashPanel, "infoPanel", crashInfo);

        var instructions = Obj("InstructionPanel", canvas, false).AddComponent<InstructionPanelController>();
        // Three pages, each labelled with its key tutorial_1, tutorial_2 and tutorial_3.
        var pages = new GameObject[3];
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i] = Obj("Page" + (i + 1), instructions.transform);
            Label("Text", pages[i].transform, key: "tutorial_" + (i + 1));
        }
        Set(instructions, "pages", pages);
        Btn("Next", instructions.transform, "tutorial_next", instructions.Next);
        var skip = Btn("Skip", instructions.transform, "tutorial_skip", instructions.Skip);
        var skins = instructions.gameObject.AddComponent<Skin_InstructionUIManager>();
        // Two skins, TCC and JW, each with its own background colour.
        Set(skins, "_skinDatas", new[] { Skin("TCC", new Color(0.1f, 0.4f, 0.2f)), Skin("JW", new Color(0.5f, 0.1f, 0.1f)) });
        // ConvertAll keeps page order, so background, picture and page i belong together. Each
        // page gets a new Image for its background.
        Set(skins, "_bgImageCol", System.Array.ConvertAll(pages, p => p.AddComponent<Image>()));
        Set(skins, "_imgIns", System.Array.ConvertAll(pages, p => Img("Picture", p.transform)));
        Set(skins, "_tSkip", skip.GetComponentInChildren<Text>(true));

        var ipPanel = IPConsent(canvas);

        var countries = Obj("DownloadLanguageList").AddComponent<DownloadLanguageList>();
        // Index 0 relies on Accept being the first button found, since IPConsent creates it before
        // Decline. Accepting therefore also calls download_bahasa.
        UnityEditor.Events.UnityEventTools.AddPersistentListener(ipPanel.GetComponentsInChildren<Button>(true)[0].onClick, countries.download_bahasa);

        var s = Obj("Splash Controller").AddComponent<splash>();
        Set(s, "_loaderBar", loaderBar);
        Set(s, "_backgroundLoadBar", loaderBackground);
        Set(s, "splashScn", splashScreen);
        Set(s, "popUpLanguage", languagePanel);
        Set(s, "IPConsentPanel", ipPanel);
        Set(s, "CrashlyticConsentPanel", crashPanel);
        Set(s, "instructionPanel", instructions);
        Set(s, "_checkBhs", countries);
        Set(s, "roundButton", round);
        Set(s, "parent", splashScreen);
        Set(s, "loaderText", loaderText);
        Set(s, "textPleasewait", pleaseWait);
        Set(s, "versionText", version);
        // The splash controller and DownloadLanguageList hold references to each other.
        Set(countries, "_splashClass", s);
    }

    /// <summary>
    /// Skin("JW", ...) gives font JW_font and sprites JW_instruction1 to JW_instruction3.
    /// </summary>
    static Skin_InstructionUIData Skin(string name, Color color) => new Skin_InstructionUIData
    {
        name = name, bGColor = color, fontSkin = new Font { name = name + "_font" },
        sprtIns = new[] { 1, 2, 3 }.Select(i => new Sprite { name = name + "_instruction" + i }).ToArray(),
    };

    /// <summary>
    /// Builds the same title, message, Accept and Decline layout as the crash consent panel, with
    /// the IP keys.
    /// </summary>
    static IPConsentPanel IPConsent(Transform canvas)
    {
        var ipPanel = Obj("IPConsentPanel", canvas, false).AddComponent<IPConsentPanel>();
        var ipInfo = Obj("Info", ipPanel.transform);
        Label("Title", ipInfo.transform, key: "ip_title");
        Label("Message", ipInfo.transform, key: "ip_content");
        Btn("Accept", ipInfo.transform, "ip_yes", ipPanel.OnAccept);
        Btn("Decline", ipInfo.transform, "ip_no", ipPanel.OnDecline);
        Set(ipPanel, "infoPanel", ipInfo);
        return ipPanel;
    }

    /// <summary>The language panel: one LanguageButton per offered language, named by its key, and an
    /// OK button that applies the choice. The AR scene's panel also marks the chosen entry and checks
    /// the new language's UI file.</summary>
    static LanguagePanelController LanguagePanel(Transform parent, string name, bool inArScene)
    {
        var panel = Obj(name, parent, false).AddComponent<LanguagePanelController>();
        var title = Label("Title", panel.transform, "Language");
        var wrapper = Obj("Buttons", panel.transform);
        wrapper.AddComponent<GridLayoutGroup>();
        // Fixes the grid layout's cell and spacing values, and makes the panel its parent object.
        var grid = wrapper.AddComponent<layoutcontrol2>();
        (grid.cellsizeX, grid.cellsizeY, grid.spasingX, grid.spasingY) = (0.4f, 0.1f, 0.05f, 0.02f);
        grid.parentObj = (RectTransform)panel.transform;
        ((RectTransform)panel.transform).sizeDelta = new Vector2(900, 1400);
        var changes = panel.gameObject.AddComponent<ChangeTexts>();
        changes.panelParent = panel;
        // OK applies the choice through ChangeTexts.changes, and Close hides the panel.
        var ok = Btn("OK", panel.transform, null, changes.changes);
        Set(panel, "buttonWrapper", wrapper);
        Set(panel, "closeButton", Btn("Close", panel.transform, null, panel.Hide).gameObject);
        ChangeTitle changeTitle = null;
        GameObject rounded = null;
        if (inArScene)
        {
            // Only the AR copy gets the Rounded indicator and a ChangeTitle. ChangeTitle takes the
            // title, the OK label, the indicator and the button wrapper.
            rounded = Obj("Rounded", panel.transform);
            Img("Circle", rounded.transform);
            Label("Name", rounded.transform);
            changeTitle = panel.gameObject.AddComponent<ChangeTitle>();
            Set(changeTitle, "_title", title);
            Set(changeTitle, "_textOk", ok.GetComponentInChildren<Text>(true));
            Set(changeTitle, "roundButton", rounded);
            changeTitle.content = wrapper;
            // Added after Btn wired ChangeTexts.changes, so the UI file check follows the language
            // change.
            UnityEditor.Events.UnityEventTools.AddPersistentListener(ok.onClick, () => Language.Instance.CheckUIUpdate());
        }
        foreach (var (key, shown) in Languages)
        {
            // The entry's object name is the language key, for example dutch, which is how a click
            // command picks a language.
            var entry = Obj(key, wrapper.transform).AddComponent<LanguageButton>();
            Label("Label", entry.transform, shown);
            Img("Flag", entry.transform);
            // Each entry's Selected marker starts hidden.
            Set(entry, "highlight", Obj("Selected", entry.transform, false));
            var button = entry.gameObject.AddComponent<Button>();
            // Selected is the first listener. In the AR scene, the download call and then the
            // title update follow, in that order.
            UnityEditor.Events.UnityEventTools.AddPersistentListener(button.onClick, entry.Selected);
            if (inArScene)
            {
                var download = entry.gameObject.AddComponent<downloadlanguage>();
                download.btn_bahasa = button;
                download.rounded = rounded;
                download.bahasa_font1 = new Font { name = "jw_font" };
                download.bahasa_font2 = new Font { name = "tcc_font" };
                UnityEditor.Events.UnityEventTools.AddPersistentListener(button.onClick, () => download.downloadbahasa(button));
                // changeTitle is never null here, because it was created in the same inArScene
                // branch.
                UnityEditor.Events.UnityEventTools.AddPersistentListener(button.onClick, () => changeTitle.SelectLanguage(entry.gameObject));
            }
        }
        return panel;
    }

    /// <summary>VR mode: the card's VR model in a viewer, with the stereo division and the loaders.</summary>
    static void VrMode()
    {
        var camera = Obj("ARCamera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        // The VR camera carries BackgroundOff next to a background plane.
        camera.AddComponent<BackgroundOff>();
        Obj("BackgroundPlane", camera.transform).AddComponent<Vuforia.BackgroundPlaneBehaviour>();
        var canvas = Obj("Canvas").transform;
        var vr = Obj("VRModeController").AddComponent<VRModeController>();
        vr.tag = WOWConfig.TAG_SCENE_CONTROLLER;
        vr.VR = Obj("VR");
        // Both themed back buttons call GetScene, and so does BackAR below, wired after creation.
        vr.back_tcc = Btn("Back", canvas, "permission_repeat_close", vr.GetScene, false).gameObject;
        vr.back_jw = Btn("BackJW", canvas, "permission_repeat_close", vr.GetScene, false).gameObject;
        vr.vrtcc = Btn("Viewer", canvas, null, vr.SetViewModeVR, false).gameObject;
        vr.vrjw = Btn("ViewerJW", canvas, null, vr.SetViewModeVR, false).gameObject;
        Btn("AR", canvas, null, vr.SetViewModeAR);
        vr.stereoDivision = Img("StereoDivision", canvas, false).gameObject;
        vr.loadscene = Obj("LoadingScreen", canvas, false);
        vr.loadSceneJW = Obj("LoadingScreenJW", canvas, false);
        vr.downloadScreen = Obj("DownloadScreen", canvas, false);
        vr.downloadProgress = Label("Progress", vr.downloadScreen.transform);
        vr.downloadScreenJW = Obj("DownloadScreenJW", canvas, false);
        vr.downloadProgressJW = Label("Progress", vr.downloadScreenJW.transform);
        UnityEditor.Events.UnityEventTools.AddPersistentListener(Btn("BackAR", canvas, null, null).onClick, vr.GetScene);
    }

    /// <summary>Holo mode: four slots of a hologram pyramid under VR's first child.</summary>
    static void HoloMode()
    {
        MainCamera();
        var canvas = Obj("Canvas").transform;
        var holo = Obj("Holomode").AddComponent<Holomode>();
        holo.VR = Obj("VR");
        var slots = Obj("Pyramid", holo.VR.transform);
        // The four slots face y angles of 0, 90, 180 and 270 degrees.
        for (int i = 0; i < 4; i++) Obj("Slot" + (i + 1), slots.transform).transform.localEulerAngles = new Vector3(0, 90 * i, 0);
        // These arrays run parallel to Cards, so index 2 is Rabbit: every scale is 1 and every
        // parent scale 0.5.
        holo.nameHolo = System.Array.ConvertAll(Cards, c => c.product);
        holo.scaleHolo = System.Array.ConvertAll(Cards, c => 1f);
        holo.scaleParent = System.Array.ConvertAll(Cards, c => 0.5f);
        holo.loadscene = Obj("LoadingScreen", canvas, false);
        holo.loadSceneJW = Obj("LoadingScreenJW", canvas, false);
        holo.back_tcc = Btn("Back", canvas, "permission_repeat_close", holo.back, false).gameObject;
        holo.back_jw = Btn("BackJW", canvas, "permission_repeat_close", holo.back, false).gameObject;
    }

    /// <summary>Lock mode: the model alone on the camera picture, to turn, zoom and photograph.</summary>
    static void LockMode()
    {
        MainCamera(typeof(CameraDeviceController));
        var canvas = Obj("Canvas").transform;
        var feature = Obj("CameraFeature").AddComponent<CameraFeature>();
        // Zoom is held between 0.5 and 3, with a pan speed of 0.25.
        Set(feature, "minSize", 0.5f);
        Set(feature, "maxSize", 3f);
        Set(feature, "panSpeed", 0.25f);
        feature.VR = Obj("VR");
        feature.loadscene = Obj("LoadingScreen", canvas, false);
        feature.loadSceneJW = Obj("LoadingScreenJW", canvas, false);
        // Builds the same controls once per theme, with the theme's suffix on the container names.
        foreach (var jw in new[] { false, true })
        {
            string s = jw ? "JW" : "";
            var unlock = Obj("Unlock" + s, canvas, false);
            Btn("Back", unlock.transform, "permission_repeat_close", feature.back);
            // Locked starts inactive and also calls back.
            Btn("Locked", unlock.transform, null, feature.back, false);
            Btn("SwapCamera", unlock.transform, null, feature.SwapCamera);
            // The reset button hangs on the canvas, not inside the unlock panel.
            var reset = Btn("Reset" + s, canvas, null, feature.ResetModel, false).gameObject;
            var actions = Obj(jw ? "ActionJW" : "Action", canvas, false);
            Btn("Play", actions.transform, null, feature.TapAnim);
            // Playing is never interactable, and a click on it is refused.
            Btn("Playing", actions.transform, null, null, false).interactable = false;
            // Each theme's objects go to that theme's fields.
            if (jw) { feature.unlock_jw = unlock; feature.action_jw = actions; feature.resetButtonJW = reset; }
            else { feature.unlock = unlock; feature.BtnObj = actions; feature.resetButton = reset; }
        }
    }
}
