// Stand-in for the engine's standard assets: the cross-platform input's virtual axes and the
// third-person character controls, which hold their values.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
        public static void SetAxis(string name, float value) => axes[name] = value;
        public static void Reset() => axes.Clear();
    }
}

namespace UnityStandardAssets.Characters.ThirdPerson
{
    public class ThirdPersonCharacter : MonoBehaviour
    {
        public bool isRotated;
        public void StopMove() { }
    }

    /// <summary>Reads the cross-platform axes and moves the character along them.</summary>
    public class ThirdPersonUserControl : MonoBehaviour
    {
        public float speed = 1f;
        void Update()
        {
            var move = new Vector3(CrossPlatformInput.CrossPlatformInputManager.GetAxis("Horizontal"), 0, CrossPlatformInput.CrossPlatformInputManager.GetAxis("Vertical"));
            transform.Translate(move * speed * Time.deltaTime);
        }
    }
}
