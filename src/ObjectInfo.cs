/// <summary>
/// Holds one category string, read and written through CategoryObject.
/// </summary>
public class ObjectInfo {
    private string kategori;

    public string CategoryObject {
        get {
            return kategori;
        }
        set {
            kategori = value;
        }
    }
}
