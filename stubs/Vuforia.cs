// Stand-in for the AR SDK (namespace Vuforia). The camera and card recognition are the device: the
// player sets a card's tracking status when the camera sees or loses it, and the modes, viewer
// parameters, world centre, camera direction, focus and extended tracking are recorded so they can
// be read back.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NO_POSE, LIMITED, DETECTED, TRACKED, EXTENDED_TRACKED }
        public string trackableName = string.Empty;
        [NonSerialized] readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();
        public string TrackableName => trackableName;
        public Status CurrentStatus { get; private set; } = Status.NO_POSE;
        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) => handlers.Add(handler);

        /// <summary>What the camera reports for this card.</summary>
        public void SetStatus(Status status)
        {
            var previous = CurrentStatus;
            CurrentStatus = status;
            foreach (var h in handlers.ToArray()) h.OnTrackableStateChanged(previous, status);
        }
    }

    public class ImageTarget
    {
        public bool extendedTracking { get; private set; }
        public bool StartExtendedTracking() => extendedTracking = true;
        public bool StopExtendedTracking() { extendedTracking = false; return true; }
    }

    public class ImageTargetBehaviour : TrackableBehaviour
    {
        [NonSerialized] public readonly ImageTarget imageTarget = new ImageTarget();
        public ImageTarget ImageTarget => imageTarget;
    }

    public class StateManager
    {
        public IEnumerable<TrackableBehaviour> GetTrackableBehaviours() => UnityEngine.Object.FindObjectsOfType<TrackableBehaviour>();
    }

    public class TrackerManager
    {
        public static TrackerManager Instance { get; } = new TrackerManager();
        public StateManager GetStateManager() => new StateManager();
    }

    public class BackgroundPlaneBehaviour : MonoBehaviour { }

    public class VuforiaARController
    {
        public enum WorldCenterMode { SPECIFIC_TARGET, FIRST_TARGET, CAMERA, DEVICE }
        public static VuforiaARController Instance { get; private set; } = new VuforiaARController();
        /// <summary>The device's AR camera is up; initialized callbacks run at once.</summary>
        public void SetWorldCenterMode(WorldCenterMode mode) { }
        /// <summary>
        /// World centre mode and target are ignored here; in Vuforia they choose which target or
        /// the camera sets the scene's origin.
        /// </summary>
        public void SetWorldCenter(TrackableBehaviour trackable) { }
        public void RegisterVuforiaInitializedCallback(Action callback) => callback();
        public void UnregisterVuforiaInitializedCallback(Action callback) { }
        public static void Reset() => Instance = new VuforiaARController();
    }

    public enum ViewerButtonType { None, Magnet, FingerTouch, ButtonTouch }
    public enum ViewerTrayAlignment { Bottom, Centre, Top }

    public interface ICustomViewerParameters
    {
        void SetButtonType(ViewerButtonType type);
        void SetScreenToLensDistance(float distance);
        void SetInterLensDistance(float distance);
        void SetTrayAlignment(ViewerTrayAlignment alignment);
        void SetLensCentreToTrayDistance(float distance);
        void AddDistortionCoefficient(float coefficient);
        void SetFieldOfView(Vector4 fov);
        void SetContainsMagnet(bool containsMagnet);
    }

    /// <summary>Records the lens distances and distortion it is given.</summary>
    public class CustomViewerParameters : ICustomViewerParameters
    {
        public float ScreenToLensDistance, InterLensDistance;
        public List<float> DistortionCoefficients = new List<float>();
        /// <summary>
        /// Button type, tray alignment, lens-centre-to-tray distance, field of view and magnet flag
        /// are dropped, so only the two lens distances and the distortion list can be read back.
        /// </summary>
        public void SetButtonType(ViewerButtonType type) { }
        public void SetScreenToLensDistance(float distance) => ScreenToLensDistance = distance;
        public void SetInterLensDistance(float distance) => InterLensDistance = distance;
        public void SetTrayAlignment(ViewerTrayAlignment alignment) { }
        public void SetLensCentreToTrayDistance(float distance) { }
        public void AddDistortionCoefficient(float coefficient) => DistortionCoefficients.Add(coefficient);
        public void SetFieldOfView(Vector4 fov) { }
        public void SetContainsMagnet(bool containsMagnet) { }
    }

    public class Device
    {
        public static Device Instance { get; } = new Device();
        public ICustomViewerParameters CreateCustomViewerParameters(float version, string name, string manufacturer) =>
            new CustomViewerParameters();
    }

    public class MixedRealityController
    {
        public enum Mode { HANDHELD_AR, HANDHELD_VR, HANDHELD_AR_DEVICETRACKER, ROTATIONAL_HANDHELD_AR, ROTATIONAL_HANDHELD_VR, VIEWER_AR, VIEWER_VR, ROTATIONAL_VIEWER_AR, ROTATIONAL_VIEWER_VR }
        public static MixedRealityController Instance { get; private set; } = new MixedRealityController();
        public Mode CurrentMode { get; private set; } = Mode.HANDHELD_AR;
        public ICustomViewerParameters ViewerParameters { get; private set; }
        public void SetMode(Mode mode) => CurrentMode = mode;
        public void SetViewerParameters(ICustomViewerParameters parameters) => ViewerParameters = parameters;
        public static void Reset() => Instance = new MixedRealityController();
    }

    public class CameraDevice
    {
        public enum CameraDirection { CAMERA_DEFAULT, CAMERA_BACK, CAMERA_FRONT }
        public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO, FOCUS_MODE_INFINITY, FOCUS_MODE_MACRO }
        public static CameraDevice Instance { get; private set; } = new CameraDevice();
        CameraDirection direction = CameraDirection.CAMERA_BACK;
        public FocusMode Focus { get; private set; }
        public CameraDirection GetCameraDirection() => direction;
        /// <summary>
        /// These always report success here, whereas Vuforia's camera calls return false when the
        /// camera can't be stopped, started or set.
        /// </summary>
        public bool Stop() => true;
        public bool Deinit() => true;
        public bool Init(CameraDirection cameraDirection) { direction = cameraDirection; return true; }
        public bool Start() => true;
        public bool SetFocusMode(FocusMode mode) { Focus = mode; return true; }
        public static void Reset() => Instance = new CameraDevice();
    }
}
