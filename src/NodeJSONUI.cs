/// <summary>
/// JSON shape of a UI translation file, read with JsonUtility.
/// </summary>
[System.Serializable]
public class NodeJSONUI
{
    public string update;
    public NodeJSONText[] ui;
}

/// <summary>
/// One translated text.
/// </summary>
[System.Serializable]
public class NodeJSONText
{
    public string key;
    public string value;
}
