using UnityEngine;

public class PanelManager : MonoBehaviour {

    public static PanelManager Instance;

    /// <summary>
    /// 0: the menu; 1: the popups (the store, the rate prompt and the no-video popup).
    /// </summary>
    public PanelGroup[] m_panelGroups;

    void Awake() {
        Instance = this;
    }
}

[System.Serializable]
public class PanelGroup {

    public BasePanel[] m_panels;

    public bool IsPanelActive() {
        foreach (BasePanel panel in m_panels) {
            if (panel.IsActive()) { return true; }
        }
        return false;
    }
}
