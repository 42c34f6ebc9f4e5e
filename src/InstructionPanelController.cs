using UnityEngine;

/// <summary>
/// Instruction pages shown one after another; finishing or skipping them calls back.
/// </summary>
public class InstructionPanelController : MonoBehaviour
{
    public delegate void Callback();

    [SerializeField] private GameObject[] pages;

    private Callback finishCallback;
    private int pageIndex;

    public void Show(Callback finishCallback)
    {
        this.finishCallback = finishCallback;
        gameObject.SetActive(true);
        ShowPage(0);
    }

    public void Next()
    {
        // On the last page Next finishes rather than wrapping; with no pages the first Next
        // finishes.
        if (pageIndex + 1 < pages.Length)
        {
            ShowPage(pageIndex + 1);
        }
        else
        {
            Finish();
        }
    }

    public void Skip()
    {
        Finish();
    }

    private void ShowPage(int index)
    {
        pageIndex = index;
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i].SetActive(i == index);
        }
    }

    private void Finish()
    {
        // Hidden before the callback, so a callback calling Show again reopens the panel at page
        // 0.
        gameObject.SetActive(false);
        if (finishCallback != null)
        {
            finishCallback();
        }
    }
}
