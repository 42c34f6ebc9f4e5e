/*
 * Drives the AR scene to check what happens when a user works with a tracked card's 3D model: the
 * info panel, the skeleton swap, action playback, drive mode with the joystick, rotation, the
 * AR/VR view, feeding, the header menus, muting and background music. Each test opens a Host with
 * `using` so disposing it ends the run, usually through Ready with a marker name. It then steps
 * the app with App clicks, taps, drags and waits, and reads the scene back by hierarchy path
 * through At, Shown and TextOf. The two static helpers find a marker's animated character and name
 * its current Animator state, so tests can compare states as strings.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityStandardAssets.CrossPlatformInput;
using Vuforia;
using Xunit;
using static Host;

public class ModelUseTests
{
    /// <summary>
    /// Default card for most tests; its name is also spliced into tracker paths such as
    /// ImageTarget_&lt;name&gt; and into expected picture and text values.
    /// </summary>
    const string Dino = "Pachycephalosaurus";
    /// <summary>
    /// Path prefix of the action menu buttons; the trailing slash lets a button name be appended
    /// directly.
    /// </summary>
    const string Actions = "Canvas/Menu/AR/Action/ActionMenu/";

    /// <summary>
    /// Takes the first child twice below the card's threeDObject, so it depends on child order in
    /// the model holder; the node it returns is the one whose Animator, Rottttt and third-person
    /// components the tests inspect.
    /// </summary>
    static Transform Character(string marker) => Card(marker).threeDObject.transform.GetChild(0).GetChild(0);
    /// <summary>
    /// Returns "idle" when layer 0 is in the idle state; otherwise returns the first Animator state
    /// whose name matches the current layer-0 state, and First throws if none match, which fails
    /// the test instead of returning a wrong name.
    /// </summary>
    static string State(Transform character) => character.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("idle") ? "idle" :
        character.GetComponent<Animator>().states.First(s => character.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(s.name)).name;

    [Fact]
    public void TappingTheModelShowsItsPicturesAndInfo()
    {
        using var host = Ready(Dino);
        // Tapping the Character node under the tracker, not the tracker itself, is what opens the
        // info panel.
        App.Tap("ARImageTrackers/ImageTarget_" + Dino + "/Model/3d_" + Dino + "/Character");
        Assert.True(Shown("infoObjectPanel/Panel"));
        // The picture and description are built from the card name, e.g.
        // Pachycephalosaurus-pose.jpg and "A Pachycephalosaurus to explore in 3D.".
        Assert.Equal(Dino + "-pose.jpg", At("infoObjectPanel/Panel/Picture2").GetComponent<Image>().sprite.name);
        Assert.Equal("A " + Dino + " to explore in 3D.", TextOf("infoObjectPanel/Panel/Description"));
        App.Click("infoObjectPanel/Panel/Close");
        Assert.False(Shown("infoObjectPanel/Panel"));

        // Losing the first marker before Rabbit is shown leaves Rabbit as the card that gets
        // tapped.
        App.Marker(Dino, false);
        // With the Rabbit info text gone from the served web root, the panel falls back to "NO
        // INFORMATION" instead of keeping the previous card's description.
        System.IO.File.Delete(System.IO.Path.Combine(host.Settings.WebRoot, "storage.example/app_files/Products/animal/TCCINFO_english_uk_Rabbit.txt"));
        ShowCard("Rabbit");
        App.Tap("ARImageTrackers/ImageTarget_Rabbit/Model/3d_Rabbit/Character");
        Assert.Equal("NO INFORMATION", TextOf("infoObjectPanel/Panel/Description"));
    }

    [Fact]
    public void TheSkeletonToggleSwapsModelAndBone()
    {
        using var host = Ready(Dino);
        // The controller is fetched once, so the same bone and model objects are checked after
        // each toggle.
        var mc = Card(Dino).GetModelController();
        App.Click("Canvas/Menu/AR/Header/Action");
        // Each Skeleton click flips the pair: first the bone shows and the model hides, then the
        // reverse.
        App.Click(Actions + "Skeleton");
        Assert.True(mc.bone.activeSelf);
        Assert.False(mc.model.activeSelf);
        App.Click(Actions + "Skeleton");
        Assert.False(mc.bone.activeSelf);
        Assert.True(mc.model.activeSelf);
    }

    [Fact]
    public void ASpaceSkeletonShrinksTheModelOpensThePlanetAndClosesItAgain()
    {
        // For the Mars card the skeleton toggle is animated, not an instant swap, so the asserts
        // are tied to elapsed time.
        using var host = Ready("Mars");
        var mc = Card("Mars").GetModelController();
        var bone = mc.bone.GetComponent<Animator>();
        App.Click("Canvas/Menu/AR/Header/Action");
        App.Click(Actions + "Skeleton");
        // Half a second in, the model's x scale is between 0.3 and 0.7, partway from 1 to 0, and
        // the bone is still hidden.
        App.Wait(0.5f);
        Assert.InRange(mc.model.transform.localScale.x, 0.3f, 0.7f);
        Assert.False(mc.bone.activeSelf);
        // After 1.1 s in total the model is at scale 0 and only then is the bone active with its
        // open flag set.
        App.Wait(0.6f);
        Assert.Equal(0f, mc.model.transform.localScale.x);
        Assert.True(mc.bone.activeSelf && bone.GetBool("open"));
        // Toggling back clears open at once; the bone is gone within 0.1 s and the model grows
        // back to scale 1 (to three decimals) within one more second.
        App.Click(Actions + "Skeleton");
        Assert.False(bone.GetBool("open"));
        App.Wait(0.1f);
        Assert.False(mc.bone.activeSelf);
        App.Wait(1f);
        Assert.Equal(1f, mc.model.transform.localScale.x, 3);
    }

    [Fact]
    public void ThePlayToggleFiresTheNextActionAndStaysOnUntilIdle()
    {
        using var host = Ready(Dino);
        var character = Character(Dino);
        App.Click("Canvas/Menu/AR/Header/Action");
        var play = At(Actions + "Play").GetComponent<Toggle>();
        var fired = new System.Collections.Generic.List<string>();
        // Five rounds: a Play click starts the next action and turns the toggle on; a second click
        // while the action runs leaves it on; after 2 s the action has ended and the toggle goes
        // off by itself.
        for (int i = 0; i < 5; i++)
        {
            App.Click(Actions + "Play");
            App.Wait(0.1f);
            fired.Add(State(character));
            Assert.True(play.isOn);
            App.Click(Actions + "Play");
            Assert.True(play.isOn);
            App.Wait(2f);
            Assert.False(play.isOn);
        }
        // Four actions cycle, so the fifth round wraps back to action1.
        Assert.Equal(new[] { "action1", "action2", "action3", "action4", "action1" }, fired);

        // Closing the action menu while an action plays sends the character back to idle and
        // clears the toggle.
        App.Click(Actions + "Play");
        App.Wait(0.1f);
        App.Click("Canvas/Menu/AR/Header/Action");
        Assert.Equal("idle", State(character));
        Assert.False(play.isOn);
    }

    [Fact]
    public void DriveModeHandsTheModelToTheJoystickAndBackUndoesIt()
    {
        using var host = Ready(Dino);
        var character = Character(Dino);
        App.Click("Canvas/Menu/AR/Header/Action");
        // Entering drive mode hides the header, favourites and action panels, shows the drive
        // controls, swaps Rottttt for the third-person components, turns the model's parent to 270
        // degrees of yaw and turns on extended tracking for the card.
        App.Click(Actions + "Drive");
        Assert.True(Shown("Canvas/Menu/AR/DrivePanel/Controls"));
        Assert.False(Shown("Canvas/Menu/AR/Header") || Shown("Canvas/Menu/AR/Fav") || Shown("Canvas/Menu/AR/Action"));
        Assert.False(character.GetComponent<Rottttt>().enabled);
        Assert.True(character.GetComponent<ThirdPersonCharacter>().enabled && character.GetComponent<ThirdPersonUserControl>().enabled);
        Assert.Equal(270f, character.parent.localEulerAngles.y, 1);
        Assert.True(Card(Dino).GetComponent<ImageTargetBehaviour>().ImageTarget.extendedTracking);
        Assert.True(At("Canvas/Joystick/Stick").GetComponent<Image>().enabled && At("Canvas/Joystick/Stick").GetComponent<Image>().raycastTarget);
        // The base uses the non-jw sprite; the jw card in the next test swaps the stick sprite.
        Assert.Equal("joystick_base", At("Canvas/Joystick/Base").GetComponent<Image>().sprite.name);

        // Dragging the stick to (150, 300) gives a full Vertical axis of 1 and no Horizontal axis;
        // in one second the character moves more than 0.5 units in local space, and releasing the
        // stick puts Vertical back to 0.
        App.Drag("Canvas/Joystick/Stick", 150, 300);
        Assert.Equal(1f, CrossPlatformInputManager.GetAxis("Vertical"), 3);
        Assert.Equal(0f, CrossPlatformInputManager.GetAxis("Horizontal"), 3);
        var start = character.localPosition;
        App.Wait(1f);
        Assert.True((character.localPosition - start).magnitude > 0.5f);
        App.Release("Canvas/Joystick/Stick");
        Assert.Equal(0f, CrossPlatformInputManager.GetAxis("Vertical"));

        // Back undoes each drive change: header and favourites shown, drive panel and joystick
        // hidden, Rottttt on, third-person off, extended tracking off.
        App.Click("Canvas/Menu/AR/DrivePanel/Back");
        Assert.True(Shown("Canvas/Menu/AR/Header/Action") && Shown("Canvas/Menu/AR/Fav"));
        Assert.False(Shown("Canvas/Menu/AR/DrivePanel") || Shown("Canvas/Joystick"));
        Assert.True(character.GetComponent<Rottttt>().enabled);
        Assert.False(character.GetComponent<ThirdPersonCharacter>().enabled);
        Assert.False(Card(Dino).GetComponent<ImageTargetBehaviour>().ImageTarget.extendedTracking);

        // Another card is shown and lost before Drive is reopened, and user control must still be
        // enabled on the Dino character fetched at the start.
        ShowCard("Rabbit");
        App.Marker("Rabbit", false);
        App.Wait(0.3f);
        App.Click("Canvas/Menu/AR/Header/Action");
        App.Click(Actions + "Drive");
        Assert.True(character.GetComponent<ThirdPersonUserControl>().enabled);
    }

    [Fact]
    public void TheJoystickDrivesTheRoverAndAJwCardUsesItsOwnSprites()
    {
        using var host = Ready("Mars");
        var rover = Character("Mars");
        var start = rover.position;
        // The rover moves more than 0.5 units in world z within one second of Vertical being held
        // at 1, without drive mode being opened from the menu.
        App.Axis("Vertical", 1f);
        App.Wait(1f);
        Assert.True(rover.position.z - start.z > 0.5f);
        App.Axis("Vertical", 0f);
        App.Marker("Mars", false);

        // The Special_jw_Mosasaurus card uses the MenuJW canvas; ShowDriveMode and HideDriveMode
        // are called directly with the "jw" category, and the stick takes the jw sprite.
        ShowCard("Special_jw_Mosasaurus");
        ARSceneController.Instance.ShowDriveMode("jw");
        Assert.True(Shown("Canvas/MenuJW/AR/DrivePanel"));
        Assert.False(Shown("Canvas/MenuJW/AR/Header"));
        Assert.Equal("joystick_button_jw", At("Canvas/Joystick/Stick").GetComponent<Image>().sprite.name);
        ARSceneController.Instance.HideDriveMode("jw");
        Assert.True(Shown("Canvas/MenuJW/AR/Header/Setting"));
        Assert.False(Shown("Canvas/Joystick"));
    }

    [Fact]
    public void TheHomeButtonReturnsTheWholeViewToIdle()
    {
        using var host = Ready(Dino);
        var character = Character(Dino);
        // The icon menu and drive mode are opened and the parent is moved, giving Home state to
        // reset.
        App.Click("Canvas/Menu/AR/Header/Menu");
        App.Click("Canvas/Menu/AR/Header/Action");
        App.Click(Actions + "Drive");
        character.parent.localPosition = Vector3.one;
        // Drive mode is already hidden here, so Home itself has to return the moved parent to the
        // origin.
        ARSceneController.Instance.HideDriveMode("dino");
        // Home clears both menu flags, leaves no active Button under Fav (GetComponentsInChildren
        // skips inactive ones by default), hides the drive panel, restores Rottttt, disables user
        // control and sets continuous autofocus.
        App.Click("Canvas/Menu/AR/Header/Home");
        Assert.False(maindata.current.menu_1 || maindata.current.menu2);
        Assert.Empty(At("Canvas/Menu/AR/Fav").GetComponentsInChildren<Button>());
        Assert.False(Shown("Canvas/Menu/AR/DrivePanel"));
        Assert.True(Shown("Canvas/Menu/AR/Fav") && Shown("Canvas/Menu/AR/Header"));
        Assert.True(character.GetComponent<Rottttt>().enabled);
        Assert.False(character.GetComponent<ThirdPersonUserControl>().enabled);
        Assert.Equal(Vector3.zero, character.parent.localPosition);
        Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, CameraDevice.Instance.Focus);
    }

    [Fact]
    public void TheRotateButtonMovesTheModelToTheRotatedHolderAndBack()
    {
        using var host = Ready("Special_jw_Mosasaurus");
        var card = Card("Special_jw_Mosasaurus");
        // Rotate moves the model from threeDObject to rotatedObject with Euler angles (0, 270, 90)
        // and scale 1.5; a second click moves it back, leaving rotatedObject empty and the model
        // at (0, 270, 270).
        App.Click("Canvas/Rotate");
        Assert.True(card.isRotate90);
        var model = card.rotatedObject.transform.GetChild(0);
        Assert.Equal(new Vector3(0, 270, 90), model.localEulerAngles);
        Assert.Equal(1.5f, model.localScale.x);
        App.Click("Canvas/Rotate");
        Assert.False(card.isRotate90);
        Assert.Equal(0, card.rotatedObject.transform.childCount);
        Assert.Equal(new Vector3(0, 270, 270), card.threeDObject.transform.GetChild(0).localEulerAngles);
        App.Marker("Special_jw_Mosasaurus", false);

        // Mars keeps scale 1 when rotated, so the 1.5 scale is specific to the jw card.
        ShowCard("Mars");
        App.Click("Canvas/Rotate");
        Assert.Equal(Vector3.one, Card("Mars").rotatedObject.transform.GetChild(0).localScale);
    }

    [Fact]
    public void TheArVrViewSwitchesPanelsXrAndViewerModeBehindTheLoadingScreen()
    {
        using var host = Ready(Dino);
        App.Click("Canvas/Menu/AR/Header/View");
        // Choosing VRAR shows the loading screen and swaps the AR and VRAR panels at once, with
        // Rottttt disabled; 0.2 s later the loading screen is gone and XR runs the vuforia device
        // in handheld VR.
        App.Click("Canvas/Menu/AR/Action/ViewMenu/VRAR");
        Assert.True(Shown("Canvas/LoadingScreen"));
        Assert.True(Shown("Canvas/Menu/VRAR"));
        Assert.False(Shown("Canvas/Menu/AR"));
        Assert.False(Character(Dino).GetComponent<Rottttt>().enabled);
        App.Wait(0.2f);
        Assert.False(Shown("Canvas/LoadingScreen"));
        Assert.Equal("vuforia", XRSettings.loadedDeviceName);
        Assert.True(XRSettings.enabled);
        Assert.Equal(MixedRealityController.Mode.HANDHELD_VR, MixedRealityController.Instance.CurrentMode);
        // Lens distances and distortion coefficients are compared as exact floats, so any change
        // to the viewer setup breaks these lines.
        var viewer = (CustomViewerParameters)MixedRealityController.Instance.ViewerParameters;
        Assert.Equal((0.070f, 0.060f), (viewer.ScreenToLensDistance, viewer.InterLensDistance));
        Assert.Equal(new[] { 0.441f, 0.156f }, viewer.DistortionCoefficients);

        // Back reverses the switch after 0.2 s: AR panel shown, XR off, handheld AR mode, Rottttt
        // enabled again.
        App.Click("Canvas/Menu/VRAR/Back");
        App.Wait(0.2f);
        Assert.True(Shown("Canvas/Menu/AR"));
        Assert.False(XRSettings.enabled);
        Assert.Equal(MixedRealityController.Mode.HANDHELD_AR, MixedRealityController.Instance.CurrentMode);
        Assert.True(Character(Dino).GetComponent<Rottttt>().enabled);
    }

    [Fact]
    public void AnAnimalWalksToItsFoodEatsAndWalksHomeWhenTheFoodGoes()
    {
        using var host = Ready("Rabbit");
        // The rabbit's model holder, not its animated child, is what moves, so positions are read
        // from it.
        var rabbit = Card("Rabbit").threeDObject.transform.GetChild(0);
        var anim = Character("Rabbit").GetComponent<Animator>();
        var home = rabbit.position;
        ShowCard("Carrot", 6f);
        // Once the Carrot card is shown the rabbit is flagged isFoodReady, ends within 0.5 units
        // of the food target and has eat set.
        Assert.True(Card("Rabbit").isFoodReady);
        var food = Card("Carrot").GetModelController().foodTarget.transform.position;
        Assert.True(Vector3.Distance(rabbit.position, food) < 0.5f);
        Assert.True(anim.GetBool("eat"));
        // Losing the carrot sets walk within 0.5 s, and 3 s later the rabbit is within 1 unit of
        // where it started and idle is set.
        App.Marker("Carrot", false);
        App.Wait(0.5f);
        Assert.True(anim.GetBool("walk"));
        App.Wait(3f);
        Assert.True(Vector3.Distance(rabbit.position, home) <= 1f);
        Assert.True(anim.GetBool("idle"));
    }

    [Fact]
    public void TheSettingsHintAndIconMenusOpenAndClose()
    {
        using var host = Ready(Dino);
        // Setting toggles the settings menu together with menu_1; choosing Language closes both
        // and opens the language popup, which the next Setting click closes.
        App.Click("Canvas/Menu/AR/Header/Setting");
        Assert.True(Shown("Canvas/SettingsMenu") && maindata.current.menu_1);
        App.Click("Canvas/Menu/AR/Header/Setting");
        Assert.False(Shown("Canvas/SettingsMenu") || maindata.current.menu_1);
        App.Click("Canvas/Menu/AR/Header/Setting");
        App.Click("Canvas/SettingsMenu/Language");
        Assert.False(Shown("Canvas/SettingsMenu") || maindata.current.menu_1);
        Assert.True(Shown("Canvas/PopUps/LanguagePanel"));
        App.Click("Canvas/Menu/AR/Header/Setting");
        Assert.False(Shown("Canvas/PopUps/LanguagePanel"));
        App.Click("Canvas/Menu/AR/Header/Setting");

        // The hint shows with its hint flag set; tapping it starts a close that is still showing
        // at 0.5 s and is gone by 1.1 s.
        App.Click("Canvas/Menu/AR/Header/Hint");
        Assert.True(Shown("Canvas/Hint") && At("Canvas/Hint").GetComponent<Animator>().GetBool("hint"));
        App.Click("Canvas/Hint");
        App.Wait(0.5f);
        Assert.True(Shown("Canvas/Hint"));
        App.Wait(0.6f);
        Assert.False(Shown("Canvas/Hint"));

        // Fav children are checked by index: the icon menu turns on children 3 to 6 (Range(3, 4)),
        // and a second click turns all seven off.
        var fav = At("Canvas/Menu/AR/Fav").transform;
        App.Click("Canvas/Menu/AR/Header/Menu");
        Assert.True(Enumerable.Range(3, 4).All(i => fav.GetChild(i).gameObject.activeSelf));
        App.Click("Canvas/Menu/AR/Header/Menu");
        Assert.True(Enumerable.Range(0, 7).All(i => !fav.GetChild(i).gameObject.activeSelf));
        // With location set to russian, only child 3 of children 3 to 5 shows, and it moves to
        // (197, 468).
        PlayerPrefs.SetString("location", "russian");
        App.Click("Canvas/Menu/AR/Header/Menu");
        Assert.True(fav.GetChild(3).gameObject.activeSelf && !fav.GetChild(4).gameObject.activeSelf && !fav.GetChild(5).gameObject.activeSelf);
        Assert.Equal(new Vector3(197, 468, 0), fav.GetChild(3).localPosition);
    }

    [Fact]
    public void JwIconsHideTheVrIconAndMove()
    {
        using var host = Ready("Velociraptor");
        var fav = At("Canvas/MenuJW/AR/Fav").transform;
        App.Click("Canvas/MenuJW/AR/Header/Menu");
        // On a jw card the MenuJW Fav keeps child 3, the VRMode button checked in a later test,
        // hidden and places child 5 at (63, 408).
        Assert.False(fav.GetChild(3).gameObject.activeSelf);
        Assert.Equal(new Vector3(63, 408, 0), fav.GetChild(5).localPosition);
    }

    [Fact]
    public void TheSampleCardAndWebsiteIconsOpenTheirPages()
    {
        using var host = Ready(Dino);
        App.Click("Canvas/Menu/AR/Header/Menu");
        App.Click("Canvas/Menu/AR/Fav/SampleCard");
        // Both icons open their pages, recorded in openedURLs in click order.
        App.Click("Canvas/Menu/AR/Fav/Website");
        Assert.Equal(new[] { "https://www.studio.example/samples/wow4dplus.html", "https://www.studio.example/" }, Application.openedURLs);
    }

    [Fact]
    public void TheSoundButtonSilencesEverySourceAndTheListenerAndTheNextLaunchStaysMuted()
    {
        using var host = Ready(Dino);
        var sound = "Canvas/Menu/AR/Fav/Sound";
        App.Click("Canvas/Menu/AR/Header/Menu");
        // Sound disables every AudioSource in the scene and the listener on MainData, switches the
        // Unmute icon to Off with label unmute, and stores mute under the mute key.
        App.Click(sound);
        Assert.All(Object.FindObjectsOfType<AudioSource>(), a => Assert.False(a.enabled));
        Assert.False(At("MainData").GetComponent<AudioListener>().enabled);
        Assert.False(Shown("Canvas/Menu/AR/Fav/Unmute/On"));
        Assert.True(Shown("Canvas/Menu/AR/Fav/Unmute/Off"));
        Assert.Equal("unmute", TextOf("Canvas/Menu/AR/Fav/Unmute/Label"));
        Assert.Equal("mute", PlayerPrefs.GetString("mute"));
        // The icon menu is closed and reopened before Unmute, which re-enables all sources and the
        // listener and stores unmute.
        App.Click("Canvas/Menu/AR/Header/Menu");
        App.Click("Canvas/Menu/AR/Header/Menu");
        App.Click("Canvas/Menu/AR/Fav/Unmute");
        Assert.All(Object.FindObjectsOfType<AudioSource>(), a => Assert.True(a.enabled));
        Assert.True(At("MainData").GetComponent<AudioListener>().enabled);
        Assert.Equal("unmute", PlayerPrefs.GetString("mute"));

        // Mute is stored again so the relaunch starts muted: the SoundManager listener is off, and
        // so is every card audio source, inactive ones included through the true argument.
        App.Click("Canvas/Menu/AR/Fav/Mute");
        host.Relaunch();
        Loaded();
        ShowCard(Dino);
        Assert.False(At("SoundManager").GetComponent<AudioListener>().enabled);
        Assert.All(Card(Dino).threeDObject.GetComponentsInChildren<AudioSource>(true), a => Assert.False(a.enabled));
        App.Click("Canvas/Menu/AR/Header/View");
        // In Holo mode the muted setting carries over: the music source is disabled and slot 1's
        // audio is at volume 0.
        App.Click("Canvas/Menu/AR/Action/ViewMenu/Holo");
        Loaded(); App.Wait(0.5f);
        Assert.False(At("SoundManager").GetComponent<AudioSource>().enabled);
        Assert.Equal(0f, At("VR/Pyramid/Slot1").GetComponentInChildren<AudioSource>().volume);
        // Escape returns to the AR scene, where Sound turns the listener back on and stores
        // unmute.
        App.Key(KeyCode.Escape);
        Loaded();
        ShowCard(Dino);
        App.Click("Canvas/Menu/AR/Header/Menu");
        App.Click(sound);
        Assert.True(At("SoundManager").GetComponent<AudioListener>().enabled);
        Assert.Equal("unmute", PlayerPrefs.GetString("mute"));
    }

    [Fact]
    public void TheVrIconOpensVrModeOnlyWithAGyroscope()
    {
        using var host = Ready(Dino);
        var fav = At("Canvas/Menu/AR/Fav").transform;
        App.Click("Canvas/Menu/AR/Header/Menu");
        // Without a gyroscope the VR icon is greyed (green channel 77/255), its Button is
        // disabled, and the click leaves the scene on Wow4DPlus.
        SystemInfo.supportsGyroscope = false;
        App.Click("Canvas/Menu/AR/Fav/VRMode");
        Assert.Equal(77f / 255f, fav.GetChild(3).GetComponent<Image>().color.g, 3);
        Assert.False(fav.GetChild(3).GetComponent<Button>().enabled);
        Assert.Equal("Wow4DPlus", EngineHost.ActiveScene);

        SystemInfo.supportsGyroscope = true;
        // With a gyroscope, ClickMenuVRMode stores the card name under nameVR and its category
        // before VRModeScn loads.
        EngineHost.Run(At("Canvas/Menu").GetComponent<allmenu>().ClickMenuVRMode);
        Loaded();
        Assert.Equal(Dino, PlayerPrefs.GetString("nameVR"));
        Assert.Equal("dino", PlayerPrefs.GetString("category"));
        Assert.Equal("VRModeScn", EngineHost.ActiveScene);
    }

    [Fact]
    public void SpaceMusicFadesInOutAndResumes()
    {
        using var host = new Host();
        var sound = SoundManager.Instance;
        var music = At("SoundManager").GetComponent<AudioSource>();
        // Space music starts at volume 0, is about half after 0.5 s and full after 2 s.
        EngineHost.Run(() => sound.PlayBGM("space"));
        Assert.Equal(0f, music.volume);
        App.Wait(0.5f);
        Assert.InRange(music.volume, 0.4f, 0.6f);
        App.Wait(1.5f);
        Assert.Equal(1f, music.volume);
        float stoppedAt = music.time;
        // A stop fades out and halts playback within 1.1 s; playing again resumes from the time at
        // the stop instead of restarting.
        EngineHost.Run(() => sound.StopBGM("space"));
        App.Wait(1.1f);
        Assert.False(music.isPlaying);
        EngineHost.Run(() => sound.PlayBGM("space"));
        // stoppedAt above 1.9 shows that about two seconds had played, and the resumed time
        // matches it to two decimals.
        Assert.True(stoppedAt > 1.9f);
        Assert.Equal(stoppedAt, music.time, 2);
        App.Wait(1.1f);
        // Playing again only 0.3 s after a stop must still end up playing at full volume.
        EngineHost.Run(() => sound.StopBGM("space"));
        App.Wait(0.3f);
        EngineHost.Run(() => sound.PlayBGM("space"));
        App.Wait(1.5f);
        Assert.True(music.isPlaying);
        Assert.Equal(1f, music.volume);

        var holder = new GameObject("Sources");
        var a = holder.AddComponent<AudioSource>();
        // MuteSoundInGameObject sets the holder's source to volume 0, and SearchSceneAudioSources
        // sets it back to 1.
        sound.MuteSoundInGameObject(holder);
        Assert.Equal(0f, a.volume);
        sound.SearchSceneAudioSources(holder);
        Assert.Equal(1f, a.volume);
    }
}
