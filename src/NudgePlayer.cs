/*
 * Lets a challenge-list row scroll and act as a button: press and drag events go on to the nearest
 * UIDraggablePanel among its parents, and a click hands the row's challenge and transform to
 * PopulateChallengeList.NudgePlayer.
 */
using UnityEngine;
using DataContracts;

public class NudgePlayer : MonoBehaviour
{
	public RetrieveChallenge challenge;
	
	private UIDraggablePanel _draggablePanel;

    void Start()
    {
        if (_draggablePanel == null) 
		{
            _draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        }
    }

    /// <summary>
    /// The panel is looked up again here in case Start found none; without one, or while disabled
    /// or inactive, the press is dropped.
    /// </summary>
    void OnPress(bool pressed)
    {
        if (_draggablePanel == null) 
		{
            _draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        }
		
		if (enabled && NGUITools.GetActive(gameObject) && _draggablePanel != null) 
		{
            _draggablePanel.Press(pressed);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (_draggablePanel == null) 
		{
            _draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        }
			
        if (enabled && NGUITools.GetActive(gameObject) && _draggablePanel != null) 
		{
            _draggablePanel.Drag(delta);
        }
    }
	
	void OnClick()
	{
		if (challenge != null)
		{
			PopulateChallengeList.NudgePlayer(challenge,transform);
        }
	}
}
