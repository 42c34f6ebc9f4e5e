/// <summary>
/// JSON shape of the old UI data file, read with JsonUtility.
/// </summary>
[System.Serializable]
public class SpaceInfo
{
    public string update;
    public NodeJSONText[] ui;
}
