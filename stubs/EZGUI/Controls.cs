// Small working replacement for EZ GUI's controls (SpriteRoot, SpriteText, buttons, progress bar, toggle, text field, panel), written from the game's calls.
using System;
using System.Reflection;
using UnityEngine;

public class SpriteRoot : MonoBehaviour {
	public float width;
	public float height;
}

public class SpriteText : MonoBehaviour {
	public string Text = "";
}

public class AutoSpriteControlBase : SpriteRoot {
	public string Text = "";
}

// A tap calls methodToInvoke by name on scriptWithMethodToInvoke, or on this object's
// components when no script is set.
public class UIButton : AutoSpriteControlBase {
	public string methodToInvoke = "";
	public MonoBehaviour scriptWithMethodToInvoke;

	void OnClick() {
		if (!enabled || string.IsNullOrEmpty(methodToInvoke)) return;
		if (scriptWithMethodToInvoke == null) {
			Player.Send(gameObject, methodToInvoke);
			return;
		}
		MethodInfo m = scriptWithMethodToInvoke.GetType().GetMethod(methodToInvoke,
			BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
		if (m != null) m.Invoke(scriptWithMethodToInvoke, null);
	}
}

public class UIActionBtn : UIButton {
}

public class UIProgressBar : AutoSpriteControlBase {
	float mValue;

	// Between 0 and 1.
	public float Value {
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}

public class UIStateToggleBtn : AutoSpriteControlBase {
	int mState;

	public void SetToggleState(int s) {
		mState = s;
	}
}

public class UITextField : AutoSpriteControlBase {
	public string Content {
		get { return Text; }
	}
}

// BringIn shows the panel, Dismiss hides it.
public class UIPanel : MonoBehaviour {
	public void BringIn() {
		gameObject.SetActiveRecursively(true);
	}

	public void Dismiss() {
		gameObject.SetActiveRecursively(false);
	}
}
