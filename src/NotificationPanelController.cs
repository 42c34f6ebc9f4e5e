/*
 * Drives one shared modal notification panel that has two parallel sets of widgets, a generic set
 * and a JW set, picked on each call from the language UI group. ShowNotification first resets and
 * fills the picked set through PrepareUI, then stores the finish and cancel callbacks and shows
 * the panel. The action button handler later chooses one of those callbacks from the stored
 * notification type. Every call overwrites the previous callbacks, so only the latest
 * notification's handlers can fire. The first instance registers itself in the static Instance
 * during Awake and survives scene loads, and the shown callers use it through that field.
 */
using UnityEngine;
using DG.Tweening;

public class NotificationPanelController : MonoBehaviour {
    /// <summary>
    /// Singleton reference set by the first instance to run Awake; a later duplicate destroys its
    /// own GameObject instead of replacing it.
    /// </summary>
    public static NotificationPanelController Instance;

    /// <summary>
    /// Root object toggled by ShowNotification and HideNotification; everything under it is rebuilt
    /// by PrepareUI on each show.
    /// </summary>
    public GameObject panel;
    /// <summary>
    /// The two alternative layouts: PrepareUI activates panelGeneric when the UI group is "TCC" and
    /// panelJW for any other group, never both at once.
    /// </summary>
    public GameObject panelGeneric;
    public GameObject panelJW;
    public GameObject background;
    public GameObject backgroundJW;

    /// <summary>
    /// Text fields and images come in pairs, one per layout; PrepareUI hides both members of each
    /// pair, then writes keys to and shows only the member matching the current layout.
    /// </summary>
    public TranslateText titleTranslate;
    public TranslateText titleTranslateJW;
    public TranslateText messageTranslate;
    public TranslateText messageTranslateJW;
    public TranslateText disclaimerTranslate;
    public TranslateText disclaimerTranslateJW;

    /// <summary>
    /// Icons; at most one is shown per call. VIDEO_SAVING and PICTURE_SAVING share imageSaving,
    /// PHOTO_SAVED and VIDEO_SAVED share imageSaved, and PERMISSION_DENIED shows none.
    /// </summary>
    public GameObject imageSuccess;
    public GameObject imageSuccessJW;
    public GameObject imageFailed;
    public GameObject imageFailedJW;
    public GameObject imageLoading;
    public GameObject imageLoadingJW;
    public GameObject imageSaved;
    public GameObject imageSavedJW;
    public GameObject imageUpdate;
    public GameObject imageUpdateJW;
    public GameObject imageNetwork;
    public GameObject imageNetworkJW;
    public GameObject imageSaving;
    public GameObject imageSavingJW;
    public GameObject imageRating;
    public GameObject imageRatingJW;

    /// <summary>
    /// The action button is shown for every type except PLEASE_WAIT without isCloseAble; the close
    /// button is shown only when isCloseAble is true.
    /// </summary>
    public GameObject buttonAction;
    public GameObject buttonActionJW;
    public GameObject buttonClose;
    public GameObject buttonCloseJW;

    /// <summary>
    /// The close label key is set only for UPDATE, VIDEO_SAVING, APP_RATING and PICTURE_SAVING and
    /// is not cleared in the reset, so other types keep whatever key an earlier call left.
    /// </summary>
    public TranslateText buttonLabelTranslate;
    public TranslateText buttonLabelTranslateJW;
    public TranslateText buttonCloseLabelTranslate;
    public TranslateText buttonCloseLabelTranslateJW;

    /// <summary>
    /// Reference positions for the action button. PrepareUI moves only its x, to 0 (centred) on
    /// every call and then to -150 when a close button sits beside it, matching these two values.
    /// </summary>
    private static Vector3 DEFAULT_ACTION_BUTTON_POSITION = new Vector3(-150f, -150f, 0f);
    private static Vector3 CENTER_ACTION_BUTTON_POSITION = new Vector3(0f, -150f, 0f);

    /// <summary>
    /// Stored by ShowNotification after PrepareUI and replaced, possibly with null, on every show;
    /// HideNotification does not clear them.
    /// </summary>
    private Callback finishCallback;
    private Callback cancelCallback;

    /// <summary>
    /// Type of the notification shown last; OnClick reads it to decide which callback the action
    /// button fires.
    /// </summary>
    private WOWEnums.NotificationType notifType;

    /// <summary>
    /// Parameterless handler type used for both finish and cancel; HideNotification itself fits it,
    /// so callers can pass it to close the panel on confirm.
    /// </summary>
    public delegate void Callback();

    /// <summary>
    /// isCloseAble adds a close button and, for PLEASE_WAIT, keeps the action button visible. The
    /// panel is activated last, after its content has been prepared.
    /// </summary>
    public void ShowNotification(WOWEnums.NotificationType type, Callback callbackFinish = null, Callback callbackCancel = null, bool isCloseAble = false) {
        notifType = type;
        PrepareUI(notifType, isCloseAble);

        finishCallback = callbackFinish;
        cancelCallback = callbackCancel;

        panel.SetActive(true);
    }

    /// <summary>
    /// Only hides the root panel; callbacks and widget states stay as they are until the next
    /// ShowNotification rebuilds them.
    /// </summary>
    public void HideNotification() {
        panel.SetActive(false);
    }

    /// <summary>
    /// Action button handler. For LOADING the button carries the cancel label, so it fires the
    /// cancel callback; every other type fires the finish callback. The panel is not hidden here,
    /// so a callback that should close it has to call HideNotification, as callers passing
    /// HideNotification as the finish callback do.
    /// </summary>
    public void OnClick() {
        if (notifType == WOWEnums.NotificationType.LOADING) {
            if (cancelCallback != null) {
                cancelCallback.Invoke();
            }
        } else {
            if (finishCallback != null) {
                finishCallback.Invoke();
            }
        }
    }

    /// <summary>
    /// Close button handler: hides the panel first and then fires the cancel callback, so a
    /// callback that opens a new notification is not hidden straight after.
    /// </summary>
    public void OnClickCancel() {
        HideNotification();
        if(cancelCallback != null) {
            cancelCallback.Invoke();
        }
    }

    /// <summary>
    /// Rebuilds the content in three stages. It hides and resets every widget of both layouts, sets
    /// translation keys and the icon for the given type on the active layout, then shows the
    /// background, decides the action button, translates the texts and places the close button. The
    /// group is read from Language on every call, so a language change takes effect on the next
    /// show.
    /// </summary>
    private void PrepareUI(WOWEnums.NotificationType type, bool isCloseAble) {
        string category = Language.Instance.GetCategory();
        string group = Language.Instance.GetUIGroup(category);

        // "TCC" is the only group value that selects the generic layout; every other value,
        // including an unrecognised one, selects the JW layout.
        if (group.Equals("TCC")) {
            panelGeneric.SetActive(true);
            panelJW.SetActive(false);
        } else {
            panelGeneric.SetActive(false);
            panelJW.SetActive(true);
        }

        // Reset stage. Both layouts are hidden fully so widgets from the previous notification,
        // possibly in the other layout, never show through; disclaimer keys are cleared because
        // only PERMISSION_DENIED sets them.
        background.SetActive(false);
        backgroundJW.SetActive(false);

        titleTranslate.gameObject.SetActive(false);
        titleTranslateJW.gameObject.SetActive(false);
        messageTranslate.gameObject.SetActive(false);
        messageTranslateJW.gameObject.SetActive(false);
        disclaimerTranslate.gameObject.SetActive(false);
        disclaimerTranslate.key = string.Empty;
        disclaimerTranslateJW.gameObject.SetActive(false);
        disclaimerTranslateJW.key = string.Empty;

        imageSuccess.SetActive(false);
        imageSuccessJW.SetActive(false);
        imageFailed.SetActive(false);
        imageFailedJW.SetActive(false);
        imageLoading.SetActive(false);
        // PLEASE_WAIT moves the loading icon to the centre, so its raised default position (y =
        // 110) is restored here for every other type.
        imageLoading.transform.localPosition = new Vector3(0f, 110f, 0f);
        imageLoadingJW.SetActive(false);
        imageLoadingJW.transform.localPosition = new Vector3(0f, 110f, 0f);
        imageSaved.SetActive(false);
        imageSavedJW.SetActive(false);
        imageUpdate.SetActive(false);
        imageUpdateJW.SetActive(false);
        imageNetwork.SetActive(false);
        imageNetworkJW.SetActive(false);
        imageSaving.SetActive(false);
        imageSavingJW.SetActive(false);
        imageRating.SetActive(false);
        imageRatingJW.SetActive(false);

        buttonAction.SetActive(false);
        buttonActionJW.SetActive(false);
        // A zero-duration DOTween move puts the action button back at x = 0 (centred); the
        // closeable step at the end moves it to -150 again when needed.
        buttonAction.transform.DOLocalMoveX(0f, 0f);
        buttonActionJW.transform.DOLocalMoveX(0f, 0f);
        buttonClose.SetActive(false);
        buttonCloseJW.SetActive(false);

        // There is no default case: a type without a case sets no icon and no keys, so the texts
        // keep the keys from the previous call.
        switch (type) {
            case WOWEnums.NotificationType.SUCCESS:
                if (group.Equals("TCC")) {
                    imageSuccess.SetActive(true);
                    buttonLabelTranslate.key = "successful_language_okay";
                    titleTranslate.key = "successful_language_title";
                    messageTranslate.key = "successful_language_content";
                } else {
                    imageSuccessJW.SetActive(true);
                    buttonLabelTranslateJW.key = "successful_language_okay";
                    titleTranslateJW.key = "successful_language_title";
                    messageTranslateJW.key = "successful_language_content";
                }
                break;
            case WOWEnums.NotificationType.FAILED:
                if (group.Equals("TCC")) {
                    imageFailed.SetActive(true);
                    buttonLabelTranslate.key = "failed_language_okay";
                    titleTranslate.key = "failed_language_title";
                    messageTranslate.key = "failed language_content";
                } else {
                    imageFailedJW.SetActive(true);
                    buttonLabelTranslateJW.key = "failed_language_okay";
                    titleTranslateJW.key = "failed_language_title";
                    messageTranslateJW.key = "failed language_content";
                }
                break;
            // LOADING labels the action button with a cancel key, and OnClick routes that button
            // to the cancel callback to match.
            case WOWEnums.NotificationType.LOADING:
                if (group.Equals("TCC")) {
                    imageLoading.SetActive(true);
                    buttonLabelTranslate.key = "loading_language_cancel";
                    titleTranslate.key = "loading_language_title";
                    messageTranslate.key = "loading_language_content";
                } else {
                    imageLoadingJW.SetActive(true);
                    buttonLabelTranslateJW.key = "loading_language_cancel";
                    titleTranslateJW.key = "loading_language_title";
                    messageTranslateJW.key = "loading_language_content";
                }
                break;
            case WOWEnums.NotificationType.PHOTO_SAVED:
                if (group.Equals("TCC")) {
                    imageSaved.SetActive(true);
                    buttonLabelTranslate.key = "successful_language_okay";
                    titleTranslate.key = "toast_save_photo_title";
                    messageTranslate.key = "toast_save_photo";
                } else {
                    imageSavedJW.SetActive(true);
                    buttonLabelTranslateJW.key = "successful_language_okay";
                    titleTranslateJW.key = "toast_save_photo_title";
                    messageTranslateJW.key = "toast_save_photo";
                }
                break;
            case WOWEnums.NotificationType.VIDEO_SAVED:
                if (group.Equals("TCC")) {
                    imageSaved.SetActive(true);
                    buttonLabelTranslate.key = "successful_language_okay";
                    titleTranslate.key = "toast_save_video_title";
                    messageTranslate.key = "toast_save_video";
                } else {
                    imageSavedJW.SetActive(true);
                    buttonLabelTranslateJW.key = "successful_language_okay";
                    titleTranslateJW.key = "toast_save_video_title";
                    messageTranslateJW.key = "toast_save_video";
                }
                break;
            // Types with a second choice (UPDATE, VIDEO_SAVING, APP_RATING, PICTURE_SAVING) also
            // set the close label, but the close button only appears if the caller passes
            // isCloseAble.
            case WOWEnums.NotificationType.UPDATE:
                if (group.Equals("TCC")) {
                    imageUpdate.SetActive(true);
                    buttonLabelTranslate.key = "update";
                    buttonCloseLabelTranslate.key = "tutorial_skip";
                    titleTranslate.key = "newupdate_title";
                    messageTranslate.key = "newupdate_content";
                } else {
                    imageUpdateJW.SetActive(true);
                    buttonLabelTranslateJW.key = "update";
                    buttonCloseLabelTranslateJW.key = "tutorial_skip";
                    titleTranslateJW.key = "newupdate_title";
                    messageTranslateJW.key = "newupdate_content";
                }
                break;
            case WOWEnums.NotificationType.NETWORK_FAILED:
                if (group.Equals("TCC")) {
                    imageNetwork.SetActive(true);
                    buttonLabelTranslate.key = "successful_language_okay";
                    titleTranslate.key = "connectionerror_title";
                    messageTranslate.key = "connectionerror_content";
                } else {
                    imageNetworkJW.SetActive(true);
                    buttonLabelTranslateJW.key = "successful_language_okay";
                    titleTranslateJW.key = "connectionerror_title";
                    messageTranslateJW.key = "connectionerror_content";
                }
                break;
            case WOWEnums.NotificationType.VIDEO_SAVING:
                if (group.Equals("TCC")) {
                    imageSaving.SetActive(true);
                    buttonLabelTranslate.key = "ip_yes";
                    buttonCloseLabelTranslate.key = "loading_language_cancel";
                    titleTranslate.key = "confirmation_title";
                    messageTranslate.key = "vid_savevideo";
                } else {
                    imageSavingJW.SetActive(true);
                    buttonLabelTranslateJW.key = "ip_yes";
                    buttonCloseLabelTranslateJW.key = "loading_language_cancel";
                    titleTranslateJW.key = "confirmation_title";
                    messageTranslateJW.key = "vid_savevideo";
                }
                break;

            case WOWEnums.NotificationType.APP_RATING:
                if (group.Equals("TCC")) {
                    imageRating.SetActive(true);
                    buttonLabelTranslate.key = "rate";
                    buttonCloseLabelTranslate.key = "notnow";
                    titleTranslate.key = "rating_title";
                    messageTranslate.key = "rating_content";
                } else {
                    imageRatingJW.SetActive(true);
                    buttonLabelTranslateJW.key = "rate";
                    buttonCloseLabelTranslateJW.key = "notnow";
                    titleTranslateJW.key = "rating_title";
                    messageTranslateJW.key = "rating_content";
                }
                break;

            case WOWEnums.NotificationType.PICTURE_SAVING:
                if (group.Equals("TCC")) {
                    imageSaving.SetActive(true);
                    buttonLabelTranslate.key = "ip_yes";
                    buttonCloseLabelTranslate.key = "loading_language_cancel";
                    titleTranslate.key = "confirmation_title";
                    messageTranslate.key = "save_photo";
                } else {
                    imageSavingJW.SetActive(true);
                    buttonLabelTranslateJW.key = "ip_yes";
                    buttonCloseLabelTranslateJW.key = "loading_language_cancel";
                    titleTranslateJW.key = "confirmation_title";
                    messageTranslateJW.key = "save_photo";
                }
                break;
            // Centred spinner with only a title; the label and message keys are emptied, and the
            // action button stays hidden unless isCloseAble.
            case WOWEnums.NotificationType.PLEASE_WAIT:
                if(group.Equals("TCC")) {
                    imageLoading.transform.localPosition = Vector3.zero;
                    imageLoading.SetActive(true);
                    buttonLabelTranslate.key = string.Empty;
                    titleTranslate.key = "waiting_video_content";
                    messageTranslate.key = string.Empty;
                } else {
                    imageLoadingJW.transform.localPosition = Vector3.zero;
                    imageLoadingJW.SetActive(true);
                    buttonLabelTranslateJW.key = string.Empty;
                    titleTranslateJW.key = "waiting_video_content";
                    messageTranslateJW.key = string.Empty;
                }
                break;

            // Shows no icon; the body text goes into the disclaimer field, and this is the only
            // case that fills it.
            case WOWEnums.NotificationType.PERMISSION_DENIED:
                if (group.Equals("TCC")) {
                    buttonLabelTranslate.key = "permission_repeat_close";
                    titleTranslate.key = "permission_repeat_title";
                    messageTranslate.key = string.Empty;
                    disclaimerTranslate.key = "permission_repeat_content";
                } else {
                    buttonLabelTranslateJW.key = "permission_repeat_close";
                    titleTranslateJW.key = "permission_repeat_title";
                    messageTranslateJW.key = string.Empty;
                    disclaimerTranslateJW.key = "permission_repeat_content";
                }
                break;
        }

        // Show stage for the active layout. Keys are translated before the text objects are
        // activated, and the message and disclaimer objects are activated even when their key is
        // empty.
        if (group.Equals("TCC")) {
            background.SetActive(true);
            // PLEASE_WAIT without isCloseAble is the only combination with no action button, as on
            // the wait screen shown while a recording file is being produced.
            if(type == WOWEnums.NotificationType.PLEASE_WAIT && !isCloseAble) {
                buttonAction.SetActive(false);
            } else {
                buttonAction.SetActive(true);
            }
            buttonLabelTranslate.Translate();
            titleTranslate.Translate();
            messageTranslate.Translate();
            disclaimerTranslate.Translate();
            titleTranslate.gameObject.SetActive(true);
            messageTranslate.gameObject.SetActive(true);
            disclaimerTranslate.gameObject.SetActive(true);
        } else {
            backgroundJW.SetActive(true);
            if (type == WOWEnums.NotificationType.PLEASE_WAIT && !isCloseAble) {
                buttonActionJW.SetActive(false);
            } else {
                buttonActionJW.SetActive(true);
            }
            buttonLabelTranslateJW.Translate();
            titleTranslateJW.Translate();
            messageTranslateJW.Translate();
            disclaimerTranslateJW.Translate();
            titleTranslateJW.gameObject.SetActive(true);
            messageTranslateJW.gameObject.SetActive(true);
            disclaimerTranslateJW.gameObject.SetActive(true);
        }

        // Closeable notifications put the action button at x = -150 and show the close button
        // beside it, overriding the x = 0 reset made earlier in this method.
        if(isCloseAble) {
            if(group.Equals("TCC")) {
                buttonAction.transform.DOLocalMoveX(-150f, 0f);
                buttonClose.SetActive(true);
            } else {
                buttonActionJW.transform.DOLocalMoveX(-150f, 0f);
                buttonCloseJW.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Keeps a single instance across scenes. A duplicate is destroyed, and every instance hides
    /// its panel here, so the panel stays closed until ShowNotification is called.
    /// </summary>
    void Awake() {
        if (Instance == null) {
            Instance = this;
        } else if (Instance != this) {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);

        HideNotification();
    }

    void Start () {
		
	}
	
	void Update () {
		
	}
}
