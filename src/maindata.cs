using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene-wide state of the AR view, on the object named "MainData". The static fields are shared by
/// every scene; the instance fields hold the AR scene's logos, menus and the model loader template.
/// </summary>
public class maindata : MonoBehaviour
{
    public static maindata current;

    public static string Category = string.Empty;
    public static string curMode = string.Empty;
    public static GameObject vrmchild;
    public static GameObject vrmodeobj;
    public static string vrmodeStyle;
    public static string namaobj;
    public static bool noLogo;

    public bool menu_1;
    public bool menu2;
    public GameObject joystick;
    public bool lockmode;

    public GameObject logotest;
    public GameObject basiclogo;
    public GameObject basiclogo_jw;
    public GameObject legallogo_jw;
    public GameObject logo_reseller_ES;
    public GameObject logo_reseller_FR;
    public GameObject logo_reseller_CR;
    public GameObject logo_reseller_PR;

    public List<Transform> listMarkerRotate = new List<Transform>();
    public List<Transform> listObjectRotate = new List<Transform>();
    public GameObject[] jumlah_tag;

    /// <summary>
    /// Template cloned for each model download; it carries download_asset.
    /// </summary>
    public Transform assetBundleLoader;
    public string nama_reseller = string.Empty;
    public bool ArVrViewBool;

    void Awake()
    {
        current = this;
    }
}
