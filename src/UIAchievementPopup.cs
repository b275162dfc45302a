using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shows queued achievement and tip messages one at a time on the AchBlock child, each for its own
/// time; the block is hidden while nothing is showing.
/// </summary>
public class UIAchievementPopup : MonoBehaviour {

	public float displayTime = 6f;
	private GameObject _achBlock;
	private Queue<string> _texts = new Queue<string>();
	private Queue<float> _times = new Queue<float>();
	private bool _showing;

	void Awake () {
		_achBlock = transform.Find("AchBlock").gameObject;
		_achBlock.SetActiveRecursively(false);
	}

	public void AddToQueue(string text, Vector3 pos) {
		AddToQueue(text, pos, displayTime);
	}

	public void AddToQueue(string text, Vector3 pos, float seconds) {
		_texts.Enqueue(text);
		_times.Enqueue(seconds);
		if(!_showing) {
			StartCoroutine(ShowQueue());
		}
	}

	private IEnumerator ShowQueue() {
		_showing = true;
		while(_texts.Count > 0) {
			_achBlock.SetActiveRecursively(true);
			string text = _texts.Dequeue();
			UILabel label = _achBlock.GetComponentInChildren<UILabel>();
			if(label != null) {
				label.text = text;
			}
			yield return new WaitForSeconds(_times.Dequeue());
			_achBlock.SetActiveRecursively(false);
		}
		_showing = false;
	}
}
