/*
 * Shows or hides the assigned panel through two public methods, calling SetActive only when
 * needed.
 */
using UnityEngine;

public class customuiHide : MonoBehaviour {
    public GameObject CustomUIPanel;

    public void customUIshow() {
        // With an inactive parent this still runs, setting the panel's own flag while it stays
        // hidden.
        if (!CustomUIPanel.activeInHierarchy) {
            CustomUIPanel.SetActive(true);
        }
    }

    public void customUIhide() {
        if (CustomUIPanel.activeSelf) {
            CustomUIPanel.SetActive(false);
        }
    }
}
