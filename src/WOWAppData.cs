/*
 * Holds process-wide values passed between scenes: the chosen marker and product, permission
 * flags, stored mode transforms and the tablet flag. It also keeps a list of info file names
 * recorded as downloaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WOWAppData
{
    static readonly WOWAppData instance = new WOWAppData();

    public bool isWriteStoragePermitted;
    public bool isRecordAudioPermitted;
    public bool isTakePicturePermitted;

    public string markerName;
    public string productName;
    public string productCategory;

    public Vector3 holoModePosition;
    public Vector3 holoModeScale;

    public Vector3 photoModePosition;
    public Vector3 photoModeScale;
    public Vector3 photoModeRotation;

    public bool isTablet;

    private readonly List<string> infoFiles = new List<string>();

    /// <summary>
    /// The explicit static constructor stops the single instance from being created before the
    /// class is first used.
    /// </summary>
    static WOWAppData()
    {

    }

    public static WOWAppData Instance
    {
        get
        {
            return instance;
        }
    }

    public void AddInfoFiles(string fileName)
    {
        infoFiles.Add(fileName);
    }

    /// <summary>
    /// This is a linear, case-sensitive lookup, and duplicate names added by AddInfoFiles are kept.
    /// </summary>
    public bool IsInfoDownloaded(string fileName)
    {
        return infoFiles.Contains(fileName);
    }
}
