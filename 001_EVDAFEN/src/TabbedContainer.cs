using UnityEngine;

/// <summary>
/// Container of TabPages tied to a TabStrip
/// </summary>
public class TabbedContainer : MonoBehaviour
{
    public TabStrip TabStrip;

    public TabPage[] TabPages;

    // The page last switched to; the strip's index has already moved on when a tab press reaches us.
    private int _activePageIndex;

    void Start()
    {
        TabStrip.ActiveTabIndexChanged += OnActiveTabIndexChanged;

        UpdateVisiblePage();
    }

    public void OnShow()
    {
        TabPages[TabStrip.ActiveTabIndex].OnSwitchedTo();

        UpdateVisiblePage();
    }

    public void OnHide()
    {
        TabPages[TabStrip.ActiveTabIndex].OnSwitchedFrom();
    }

    public TabPage GetPageAtIndex(int pPageIndex)
    {
        if (pPageIndex < 0 || pPageIndex >= TabPages.Length)
        {
            return null;
        }

        return TabPages[pPageIndex];
    }

    public void SwitchToPage(TabPage pPage)
    {
        for (int i = 0; i < TabPages.Length; ++i)
        {
            if (TabPages[i] == pPage)
            {
                SwitchToPage(i);
                break;
            }
        }
    }

    public void SwitchToPage(int pPageIndex)
    {
        // Setting the strip's index below calls back here for the page already being switched to.
        if (pPageIndex == _activePageIndex)
        {
            return;
        }

        TabPages[_activePageIndex].OnSwitchedFrom();

        _activePageIndex = pPageIndex;
        TabStrip.ActiveTabIndex = pPageIndex;
        UpdateVisiblePage();

        TabPages[pPageIndex].OnSwitchedTo();
    }

    protected void OnActiveTabIndexChanged(int pPageIndex)
    {
        SwitchToPage(pPageIndex);
    }

    protected void UpdateVisiblePage()
    {
        // hide every page that isn't the activated page

        for (int i = 0; i < TabPages.Length; ++i)
        {
            var page = TabPages[i];

            if (TabStrip.ActiveTabIndex == i)
            {
                page.transform.localPosition = Vector3.zero;
            }
            else
            {
                page.transform.localPosition = new Vector3(100.0f, 0.0f, 0.0f);
            }
        }
    }

}
