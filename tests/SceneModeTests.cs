/*
 * Checks the scenes behind the View menu: VR mode downloading and caching a VR model, Holo mode's
 * pyramid of copies, Lock mode's touch controls, and each return to the Wow4DPlus AR scene. Each
 * test starts from a tracked card, opens a mode through Open, waits for the scene with Loaded and
 * inspects it. Downloaded models are cached under Cache as <model>$<generation>.wow4d. Tests edit
 * the Host's served web root, deleting files or serving metadata, to force new generations or
 * failures.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Vuforia;
using Xunit;
using static Host;

public class SceneModeTests
{
    const string Dino = "Pachycephalosaurus";
    /// <summary>
    /// Rebuilt from Application.dataPath on each read; the trailing slash lets a file name be
    /// appended directly.
    /// </summary>
    static string Cache => Application.dataPath + "/StreamingAssets/Resources/";

    /// <summary>
    /// Opens the View menu and clicks the named mode button; jw cards pass MenuJW because their
    /// buttons live under that canvas.
    /// </summary>
    static void Open(string button, string menu = "Menu")
    {
        App.Click("Canvas/" + menu + "/AR/Header/View");
        App.Click("Canvas/" + menu + "/AR/Action/ViewMenu/" + button);
    }

    [Fact]
    public void VrModeDownloadsTheVrModelAndShowsItInTheViewer()
    {
        using var host = Ready("Mars");
        // A cached file with generation 1 is planted so the test can check that the download
        // replaces it.
        File.WriteAllText(Cache + "Marsvr$1.wow4d", "old");
        Open("VRMode");
        Loaded();
        Assert.Equal("VRModeScn", EngineHost.ActiveScene);
        Assert.True(UnityEngine.XR.XRSettings.enabled);
        Assert.True(Shown("Canvas/DownloadScreen"));
        // Progress starts at 0%, reads between 1 and 99 (inclusive) after 0.8 s, and the download
        // is done within 2 s more.
        Assert.Equal("0%", TextOf("Canvas/DownloadScreen/Progress"));
        App.Wait(0.8f);
        Assert.InRange(int.Parse(TextOf("Canvas/DownloadScreen/Progress").TrimEnd('%')), 1, 99);
        App.Wait(2f);
        // The stale $1 file is removed and the new file name carries the generation the metadata
        // endpoint serves by default.
        Assert.False(File.Exists(Cache + "Marsvr$1.wow4d"));
        Assert.True(File.Exists(Cache + "Marsvr$1765000000000000.wow4d"));
        Assert.True(Shown("MarsVR(Clone)/Character"));
        Assert.False(Shown("Canvas/DownloadScreen"));
        // With a normal DPI the scene starts in VIEWER_AR with stereo division, a 0.06 inter-lens
        // distance, the camera under CameraBox, the Take 001 clip at half speed and the background
        // plane disabled.
        Assert.True(Shown("Canvas/StereoDivision"));
        Assert.Equal(MixedRealityController.Mode.VIEWER_AR, MixedRealityController.Instance.CurrentMode);
        Assert.Equal(0.06f, ((CustomViewerParameters)MixedRealityController.Instance.ViewerParameters).InterLensDistance);
        Assert.Equal("CameraBox", Camera.main.transform.parent.name);
        Assert.Equal(0.5f, At("MarsVR(Clone)").GetComponent<Animation>()["Take 001"].speed);
        Assert.False(Camera.main.GetComponentInChildren<BackgroundPlaneBehaviour>().enabled);

        // Viewer toggles between rotational handheld AR, which hides the stereo division, and
        // viewer mode; AR switches to plain handheld AR.
        App.Click("Canvas/Viewer");
        Assert.Equal(MixedRealityController.Mode.ROTATIONAL_HANDHELD_AR, MixedRealityController.Instance.CurrentMode);
        Assert.False(Shown("Canvas/StereoDivision"));
        App.Click("Canvas/Viewer");
        Assert.True(Shown("Canvas/StereoDivision"));
        App.Click("Canvas/AR");
        Assert.Equal(MixedRealityController.Mode.HANDHELD_AR, MixedRealityController.Instance.CurrentMode);

        var sound = At("MarsVR(Clone)/Character").GetComponent<AudioSource>();
        // Escape disables the VR model's audio and shows the loading screen before the AR scene
        // returns.
        App.Key(KeyCode.Escape);
        Assert.False(sound.enabled);
        Assert.True(Shown("Canvas/LoadingScreen"));
        Loaded();
        Assert.Equal("Wow4DPlus", EngineHost.ActiveScene);

        // Reopening VR mode for the same generation uses the cache, so the static storage host
        // sees exactly one request for the model file during the whole test.
        ShowCard("Mars");
        Open("VRMode");
        App.Wait(3f);
        Assert.Equal(1, WebRoot.Requests.Count(r => r.EndsWith("/marsvr.wow4d") && r.Contains("storage.googleapis.com/wow4d-static")));
    }

    [Fact]
    public void VrModeOnATabletStaysHandheldAndFailsWithoutAModel()
    {
        // Dpi 0 makes the app treat the device as a tablet, so VR mode shows the model in
        // rotational handheld AR with neither viewer nor stereo division.
        using var host = new Host(s => s.Dpi = 0);
        host.ToCards();
        ShowCard(Dino);
        Open("VRMode");
        Loaded();
        App.Wait(3f);
        Assert.True(Shown("Pachycephalosaurus" + "VR(Clone)/Character"));
        Assert.False(Shown("Canvas/Viewer") || Shown("Canvas/StereoDivision"));
        Assert.Equal(MixedRealityController.Mode.ROTATIONAL_HANDHELD_AR, MixedRealityController.Instance.CurrentMode);
        App.Click("Canvas/BackAR");
        Loaded();
        Assert.Equal("Wow4DPlus", EngineHost.ActiveScene);

        // With the Mars metadata removed, VR mode shows the failed image and no MarsVR object is
        // created.
        File.Delete(Path.Combine(host.Settings.WebRoot, "www.googleapis.com/storage/v1/b/wow4d/o/wow4d_v3/AndroidAssets/marsvr.wow4d"));
        ShowCard("Mars");
        Open("VRMode");
        Loaded();
        App.Wait(1f);
        Assert.True(Shown("NotificationCanvas/Panel/Generic/ImageFailed"));
        Assert.Null(Ui.Find("MarsVR(Clone)"));

        App.Click("Canvas/BackAR");
        Loaded();
        // Metadata for generation 2 is served but the model file is deleted, and this too ends in
        // the failed notice.
        host.Serve("www.googleapis.com/storage/v1/b/wow4d/o/wow4d_v3/AndroidAssets/marsvr.wow4d", "{\"generation\": \"2\"}");
        File.Delete(Path.Combine(host.Settings.WebRoot, "storage.googleapis.com/wow4d-static/wow4d_v3/AndroidAssets/marsvr.wow4d"));
        ShowCard("Mars");
        Open("VRMode");
        Loaded();
        App.Wait(3f);
        Assert.True(Shown("NotificationCanvas/Panel/Generic/ImageFailed"));
    }

    [Fact]
    public void HoloModeShowsACopyInEverySlotAndReturns()
    {
        using var host = Ready(Dino);
        var modelController = ARSceneController.Instance.GetSelectedTracker().GetModelController();
        // Holo shows the loading screen, then each of the four pyramid slots in HoloMode holds a
        // copy named after the card.
        Open("Holo");
        Assert.True(Shown("Canvas/LoadingScreen"));
        Loaded(); App.Wait(0.5f);
        Assert.Equal("HoloMode", EngineHost.ActiveScene);
        var slots = At("VR/Pyramid").transform;
        Assert.All(Enumerable.Range(0, 4), i => Assert.Equal(Dino, slots.GetChild(i).GetChild(0).name));
        var first = slots.GetChild(0).GetChild(0);
        // Copies sit at y 0.05 with a child scale of 1.5 inside a pyramid scaled 0.5, and carry no
        // Rottttt, triggerBtn or BoxCollider.
        Assert.Equal(new Vector3(0, 0.05f, 0), first.localPosition);
        Assert.Equal(new Vector3(1.5f, 1.5f, 1.5f), first.GetChild(0).localScale);
        Assert.Equal(0.5f, At("VR/Pyramid").transform.localScale.x);
        Assert.Null(first.GetComponentInChildren<Rottttt>());
        Assert.Null(first.GetComponentInChildren<triggerBtn>());
        Assert.Null(first.GetComponentInChildren<BoxCollider>());
        // Only the first slot's audio is at volume 1; slot 2 is at 0.
        Assert.Equal(1f, first.GetComponentInChildren<AudioSource>().volume);
        Assert.Equal(0f, slots.GetChild(1).GetComponentInChildren<AudioSource>().volume);

        App.Key(KeyCode.Escape);
        Assert.True(Shown("Canvas/LoadingScreen"));
        Loaded();
        Assert.Equal("Wow4DPlus", EngineHost.ActiveScene);
        // Returning from Holo leaves maindata.Category empty.
        Assert.Equal(string.Empty, maindata.Category);
    }

    [Fact]
    public void HoloAndLockModeTakeTheArModelAfterVrModeCachedTheVrOne()
    {
        using var host = Ready(Dino);
        // Serving generation 2 for the dino's VR metadata makes VR mode cache the model as
        // <name>vr$2.wow4d; the assert message lists the cached files if it is missing.
        host.Serve("www.googleapis.com/storage/v1/b/wow4d/o/wow4d_v3/AndroidAssets/pachycephalosaurusvr.wow4d", "{\"generation\": \"2\"}");
        Open("VRMode");
        Loaded(); App.Wait(3f);
        App.Key(KeyCode.Escape);
        Loaded();
        ShowCard(Dino);
        Assert.True(File.Exists(Cache + Dino + "vr$2.wow4d"), string.Join(",", Directory.GetFiles(Cache, "*.wow4d")));
        // Even with that VR file cached, Holo and Lock load the object named after the card.
        Open("Holo");
        Loaded(); App.Wait(0.5f);
        Assert.Equal(Dino, At("VR/Pyramid/Slot1").transform.GetChild(0).name);
        App.Key(KeyCode.Escape);
        Loaded();
        ShowCard(Dino);
        Open("Lock");
        Loaded(); App.Wait(0.5f);
        Assert.True(Shown("VR/" + Dino + "/Character"));
        Assert.False(Shown("Canvas/LoadingScreen"));
    }

    [Fact]
    public void HoloModeScalesBySpaceAndReturnsByTheJwButton()
    {
        using var host = Ready("Mars");
        Open("Holo");
        Loaded(); App.Wait(0.5f);
        // For a space card each slot is scaled to 1.5 and the space music plays.
        Assert.Equal(new Vector3(1.5f, 1.5f, 1.5f), At("VR/Pyramid/Slot2").transform.localScale);
        Assert.True(At("SoundManager").GetComponent<AudioSource>().isPlaying);
        host.Relaunch();
        Loaded();
        ShowCard("Special_jw_Mosasaurus");
        // Holo opened from MenuJW scales slot 1 to 0.4 and hides Back; BackJW then shows the jw
        // loading screen.
        Open("Holo", "MenuJW");
        Loaded(); App.Wait(0.5f);
        Assert.Equal(0.4f, At("VR/Pyramid/Slot1").transform.localScale.x);
        Assert.False(Shown("Canvas/Back"));
        App.Click("Canvas/BackJW");
        Assert.True(Shown("Canvas/LoadingScreenJW"));
    }

    [Fact]
    public void LockModeShowsTheModelToTurnZoomPanAndAnimate()
    {
        using var host = Ready(Dino);
        // Lock loads CameraFeature with the non-jw controls behind a loading screen that is gone
        // after 0.5 s.
        Open("Lock");
        Loaded();
        Assert.Equal("CameraFeature", EngineHost.ActiveScene);
        Assert.True(Shown("Canvas/LoadingScreen") && Shown("Canvas/Unlock") && Shown("Canvas/Action") && Shown("Canvas/Reset"));
        Assert.False(Shown("Canvas/UnlockJW") || Shown("Canvas/ActionJW"));
        App.Wait(0.5f);
        Assert.False(Shown("Canvas/LoadingScreen"));
        var character = At("VR/" + Dino + "/Character").transform;
        // The model's renderers move to layer 9, it sits at (0, -0.3, 1.5), it has
        // pinchZoomLibrary in place of Rottttt, and belakang is stored under isCameraDepan.
        Assert.All(character.GetComponentsInChildren<Renderer>(), r => Assert.Equal(9, r.gameObject.layer));
        Assert.Equal(new Vector3(0, -0.3f, 1.5f), character.localPosition);
        Assert.NotNull(character.GetComponent<pinchZoomLibrary>());
        Assert.Null(character.GetComponent<Rottttt>());
        Assert.Equal("belakang", PlayerPrefs.GetString("isCameraDepan"));

        float yaw = character.localEulerAngles.y;
        // A one-finger drag of 40 px to the right turns yaw by -40, wrapped into 0–360 by adding
        // 360 and taking the remainder: yaw 10 gives (10 - 40 + 360) % 360 = 330.
        App.Touch(new Touch { position = new Vector2(100, 100), deltaPosition = new Vector2(40, 0) });
        Assert.Equal((yaw - 40 + 360) % 360, character.localEulerAngles.y, 1);
        // Two fingers moving apart scale the parent to 3 and move the model off its start
        // position.
        App.Touch(new Touch { position = new Vector2(100, 100), deltaPosition = new Vector2(-300, 0) },
            new Touch { position = new Vector2(400, 100), deltaPosition = new Vector2(300, 100) });
        Assert.Equal(3f, character.parent.localScale.x);
        var moved = character.localPosition;
        Assert.NotEqual(new Vector3(0, -0.3f, 1.5f), moved);

        // Play shows Playing in place of Play; once the first action has ended, the next press
        // plays action2.
        App.Click("Canvas/Action/Play");
        App.Wait(0.1f);
        Assert.True(Shown("Canvas/Action/Playing"));
        Assert.False(Shown("Canvas/Action/Play"));
        App.Wait(1.5f);
        App.Click("Canvas/Action/Play");
        App.Wait(0.1f);
        Assert.True(character.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("action2"));

        // Reset restores the start position and a unit parent scale, undoing both zoom and pan.
        App.Click("Canvas/Reset");
        Assert.Equal(new Vector3(0, -0.3f, 1.5f), character.localPosition);
        Assert.Equal(Vector3.one, character.parent.localScale);

        // SwapCamera stores depan and switches to the front camera behind a brief loading screen;
        // Back switches back to the rear camera before the AR scene loads.
        App.Click("Canvas/Unlock/SwapCamera");
        Assert.True(Shown("Canvas/LoadingScreen"));
        Assert.Equal("depan", PlayerPrefs.GetString("isCameraDepan"));
        Assert.Equal(CameraDevice.CameraDirection.CAMERA_FRONT, CameraDevice.Instance.GetCameraDirection());
        App.Wait(0.1f);
        Assert.False(Shown("Canvas/LoadingScreen"));
        App.Click("Canvas/Unlock/Back");
        Assert.Equal(CameraDevice.CameraDirection.CAMERA_BACK, CameraDevice.Instance.GetCameraDirection());
        Loaded();
        Assert.Equal("Wow4DPlus", EngineHost.ActiveScene);
    }

    [Fact]
    public void LockModeUsesTheJwControlsForAJwCard()
    {
        using var host = Ready("Velociraptor");
        // Velociraptor opens Lock from MenuJW and gets only the jw controls; Escape shows the
        // Locked image and the jw loading screen.
        Open("Lock", "MenuJW");
        Loaded(); App.Wait(0.5f);
        Assert.True(Shown("Canvas/UnlockJW/Back") && Shown("Canvas/ActionJW/Play") && Shown("Canvas/ResetJW"));
        Assert.False(Shown("Canvas/Unlock") || Shown("Canvas/Action"));
        App.Key(KeyCode.Escape);
        Assert.True(Shown("Canvas/UnlockJW/Locked"));
        Assert.True(Shown("Canvas/LoadingScreenJW"));
    }
}
