/*
 * Forwards UI button presses to the assigned record manager's start and stop calls.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.UI;

public class RecordUI : MonoBehaviour
{
    public Recorder.RecordManager recordManager;
    
    public void StartRecording()
    {
        recordManager.StartRecord();
    }

    public void SaveRecording()
    {
        recordManager.StopRecord();
    }
}
