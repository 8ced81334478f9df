/*
 * Keeps exactly one TabButton in Tabs shown active and reports the new index when the selection
 * changes. Button presses are mapped back to their index in Tabs and routed through
 * ActiveTabIndex.
 */
using UnityEngine;

public class TabStrip : MonoBehaviour
{
    public TabButton[] Tabs;

    public event System.Action<int> ActiveTabIndexChanged;

    protected int _activeTabIndex;
    public int ActiveTabIndex
    {
        get
        {
            return _activeTabIndex;
        }
        set
        {
            // Setting the current index again does nothing, so listeners hear only real changes.
            if (_activeTabIndex != value)
            {
                _activeTabIndex = value;
                PositionTabs();
                if (ActiveTabIndexChanged != null)
                {
                    ActiveTabIndexChanged(_activeTabIndex);
                }
            }
        }
    }

    void Start()
    {
        foreach (var tab in Tabs)
        {
            tab.Pressed += OnTabPressed;
        }
        // _activeTabIndex starts at 0, so the first tab shows as active until another one is
        // selected.
        PositionTabs();
    }

    void Update()
    {
    }

    protected void PositionTabs()
    {
        for (int i = 0; i < Tabs.Length; i++)
        {
            Tabs[i].IsActive = i == _activeTabIndex;
        }
    }

    protected void OnTabPressed(TabButton pButton)
    {
        for (int i = 0; i < Tabs.Length; ++i)
        {
            // A button not found in Tabs leaves the selection unchanged.
            if (Tabs[i] == pButton)
            {
                ActiveTabIndex = i;
                break;
            }
        }
    }

    public void SetTabVisible(int pIndex, bool pShow)
    {
        if (pIndex < 0 || pIndex >= Tabs.Length)
        {
            return;
        }
        
        // Only the button is hidden; the active index stays as it was.
        Tabs[pIndex].gameObject.SetActive(pShow);
        
    }
}
