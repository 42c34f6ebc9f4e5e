/// <summary>
/// JSON shape of a product info file, read with JsonUtility.
/// </summary>
[System.Serializable]
public class NodeJSONInfo
{
    public NodeJSONText[] desc;
}
