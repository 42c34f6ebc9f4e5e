using UnityEngine;
using RTLTMPro;

/// <summary>
/// Holds per-mode placement values for a model: hologram position and scale, plus photo position,
/// scale and rotation.
/// </summary>
public class ModelController : MonoBehaviour {
    [Header("Game Object Components")]
    public GameObject model;
    public GameObject bone;
    public GameObject foodTarget;
    public GameObject cursorTarget;

    /// <summary>
    /// Hologram mode stores no rotation, unlike photo mode.
    /// </summary>
    [Header("Hologram Mode Settings")]
    public Vector3 hologramPosition;
    public Vector3 hologramScale;

    [Header("Photo Mode Settings")]
    public Vector3 photoPosition;
    public Vector3 photoScale;
    public Vector3 photoRotation;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
