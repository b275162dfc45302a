/*
 * Start finds a title, progress bar and panel by scene path and sets the bar to 0.5; Update then
 * adds 0.0001 per frame, so at 60 fps the bar reaches 1.0 after 5000 frames, about 83 seconds.
 */
using UnityEngine;

public class s_Derp : MonoBehaviour {

    private SpriteText title;
    private UIActionBtn actionButton;
    private UIProgressBar bar;

    private UIPanel panel1;
    
	// Use this for initialization
	void Start () {
       
        title = GameObject.Find("GUI Controller/Title").GetComponent<SpriteText>();
        bar = GameObject.Find("GUI Controller/ProgressBar").GetComponent<UIProgressBar>();
        
        panel1 = GameObject.Find("PanelManager/Panel1").GetComponent<UIPanel>();

        bar.Value = 0.5f;
	}
	
	// Update is called once per frame
	void Update () {
        bar.Value += 0.0001f;
	}

    void ChangeText() {
        title.Text = "RAAAAAAWR!!! DINOUSAURS!!!!";
    }

    void Test() {
        panel1.Dismiss();
    }
}
