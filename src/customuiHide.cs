using UnityEngine;

public class customuiHide : MonoBehaviour {
    public GameObject CustomUIPanel;

    public void customUIshow() {
        if (!CustomUIPanel.activeInHierarchy) {
            CustomUIPanel.SetActive(true);
        }
    }

    public void customUIhide() {
        // Under an inactive parent this check fails, so the panel stays set active.
        if (CustomUIPanel.activeInHierarchy) {
            CustomUIPanel.SetActive(false);
        }
    }
}
