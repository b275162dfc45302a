using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DataContracts;

public class PlayerFacebookPhoto : MonoBehaviour {

	public UIButtonScaleOnEnablePanel uiScale;
	public Texture defaultTexture;
	
	/*
	 * Get facebook photo from Facebook through the web
	 */
	public IEnumerator GetFacebookPhoto(string facebookID)
	{
		
		//setup references to the object and script
		Transform photoPlane = transform.FindChild("Plane");
		// The photo waits on this handler's panelVisible, so the same object must also carry a
		// MenuBlockHandler.
		MenuBlockHandler menuBlockHandler = gameObject.GetComponent<MenuBlockHandler>();
		//enforce a minimum duration - the web responses can sometimes produce a flicker effect
        float time = 0.5f;
		//copy of the duration since this chunk of code will loop back
        float originalTime = time;
		//variable to track the lag between web response and on screen existence
		bool loadImage = false;
		//assign default texture to the plane (no photo) as a baseline
		photoPlane.renderer.material.mainTexture = defaultTexture;
		//wait for an Update cycle for comfort
		yield return null;
		
		//If we're using the uiScale script, we need to use the timer functions to see if
		//we want to delay the image swap - this will remove the glow to stabilize positions and give
		//users a have a delayed response so that images don't pop around the screen
		if(uiScale != null)
		{
			// After each 0.5 s wait the block must still be inside the bumpers; if it has left,
			// the outer loop waits for it to come back and times again.
			while (!loadImage)
            {
				while (!menuBlockHandler.panelVisible)
                {
                    yield return null;
                }
				
				while (time > 0)
                {
                    time -= Time.deltaTime;
                    yield return null;
                }
				
				// The timer is reset so each new attempt waits the full 0.5 s again.
				time = originalTime;
				
				if(menuBlockHandler.panelVisible)
				{
					loadImage = true;
				}
			}
		}
		
		// If we have a Facebook photo to call for, do so
		if(facebookID != String.Empty)
		{
			//locate the photo on Facebook's servers
			WWW www = new WWW("https://graph.facebook.com/"+facebookID+"/picture");
			// The texture is read after the request finishes; on an error the default texture stays.
			yield return www;
			if(www.error != null) yield break;
			//assign the photo
			photoPlane.renderer.material.mainTexture = www.texture;
			//set object to appropriate layer so it can go glow when in bumper boundaries
			gameObject.layer = 8;
			photoPlane.gameObject.layer = 8;
		}
		
		yield return null;
	}
}
