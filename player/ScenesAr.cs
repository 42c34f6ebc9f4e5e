/*
 * Builds the AR scene: the AR and UI cameras, an image target per sample card, both themed menus
 * and the panels they open. The build order matters. Menu creates Menu/AR/Camera and
 * MenuJW/AR/Camera before the video panels look those paths up, and the language panel exists
 * before Menu and FirstInstruction receive it. Card turns each Cards entry into an image target
 * with its event handler, and App.Marker finds those targets by marker name. Most references end
 * up in ARSceneController fields, set directly or by name.
 */
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using static Ui;

public static partial class Scenes
{
    /// <summary>The printed sample cards the AR scene knows: marker, product, category, reseller,
    /// events, rotDeft and the food an animal eats.</summary>
    public static readonly (string marker, string product, string category, string reseller, string[] events, int rotDeft, string food)[] Cards =
    {
        ("Pachycephalosaurus", "Pachycephalosaurus", "dino", "", new[] { "Play", "Skeleton", "Driver", "Lock", "HoloMode", "VRAR", "VRMode" }, 1, ""),
        ("Mars", "Mars", "space", "", new[] { "Skeleton", "Driver", "Lock", "HoloMode", "VRAR", "VRMode" }, 2, ""),
        ("Rabbit", "Rabbit", "animal", "", new[] { "Play", "Lock", "HoloMode" }, 2, "Carrot"),
        ("Carrot", "Carrot", "food", "", new[] { "Lock" }, 2, ""),
        ("Special_jw_Mosasaurus", "Mosasaurus", "jw", "mellero", new[] { "Play", "Skeleton", "Driver", "Lock", "HoloMode", "VRAR", "VRMode" }, 2, ""),
        ("Velociraptor", "Velociraptor", "jw", "", new[] { "Play", "Lock", "HoloMode", "VRAR" }, 0, ""),
    };

    /// <summary>
    /// The sprite carries only a name, which Show prints as "picture" followed by that name.
    /// </summary>
    static Sprite Art(string name) => new Sprite { name = name };

    /// <summary>The AR scene: camera, cards, menus for both themes, download permission, info panel,
    /// drive joystick, photo and video, settings and the first-visit pop-ups.</summary>
    static void ArMode()
    {
        var arCamera = Obj("ARCamera");
        arCamera.tag = "MainCamera";
        arCamera.AddComponent<Camera>();
        arCamera.AddComponent<Autofocus>();
        Obj("BackgroundPlane", arCamera.transform).AddComponent<BackgroundPlaneBehaviour>();
        // A separate UI camera, later handed to the video panels.
        var uiCamera = Obj("UICamera");
        uiCamera.AddComponent<Camera>();

        var canvas = Obj("Canvas").transform;
        var ar = Obj("ARSceneController").AddComponent<ARSceneController>();
        ar.tag = WOWConfig.TAG_SCENE_CONTROLLER;

        var finder = Obj("Finder", canvas, false);
        Label("Text", finder.transform, key: "scan_card");
        // The finder object is shared by FinderMarker, ARSceneController and, below,
        // active_menu_fav.
        Obj("FinderMarker").AddComponent<FinderMarker>().finderUI = finder;
        ar.finderMarker = finder;

        var joystick = Obj("Joystick", canvas, false);
        // Both joystick images are disabled and the stick is no raycast target. App.Drag calls the
        // drag handlers directly, so the stick still receives drags.
        Img("Base", joystick.transform).enabled = false;
        var stick = Img("Stick", joystick.transform);
        stick.enabled = false;
        stick.raycastTarget = false;
        // With a 300 by 300 size and its pivot at the lower-left corner, a drag offset of (150,
        // 150) from the pivot lands on the stick's centre.
        stick.rectTransform.sizeDelta = new Vector2(300, 300);
        stick.rectTransform.pivot = Vector2.zero;
        stick.gameObject.AddComponent<VJHandler>();
        Img("Knob", stick.transform);
        ar.joystick = joystick;
        // Separate joystick art for each theme.
        ar.baseJoystick = Art("joystick_base");
        ar.joystickButton = Art("joystick_button");
        ar.baseJoystickJW = Art("joystick_base_jw");
        ar.joystickButtonJW = Art("joystick_button_jw");

        var main = Obj("MainData");
        main.AddComponent<AudioListener>();
        var data = main.AddComponent<maindata>();
        Fill(data);
        data.joystick = joystick;
        // maindata gets the same joystick object and the asset loader template.
        data.assetBundleLoader = AssetLoader();

        var cursor = Obj("Cursor", null, false);
        cursor.AddComponent<MeshRenderer>();
        ar.selectedCursor = cursor;

        var hint = Obj("Hint", canvas, false);
        var hintAnimator = hint.AddComponent<Animator>();
        // Two states, idle and a one-second sethint. Show maps the current state's hash back to
        // one of these names.
        hintAnimator.states = new[] { new AnimatorState { name = "idle" }, new AnimatorState { name = "sethint", length = 1f } };
        Label("Text", hint.transform, key: "hint_content");

        var settings = Obj("SettingsMenu", canvas, false);
        // The settings Language item has no listener of its own; each theme's active_menu receives
        // it.
        var languageItem = Btn("Language", settings.transform, "menu_language", null);
        var popUps = Obj("PopUps", canvas);
        var background = Img("Background", popUps.transform, false).gameObject;
        var languagePanel = LanguagePanel(popUps.transform, "LanguagePanel", true);
        // Find("OK") depends on LanguagePanel naming its OK button "OK". In this scene, OK also
        // hides the pop-up background and turns the AR camera back on.
        var ok = languagePanel.transform.Find("OK").GetComponent<Button>();
        UnityEventTools.AddPersistentListener(ok.onClick, () => background.SetActive(false));
        UnityEventTools.AddPersistentListener(ok.onClick, () => arCamera.SetActive(true));
        var ipConsent = IPConsent(popUps.transform);

        var favMenu = Obj("panggilmenu").AddComponent<active_menu_fav>();
        favMenu.finderMarker = finder;
        // The plain theme is built first, then JW.
        foreach (bool jw in new[] { false, true })
            Menu(canvas, ar, jw, hint, settings, languageItem, languagePanel.gameObject, favMenu, arCamera);
        // One last-video panel per theme, each bringing back its own menu.
        foreach (var theme in new[] { "Menu", "MenuJW" })
        {
            // Each panel is built after both menus, because the lookups below need the menus'
            // camera panels.
            var videoPanel = Obj(theme == "Menu" ? "VideoPanel" : "VideoPanelJW", canvas, false);
            var saveVideo = videoPanel.AddComponent<SaveVideoButton>();
            Set(saveVideo, "UIPanel", theme == "Menu" ? ar.menuPanel : ar.menuJWPanel);
            Set(saveVideo, "UICamera", uiCamera);
            Set(saveVideo, "parentPanel", videoPanel);
            Label("Text", videoPanel.transform, key: "vid_savevideo");
            Btn("Save", videoPanel.transform, "ip_yes", saveVideo.OnClick);
            Btn("Cancel", videoPanel.transform, "loading_language_cancel", saveVideo.OnCancelClick);
            // This path exists only because Menu created it for the theme.
            var cameraPanel = canvas.Find(theme + "/AR/Camera");
            // The recvideo found here is the one on that menu's Record button.
            Set(cameraPanel.GetComponentInChildren<recvideo>(true), "saveVideoButton", saveVideo);
            Btn("LastVideo", cameraPanel, null, () => videoPanel.SetActive(true));
        }
        ar.rotateButton = Btn("Rotate", canvas, null, null, false);
        // The rotate button starts inactive, and its click goes to a RotateButton on the same
        // object.
        UnityEventTools.AddPersistentListener(ar.rotateButton.onClick, ar.rotateButton.gameObject.AddComponent<RotateButton>().OnClick);
        ar.loadingScreen = Obj("LoadingScreen", canvas, false);
        Label("Text", ar.loadingScreen.transform, key: "loading_language_title");
        ar.loadingScreenJW = Obj("LoadingScreenJW", canvas, false);
        Label("Text", ar.loadingScreenJW.transform, key: "loading_language_title");

        // One download permission panel per theme, each stored with its reminder toggle in that
        // theme's fields.
        foreach (bool jw in new[] { false, true })
        {
            var panel = Obj(jw ? "DownloadPermissionJW" : "DownloadPermission", canvas, false);
            Label("Title", panel.transform, key: "download_permission_title");
            Label("Message", panel.transform, key: "download_permission_content");
            var reminder = Tog("Reminder", panel.transform, null);
            Label("Label", reminder.transform, key: "download_permission_remember");
            Btn("Yes", panel.transform, "ip_yes", ar.DownloadPermitted);
            Btn("No", panel.transform, "ip_no", ar.DownloadNotPermitted);
            if (jw) { ar.downloadPermissionPanelJW = panel; ar.downloadReminderToggleJW = reminder; }
            else { ar.downloadPermissionPanel = panel; ar.downloadReminderToggle = reminder; }
        }

        var info = Obj("infoObjectPanel").AddComponent<InsertInfoPanel>();
        info.panel = Obj("Panel", info.transform, false);
        // Three pictures, then two labels paired by index with the keys name and description.
        info.infoImages = new[] { Img("Picture1", info.panel.transform), Img("Picture2", info.panel.transform), Img("Picture3", info.panel.transform) };
        info.infoTexts = new[] { Label("Name", info.panel.transform), Label("Description", info.panel.transform) };
        info.infoKeys = new[] { "name", "description" };
        Btn("Close", info.panel.transform, "permission_repeat_close", info.Hide);
        ar.infoPanel = info;


        var instructions = Obj("Instructions", canvas, false);
        instructions.AddComponent<CloseOnTouch>();
        Label("Text", instructions.transform, key: "tutorial_1");
        // FirstInstruction receives the language pop-up, the IP consent, the AR camera, the pop-up
        // background and the instruction panels.
        var first = Obj("FirstInstruction").AddComponent<FirstInstruction>();
        Set(first, "_gPopUpLangDefault", languagePanel.gameObject);
        Set(first, "_gPopUpIPConsent", ipConsent.gameObject);
        Set(first, "_gCameraAR", arCamera);
        Set(first, "_gPopUpBackgroundDefault", background);
        Set(first, "_gInstructions", new[] { instructions });

        var trackers = Obj("ARImageTrackers");
        ar.ARImageTrackers = trackers;
        // The spacing is read after Card has added the target, so the first card sits at x 0, the
        // second at 2, and the sixth at 10.
        foreach (var card in Cards) Card(trackers.transform, card).transform.localPosition = new Vector3(2f * trackers.transform.childCount - 2f, 0, 0);
    }

    /// <summary>The loader template (a prefab) that download_asset runs on for each model.</summary>
    static Transform AssetLoader()
    {
        // The loader is built in the scene, then passed to EngineHost.Prefab, and that result's
        // transform is returned as the template.
        var loader = Obj("AssetLoader");
        var download = loader.AddComponent<download_asset>();
        Set(download, "percentageText", Add<TextMesh>("Percentage", loader.transform));
        Set(download, "percentageTextJW", Add<TextMesh>("PercentageJW", loader.transform));
        // Both loading circles carry a LoadingCircle and start inactive.
        Set(download, "loadingCircle", Obj("Circle", loader.transform, false, typeof(LoadingCircle)));
        Set(download, "loadingCircleJW", Obj("CircleJW", loader.transform, false, typeof(LoadingCircle)));
        Set(download, "distatusText", Label("Status", loader.transform));
        return EngineHost.Prefab(loader).transform;
    }

    static GameObject Card(Transform parent, (string marker, string product, string category, string reseller, string[] events, int rotDeft, string food) card)
    {
        // The target for Rabbit is named ImageTarget_Rabbit, and its trackableName is the marker
        // that App.Marker matches.
        var target = Obj("ImageTarget_" + card.marker, parent);
        target.AddComponent<ImageTargetBehaviour>().trackableName = card.marker;
        Obj("Model", target.transform, false);
        Obj("Rotated", target.transform);
        var handler = target.AddComponent<DefaultTrackableEventHandlerWear4D>();
        handler.MarkerName = card.marker;
        handler.productName = card.product;
        handler.Category = card.category;
        handler.nama_reseller = card.reseller;
        handler.events = card.events;
        handler.rotDeft = card.rotDeft;
        // The handler receives every column of the card row.
        handler.foodName = card.food;
        // Hints and other objects are given empty arrays rather than left null.
        handler.img_hint = new Image[0];
        handler.otherObject = new Transform[0];
        return target;
    }

    /// <summary>One theme's menu: header, sub-menus, camera panel, drive panel, icon menu and logos.</summary>
    static void Menu(Transform canvas, ARSceneController ar, bool jw, GameObject hint, GameObject settings, Button languageItem, GameObject languagePanel, active_menu_fav favMenu, GameObject arCamera)
    {
        // The suffix is "JW" for the JW theme and empty otherwise.
        string s = jw ? "JW" : "";
        var panel = Obj("Menu" + s, canvas, false);
        var arPanel = Obj("AR", panel.transform);
        var vrarPanel = Obj("VRAR", panel.transform, false);
        // The VRAR panel has its own Back button, handled by a VRARBackButton on that panel.
        Btn("Back", vrarPanel.transform, "permission_repeat_close", vrarPanel.AddComponent<VRARBackButton>().OnClick);
        var header = Obj("Header", arPanel.transform);
        var action = Obj("Action", arPanel.transform);
        var viewMenu = Obj("ViewMenu", action.transform, false);
        var actionMenu = Obj("ActionMenu", action.transform, false);
        var menus = panel.AddComponent<allmenu>();
        menus.menuheader = header;

        var view = Tog("View", header.transform, null, false);
        // The toggle's new value goes straight to SetActive, so switching it on shows the submenu
        // and switching it off hides it.
        UnityEventTools.AddPersistentListener(view.onValueChanged, viewMenu.SetActive);
        var act = Tog("Action", header.transform, null, false);
        UnityEventTools.AddPersistentListener(act.onValueChanged, actionMenu.SetActive);
        var hintButton = Btn("Hint", header.transform, null, () => menus.ClickMenuHintOpen(hint), false);
        // The hint button opens the hint, and the hint object itself gets a Button that closes it.
        UnityEventTools.AddPersistentListener(hint.AddComponent<Button>().onClick, () => menus.ClickMenuHintClose(hint));
        var setting = Btn("Setting", header.transform, null, null);
        // The settings button toggles the settings menu through active_menu, which also gets the
        // language item and the language panel.
        var settingToggle = setting.gameObject.AddComponent<active_menu>();
        settingToggle.menusetting = settings;
        settingToggle.somebutton = languageItem;
        settingToggle.otherMenu = languagePanel;
        UnityEventTools.AddPersistentListener(setting.onClick, settingToggle.activemenu);
        Btn("Menu", header.transform, null, menus.ClickMenuSet);

        Button vrMode = null;
        // Only the plain theme gets a VR mode button. In the JW theme vrMode stays null, and only
        // the plain branch stores it.
        if (!jw)
        {
            vrMode = Btn("VRMode", viewMenu.transform, null, null);
            UnityEventTools.AddPersistentListener(vrMode.onClick, vrMode.gameObject.AddComponent<VRButton>().OnClick);
        }
        var holo = Btn("Holo", viewMenu.transform, null, null);
        UnityEventTools.AddPersistentListener(holo.onClick, holo.gameObject.AddComponent<HoloButton>().OnClick);
        var vrar = Btn("VRAR", viewMenu.transform, null, null);
        UnityEventTools.AddPersistentListener(vrar.onClick, vrar.gameObject.AddComponent<VRARButton>().OnClick);
        var lockButton = Btn("Lock", viewMenu.transform, null, null);
        UnityEventTools.AddPersistentListener(lockButton.onClick, lockButton.gameObject.AddComponent<LockButton>().OnClick);

        var play = Tog("Play", actionMenu.transform, null);
        var pick = play.gameObject.AddComponent<pilihAnim>();
        // The toggle's value is ignored, and the listener passes the toggle itself to pilihAnim.
        UnityEventTools.AddPersistentListener(play.onValueChanged, _ => pick.OnClick(play));
        var skeleton = Tog("Skeleton", actionMenu.transform, null);
        var skeletal = skeleton.gameObject.AddComponent<SkeletalToggle>();
        UnityEventTools.AddPersistentListener(skeleton.onValueChanged, _ => skeletal.OnClick(skeleton));

        var drivePanel = Obj("DrivePanel", arPanel.transform, false);
        // Drive mode is told the category "jw" or "dino", according to the theme.
        string category = jw ? "jw" : "dino";
        // Back first closes the drive panel through allmenu, then calls HideDriveMode. Drive below
        // does the reverse.
        Btn("Back", drivePanel.transform, null, () => { menus.ClickMenuDriveBack(drivePanel); ar.HideDriveMode(category); });
        var controls = Obj("Controls", drivePanel.transform, false);
        var skeletonInDrive = Tog("Skeleton", controls.transform, null);
        var skeletalInDrive = skeletonInDrive.gameObject.AddComponent<SkeletalToggle>();
        UnityEventTools.AddPersistentListener(skeletonInDrive.onValueChanged, _ => skeletalInDrive.OnClick(skeletonInDrive));
        var drive = Btn("Drive", actionMenu.transform, null, () => { menus.ClickMenuDrive(drivePanel); ar.ShowDriveMode(category); });

        var cameraPanel = Obj("Camera", arPanel.transform);
        var record = cameraPanel.AddComponent<RecordScreenVideo>();
        cameraPanel.AddComponent<ShareScreenShoot>();
        Btn("Photo", cameraPanel.transform, null, record.taken);
        var recordButton = Btn("Record", cameraPanel.transform, null, null);
        var progress = Img("Progress", recordButton.transform, false);
        // The fill starts at 0, so Show reports "fill 0.00" while the progress is shown.
        Img("Fill", progress.transform).fillAmount = 0;
        record.imgPoint = progress;
        var rec = recordButton.gameObject.AddComponent<recvideo>();
        // The same progress image goes to both RecordScreenVideo and recvideo.
        Set(rec, "imgPoint", progress);
        UnityEventTools.AddPersistentListener(recordButton.onClick, rec.StartRecording);
        // Each pop-up name must equal a public field of RecordScreenVideo, and each Save button
        // calls popUpViewLAstVideoRec.
        foreach (var name in new[] { "popUpViewLastVideo", "popUpViewLastVideojw", "popUpViewLastVideospace" })
        {
            var popUp = Obj(name, cameraPanel.transform, false);
            Label("Text", popUp.transform, key: "vid_savevideo");
            Btn("Save", popUp.transform, "ip_yes", record.popUpViewLAstVideoRec);
            typeof(RecordScreenVideo).GetField(name).SetValue(record, popUp);
        }

        var fav = Obj("Fav", arPanel.transform);
        menus.menuFav = fav;
        // Children 0-2 are hidden for good once the icon menu collapses, so the sound button comes after 3-6.
        string[] icons = { "Favorite", "Replay", "Share", "VRMode", "SampleCard", "Tablet", "Website", "Sound" };
        foreach (var name in icons)
        {
            // Only the first three icons, indexes 0 to 2, start active, and each icon carries an
            // Image and a Button.
            var icon = Obj(name, fav.transform, System.Array.IndexOf(icons, name) < 3, typeof(Image), typeof(Button));
            if (name == "Favorite") Img("Icon", icon.transform);
        }
        // Child indexes follow the icons order: 3 is VRMode, 4 SampleCard, 6 Website and 7 Sound.
        var sound = fav.transform.GetChild(7);
        Obj("On", sound);
        Obj("Off", sound, false);
        Label("Label", sound, "mute");
        // The sound button toggles sound through allmenu; it has On and Off children and a "mute"
        // label.
        UnityEventTools.AddPersistentListener(sound.GetComponent<Button>().onClick, () => menus.soundOnOff(sound.gameObject));
        UnityEventTools.AddPersistentListener(fav.transform.GetChild(3).GetComponent<Button>().onClick, menus.ClickMenuVRMode);
        fav.transform.GetChild(4).gameObject.AddComponent<LinkSampleCard>().btnSampleCard = fav.transform.GetChild(4).GetComponent<Button>();
        var website = fav.transform.GetChild(6).gameObject.AddComponent<OpenURL>();
        website.URL = "https://www.studio.example/";
        UnityEventTools.AddPersistentListener(fav.transform.GetChild(6).GetComponent<Button>().onClick, website.OnClick);
        // Home resets the icon menu, drive panel, header, hint and AR camera through
        // active_menu_fav.
        Btn("Home", header.transform, null, () => favMenu.resetUI(fav, drivePanel, header, hint, arCamera));

        if (jw)
        {
            // JW objects go to the JW fields of ARSceneController.
            ar.menuJWPanel = panel; ar.menuARJWPanel = arPanel; ar.menuVRARJWPanel = vrarPanel; ar.menuJWHeader = header; ar.menuJWAction = action;
            ar.viewJWButton = view; ar.actionJWButton = act; ar.settingJWButton = setting; ar.hintJWButton = hintButton;
            ar.holoModeJWButton = holo; ar.VRARModeJWButton = vrar; ar.lockModeJWButton = lockButton; ar.playJWButton = play;
            ar.skeletonJWButton = skeleton; ar.skeletonInDriveJWButton = skeletonInDrive; ar.driveJWButton = drive; ar.driveModeJWPanel = drivePanel;
            // Eight JW logos, set by public field name and created on the menu panel.
            foreach (var logo in new[] { "logoJW", "logoJWES", "logoJWFR", "logoJWCare", "logoJWMellero", "logoJWNL", "logoJWVAR", "logoLegalJW" })
                typeof(ARSceneController).GetField(logo).SetValue(ar, Obj(logo, panel.transform, false));
        }
        else
        {
            // The plain theme also stores the camera panel and its two logos.
            ar.menuPanel = panel; ar.menuARPanel = arPanel; ar.menuVRARPanel = vrarPanel; ar.menuHeader = header; ar.menuAction = action;
            ar.viewButton = view; ar.actionButton = act; ar.settingButton = setting; ar.hintButton = hintButton;
            ar.VRModeButton = vrMode; ar.holoModeButton = holo; ar.VRARModeButton = vrar; ar.lockModeButton = lockButton; ar.playButton = play;
            ar.skeletonButton = skeleton; ar.skeletonInDriveButton = skeletonInDrive; ar.driveButton = drive; ar.driveModePanel = drivePanel;
            ar.cameraPanel = cameraPanel;
            ar.logo = Obj("Logo", panel.transform, false);
            ar.logoTest = Obj("LogoTest", panel.transform, false);
        }
    }
}
