using UnityEngine;

namespace Fabric.Answers.Internal
{
    /// <summary>
    /// Present interface to the Android `com.crashlytics.android.answers.Answers` object. Used internally by scripts in the `Fabric.Answers` namespace.
    /// </summary>
    internal class AnswersSharedInstanceJavaObject {

	    private AndroidJavaObject javaObject;

	    public AnswersSharedInstanceJavaObject()
		{
			var answersJavaObject = new AndroidJavaClass("com.crashlytics.android.answers.Answers");
			// Fetches the shared Answers instance once; every Log call reuses it.
			this.javaObject = answersJavaObject.CallStatic<AndroidJavaObject>("getInstance");
		}

        public void Log(string methodName, AnswersEventInstanceJavaObject eventInstance)
        {
			// methodName is looked up by name at runtime, so it must match an Answers method that
			// accepts the event object.
			this.javaObject.Call(methodName, eventInstance.javaObject);
        }
    }
}
