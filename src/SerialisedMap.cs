/// <summary>
/// JSON shape of a stored bundle's metadata; the generation names the cached copy.
/// </summary>
[System.Serializable]
public class SerialisedMap
{
    public string generation;
}
