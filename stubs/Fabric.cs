// Stand-in for the crash-reporting SDK (namespaces Fabric.Runtime and Fabric.Answers.Internal): it
// records that it was started and logs it.
using UnityEngine;

namespace Fabric.Runtime
{
    public class Fabric
    {
        public static bool Initialized { get; set; }
        public static void Initialize()
        {
            Initialized = true;
            Debug.Log("[Crash reporting] started");
        }
    }
}

namespace Fabric.Answers.Internal
{
    public class AnswersEventInstanceJavaObject
    {
        public AndroidJavaObject javaObject;
    }
}
