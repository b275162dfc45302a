using UnityEngine;

public class SetSleepTimeout : MonoBehaviour {
    void Start() {
        // The screen stays on while the app runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
}
