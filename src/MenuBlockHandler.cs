using UnityEngine;

/*
 * Script to turn on the pulsing glow on menu blocks in pause menu and main menu when
 * the block has entered the upper and lower panel boundaries. We're using layers rather
 * than a tag so we don't break the blocks logic in the core game. In the Update function
 * we check to see if the button is available, then check to see if it is in the panel boundaries.
 * If it is, we check to see if it is on a different layer and if so, put it on the correct layer
 * and cycle through any child nodes and put them on the correct layer.
 */

public class MenuBlockHandler : MonoBehaviour {
	//objects to keep track of top and bottom of menu scroll panel
	public Transform bumperTop;
	public Transform bumperBottom;
	public bool panelVisible;
	public UIButtonScaleOnEnablePanel uiScale;
	private float _distance;
	
	/// <summary>
	/// Every block starts on layer 9, so the first Update that finds it inside the bumpers sees
	/// layer 9 and switches it to the glowing layer.
	/// </summary>
	public void Start () {
		Transform[] trans = GetComponentsInChildren<Transform>();
		
		foreach(Transform tran in trans)
		{
			tran.gameObject.layer = 9;
		}
		
		transform.gameObject.layer = 9;
	}
	
	// Update is called once per frame
	public void Update () {
		if(uiScale != null && uiScale.visible)
		{
			// Both bounds are strict, so a block exactly level with a bumper counts as outside.
			if (transform.position.y < bumperTop.position.y && transform.position.y > bumperBottom.position.y) {
				// The layer doubles as the state flag, so children are only re-layered when the
				// block crosses a bumper, not on every frame.
				if (transform.gameObject.layer == 9) {
					panelVisible = true;
					Transform[] trans = GetComponentsInChildren<Transform>();
					if (trans != null) {
						foreach(Transform tran in trans)
						{
							tran.gameObject.layer = 8;
						}

						// The loop already covers this object, because GetComponentsInChildren
						// includes the root transform.
						transform.gameObject.layer = 8;
					}
				}
			}
			else
			{
				if(transform.gameObject.layer == 8)
				{
					panelVisible = false;
					Transform[] trans = GetComponentsInChildren<Transform>();
					if(trans != null)
					{
						foreach(Transform tran in trans)
						{
							tran.gameObject.layer = 9;
						}
						
						transform.gameObject.layer = 9;
					}
				}
			}
		}
	}
}
