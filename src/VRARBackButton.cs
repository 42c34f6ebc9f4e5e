using UnityEngine;

public class VRARBackButton : MonoBehaviour
{
    public void OnClick()
    {
        // True switches back from VR to AR.
        ARSceneController.Instance.SwitchARVR(true);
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
