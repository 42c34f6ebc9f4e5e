/*
 * Nests two enums: kinds of user notification, and the four modes (AR, lock, holo and VR) that
 * have scene-name constants in WOWConfig.
 */
using UnityEngine;

public class WOWEnums {
    public enum NotificationType {
        SUCCESS,
        FAILED,
        LOADING,
        PHOTO_SAVED,
        VIDEO_SAVED,
        UPDATE,
        NETWORK_FAILED,
        VIDEO_SAVING,
        APP_RATING,
        PICTURE_SAVING,
        PLEASE_WAIT,
        PERMISSION_DENIED
    }

    public enum Scene {
        AR_MODE, 
        LOCK_MODE,
        HOLO_MODE,
		VR_MODE
    }
}
