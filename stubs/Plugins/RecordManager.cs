// Stand-in for the screen recorder plugin's RecordManager: there is no screen to record here, so it
// prints that recording starts, and stops.
using System;
using UnityEngine;

namespace Recorder
{
    public class RecordManager : MonoBehaviour
    {
        public void StartRecord() => Console.WriteLine("Screen recording: started");
        public void StopRecord() => Console.WriteLine("Screen recording: stopped and saved");
    }
}
