/// <summary>
/// File name parts shared by the translation cache.
/// </summary>
public static class AppFileName
{
    public const string TxtExtension = WOWConfig.FILE_EXT_TEXT;
    public const string FileResource = "/Resources/";
}
