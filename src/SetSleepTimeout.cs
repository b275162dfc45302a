using UnityEngine;

public class SetSleepTimeout : MonoBehaviour {
    void Start() {
        // -1 is Unity's SleepTimeout.NeverSleep, so the screen stays on while the app runs.
        Screen.sleepTimeout = -1;
    }
}
