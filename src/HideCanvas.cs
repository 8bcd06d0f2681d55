/*
 * Toggles the assigned canvas root between shown and hidden each time HideUI is called.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HideCanvas : MonoBehaviour
{
   public GameObject allCanvas;

   public void HideUI(){
    if(allCanvas.activeSelf==true){
        allCanvas.SetActive(false);
    }
    else{
        allCanvas.SetActive(true);
    }
   }
}
