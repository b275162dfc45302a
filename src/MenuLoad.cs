using UnityEngine;
using System.Collections;

public class MenuLoad : MonoBehaviour
{
		/// <summary>
		/// Tween target game object. The object that will activate the tweeners.
		/// </summary>

		public AnimationOrTween.Direction playDirection = AnimationOrTween.Direction.Forward;
		public GameObject tweenTarget;
		public GameObject spashScreen;
		
		/// <summary>
		/// Which tween group to trigger when the time is right. A value of -1 refers to all tweeners, with 0 being the first group, 1 the second, and so on.
		/// </summary>

		public int tweenGroup = 0;

		/// <summary>
		/// Whether the tweeners will be reset to beginning if they are told to play while they work in reverse.
		/// </summary>

		public bool resetOnPlay = false;

		/// <summary>
		/// Action to take if the target game object is disabled.
		/// </summary>

		public AnimationOrTween.EnableCondition ifDisabledOnPlay = AnimationOrTween.EnableCondition.DoNothing;

		/// <summary>
		/// Action to take when the tweening has finished.
		/// </summary>

		public AnimationOrTween.DisableCondition disableWhenFinished = AnimationOrTween.DisableCondition.DoNotDisable;

		/// <summary>
		/// Whether the children will also be considered when finding tweeners.
		/// </summary>

		public bool includeChildren = false;

		/// <summary>
		/// Object that will be notified when the tweening has finished TweenDirection.
		/// </summary>

		public GameObject eventReceiver;

		/// <summary>
		/// The function that will be called on the event receiver when tweening finishes.
		/// </summary>

		public string callWhenFinished;
		public UITweener.OnFinished onFinished;

		UITweener[] mTweens;
		public GameObject soundOnButton;
		public GameObject soundOffButton;
		private int _soundToggle;

		/// <summary>
		/// Finds the sound buttons and starts the menu load sequence.
		/// </summary>

		void Start ()
		{
			if (tweenTarget == null)
			{
				tweenTarget = gameObject;
			}
		
			soundOnButton = GameObject.Find("nGUIHome/nGUI/Camera/Anchor/Panel (Parent)/Panel (Main Menu)/Button (Sound On)");
			soundOffButton = GameObject.Find("nGUIHome/nGUI/Camera/Anchor/Panel (Parent)/Panel (Main Menu)/Button (Sound Off)");
			// Started before the sound preference is read here, but the coroutine reads
			// PlayerPrefs again itself before its first yield.
			StartCoroutine(LoadMainMenu(1.0f));
			
			_soundToggle = PlayerPrefs.GetInt("SoundToggle",0);
		}
		
		/// <summary>
		/// Works like the button script. Triggers this tween after certain number of seconds. Waits for the web data to finish loading.
		/// </summary>
		/// <returns>
		/// The main menu.
		/// </returns>
		/// <param name='waitTime'>
		/// Wait time.
		/// </param>
		public IEnumerator LoadMainMenu(float waitTime)
		{
			_soundToggle = PlayerPrefs.GetInt("SoundToggle",0);
			
			// A stored 0, or no key at all, means sound on; any other value shows the sound-off
			// button.
			if(_soundToggle == 0)
			{
				soundOffButton.SetActiveRecursively(false);
				soundOnButton.SetActiveRecursively(true);	
			}
			else
			{
				soundOffButton.SetActiveRecursively(true);
				soundOnButton.SetActiveRecursively(false);
			}
			
			if(!WebInteractions.webLoadComplete)
			{
				// The current position is saved so the splash can return there once loading ends.
				Vector3 splashHomePosition = new Vector3(spashScreen.transform.position.x,spashScreen.transform.position.y,spashScreen.transform.position.z);
				// Moving the splash onto this object hides the menu while the online data is still
				// loading.
				spashScreen.transform.position = transform.position;
				// This polls once per frame and never times out, so the menu only appears after
				// webLoadComplete becomes true.
				while(!WebInteractions.webLoadComplete)
				{
					yield return null;
				}
				
				spashScreen.transform.position = splashHomePosition;
			}
			
			// The delay is counted from the end of loading, so with waitTime 1.0 the menu plays
			// one second after the data arrives.
			yield return new WaitForSeconds(waitTime);
			Play(true);
		}

		void Update ()
		{
			// mTweens is non-null only between Play and the frame on which every tweener has
			// disabled itself.
			if (mTweens != null)
			{
				bool allFinished = true;
				for (int i = 0, imax = mTweens.Length; i < imax; i++)
				{
					UITweener tw = mTweens[i];
					if (tw.enabled) { allFinished = false; break; } 
				}
				if (allFinished)
				{
					// Clearing mTweens next means this runs once for each Play call.
					VexTweenComplete();

					// We don't need it anymore if it's over
					mTweens = null;
				} 
			}
		}

		/// <summary>
		/// Manually activate the tweening process, reversing it if necessary.
		/// Like the button script but for the main menu load sequence.
		/// </summary>

		public void Play (bool forward)
		{
			GameObject go = tweenTarget == null ? gameObject : tweenTarget;
			if (!NGUITools.GetActive(go))
			{
				// With any other enable condition, playing on an inactive target does nothing and
				// mTweens stays null, so VexTweenComplete never runs.
				if (ifDisabledOnPlay != AnimationOrTween.EnableCondition.EnableThenPlay) return;
				NGUITools.SetActive(go, true);
			}

			// If we're set to include children, get UITweeners on this object and all children
			// Otherwise get only the UITweeners on this object
			mTweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();

			// Zero tweeners leaves an empty array, so the next Update sees all finished and runs
			// VexTweenComplete right away.
			if (mTweens.Length == 0)
			{
				// No tweeners found -- should we disable the object?
				if (disableWhenFinished != AnimationOrTween.DisableCondition.DoNotDisable) NGUITools.SetActive(tweenTarget, false);
			}
			else
			{
				// Some tweeners were found -- initialize them and start playing
				bool activated = false;
				// A reversed play direction turns the caller's forward request into a backward
				// play.
				if (playDirection == AnimationOrTween.Direction.Reverse) forward = !forward;

				for (int i = 0, imax = mTweens.Length; i < imax; ++i)
				{
					UITweener tw = mTweens[i];

					// Tweeners in other groups are still kept in mTweens, so a running tweener
					// from any group delays completion.
					if (tw.tweenGroup == tweenGroup)
					{
						// If this is the first activated tween, we should enable the object
						if (!activated && !NGUITools.GetActive(go))
						{
							activated = true;
							NGUITools.SetActive(go, true);
						}

						// Toggle or activate the tween component
						if (playDirection == AnimationOrTween.Direction.Toggle)
						{
							tw.Toggle();
						}
						else
						{
							tw.Play(forward);
						}

						if (resetOnPlay)
						{
							// This runs after Play or Toggle, so every matching tweener restarts
							// from its starting point.
							tw.Reset();
						}

						// Set the on-finished event to on finish wrappers
						tw.onFinished = onFinished;

						// The select function is called after all tweens finish
						if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
						{
							tw.eventReceiver = eventReceiver;
							tw.callWhenFinished = callWhenFinished;
						}
					}
				}
			}
		}
		
		void VexTweenComplete()
		{
			// Only targets whose name contains "Panel" are expected to carry
			// UIButtonScaleOnEnablePanel; group 1 hides that panel and group 2 shows it.
			if(tweenTarget.name.Contains ("Panel"))
			{
				if(tweenGroup == 1)
				{
					tweenTarget.GetComponent<UIButtonScaleOnEnablePanel>().PanelDisable();
				}
				if(tweenGroup == 2)
				{
					tweenTarget.GetComponent<UIButtonScaleOnEnablePanel>().PanelEnable();
				}
			}
			// The sound buttons are refreshed from PlayerPrefs after every sequence, in case
			// tweens left the wrong one showing.
			EnableSoundButton();
		}
		
		void EnableSoundButton()
		{
			_soundToggle = PlayerPrefs.GetInt("SoundToggle",0);
			
			if(_soundToggle == 0)
			{
				soundOffButton.SetActiveRecursively(false);
				soundOnButton.SetActiveRecursively(true);	
			}
			else
			{
				soundOffButton.SetActiveRecursively(true);
				soundOnButton.SetActiveRecursively(false);
			}
		}
}
