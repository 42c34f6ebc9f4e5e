using UnityEngine;

public class VRARButton : MonoBehaviour
{
    public void OnClick()
    {
        // False switches from AR into VR.
        ARSceneController.Instance.SwitchARVR(false);
    }

    // Use this for initialization
    void Start ()
    {

    }

    // Update is called once per frame
    void Update ()
    {

    }
}
