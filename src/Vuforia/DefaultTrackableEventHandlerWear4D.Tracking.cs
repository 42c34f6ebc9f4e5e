/*
 * Turns Vuforia extended tracking on or off for the image target with the given name, by scanning
 * every trackable behaviour the tracker's state manager holds.
 */
using UnityEngine;

namespace Vuforia
{
    public partial class DefaultTrackableEventHandlerWear4D
    {
        /// <summary>
        /// Keeps the named card tracked from its surroundings while it is out of view.
        /// </summary>
        private void UseExtendedTracking(string trackableName, bool isOn)
        {
            foreach (TrackableBehaviour trackable in TrackerManager.Instance.GetStateManager().GetTrackableBehaviours())
            {
                ImageTargetBehaviour imageTarget = trackable as ImageTargetBehaviour;
                // Trackables that are not image targets are skipped; the name must match exactly,
                // and every image target with that name is switched.
                if (imageTarget != null && trackable.TrackableName.Equals(trackableName))
                {
                    if (isOn)
                    {
                        imageTarget.ImageTarget.StartExtendedTracking();
                    }
                    else
                    {
                        imageTarget.ImageTarget.StopExtendedTracking();
                    }
                }
            }
        }
    }
}
