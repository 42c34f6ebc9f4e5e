/*
 * Drives a panel of language buttons taken from the children of a wrapper object. Awake caches
 * their LanguageButton components once. Show activates the panel, stores the finish and cancel
 * callbacks, and preselects the button whose object name matches the given language, or else the
 * first button. The current choice is read back by scanning for the first button whose selected
 * flag is set. The callbacks run only through CallFinishCallback and CallCancelCallback.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguagePanelController : MonoBehaviour
{
	public delegate void Callback();

	public bool closeAble;

	[SerializeField]
	private GameObject closeButton;

	[SerializeField]
	private GameObject buttonWrapper;

	private LanguageButton[] languageButtons;

	private Callback finishCallback;

	private Callback cancelCallback;

	public void Show(Callback finishCallback, string selectedLanguage = "", Callback cancelCallback = null)
	{
		// Activating first makes Unity run Awake on a never-active panel, so languageButtons is
		// filled before SelectButton reads it.
		base.gameObject.SetActive(value: true);
		this.finishCallback = finishCallback;
		this.cancelCallback = cancelCallback;
		// Passing null instead of the empty default would throw here, since Equals is called on
		// the string.
		if (selectedLanguage.Equals(string.Empty))
		{
			SelectButton(0);
			return;
		}
		int buttonIndexByName = GetButtonIndexByName(selectedLanguage);
		if (buttonIndexByName >= 0)
		{
			SelectButton(buttonIndexByName);
		}
		else
		{
			SelectButton(0);
		}
	}

	public void Hide()
	{
		base.gameObject.SetActive(value: false);
	}

	public void CallFinishCallback()
	{
		if (finishCallback != null)
		{
			finishCallback();
		}
	}

	public void CallCancelCallback()
	{
		if (cancelCallback != null)
		{
			cancelCallback();
		}
	}

	public int GetButtonIndexByName(string name)
	{
		int result = -1;
		// Returns the first match when names repeat, and -1 when none match.
		for (int i = 0; i < languageButtons.Length; i++)
		{
			if (languageButtons[i].name.Equals(name))
			{
				result = i;
				break;
			}
		}
		return result;
	}

	public int GetSelectedButtonIndex()
	{
		int result = -1;
		for (int i = 0; i < languageButtons.Length; i++)
		{
			if (languageButtons[i].selected)
			{
				result = i;
				break;
			}
		}
		return result;
	}

	public string GetSelectedButtonName()
	{
		int selectedButtonIndex = GetSelectedButtonIndex();
		if (selectedButtonIndex >= 0)
		{
			return GetButtonName(selectedButtonIndex);
		}
		return string.Empty;
	}

	public string GetButtonName(int index)
	{
		// With 3 buttons, index 2 passes (3 >= 3), but index 3 returns an empty string.
		if (languageButtons.Length >= index + 1)
		{
			return languageButtons[index].name;
		}
		return string.Empty;
	}

	private void SelectButton(int index)
	{
		if (languageButtons.Length >= index + 1)
		{
			languageButtons[index].Selected();
		}
	}

	private void CheckButtons()
	{
		if (languageButtons == null)
		{
			// Children are read in hierarchy order, so a button's index equals its sibling index.
			// A child without a LanguageButton leaves a null entry.
			int childCount = buttonWrapper.transform.childCount;
			languageButtons = new LanguageButton[childCount];
			for (int i = 0; i < childCount; i++)
			{
				languageButtons[i] = buttonWrapper.transform.GetChild(i).GetComponent<LanguageButton>();
			}
		}
	}

	private void Awake()
	{
		CheckButtons();
	}

	private void Start()
	{
		// Checked once at Start, so later changes to closeAble do not show or hide the button.
		if (!closeAble)
		{
			closeButton.SetActive(value: false);
		}
	}

	private void Update()
	{
	}
}
