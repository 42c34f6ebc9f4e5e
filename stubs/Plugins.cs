// Stand-ins for the device plug-ins: the Android bridge (calls do nothing and return defaults, as the
// app runs as a Linux player), the permission plug-in (granted unless the denied-permissions setting
// names it), the gallery plug-in (copies the file into a gallery folder under the album name) and the
// screen recorder (writes a blank placeholder video a few frames after it stops).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => default;
        public T GetStatic<T>(string fieldName) => default;
        public T CallStatic<T>(string methodName, params object[] args) => default;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

public enum AndroidPermission { WRITE_EXTERNAL_STORAGE, CAMERA, RECORD_AUDIO }

public static class UniAndroidPermission
{
    /// <summary>Permissions the user has refused (a setting).</summary>
    public static readonly HashSet<string> Denied = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
    public static bool IsPermitted(AndroidPermission permission) => !Denied.Contains(permission.ToString());
}

public static class NativeGallery
{
    public enum Permission { Denied = 0, Granted = 1, ShouldAsk = 2 }
    public delegate void MediaSaveCallback(string error);
    /// <summary>The folder that stands for the phone's gallery (a setting).</summary>
    public static string GalleryPath { get; set; } = "gallery";

    static Permission Save(string existingMediaPath, string album, string filename, MediaSaveCallback callback)
    {
        var dir = Path.Combine(GalleryPath, album);
        Directory.CreateDirectory(dir);
        File.Copy(existingMediaPath, Path.Combine(dir, filename), true);
        Debug.Log("[Gallery] saved " + album + "/" + filename);
        callback?.Invoke(null);
        return Permission.Granted;
    }
    public static Permission SaveVideoToGallery(string existingMediaPath, string album, string filename, MediaSaveCallback callback = null) =>
        Save(existingMediaPath, album, filename, callback);
    public static Permission SaveImageToGallery(string existingMediaPath, string album, string filename, MediaSaveCallback callback = null) =>
        Save(existingMediaPath, album, filename, callback);
}

/// <summary>The screen recorder plug-in: a recording becomes a blank placeholder file that appears a
/// few frames after it is stopped.</summary>
public static class ScreenRecorder
{
    public static void StartRecording() { }
    public static void StopRecording(Action<string> onSaved)
    {
        var path = Path.Combine(Application.persistentDataPath, "Recordings", "recording" + EngineHost.FrameCount + ".mp4");
        int due = EngineHost.FrameCount + 10;
        Action check = null;
        check = () =>
        {
            if (EngineHost.FrameCount < due) return;
            EngineHost.Ticked -= check;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, new byte[16]);
            onSaved(path);
        };
        EngineHost.Ticked += check;
    }
}
