/*
 * A friend-list entry that passes press and drag events to the enclosing scrollable panel, so the
 * list scrolls when dragged from an entry; on click it starts challenge creation for its stored
 * friend through the create-challenge panel's PopulateFriendList.
 */
using UnityEngine;

public class CreateNewChallenge : MonoBehaviour
{
    public string friendID;
    public string friendName;
    public bool hasGame;
    public Transform panelCreateChallenge;
    private UIDraggablePanel _draggablePanel;

    private void Start()
    {
        // When no UIDraggablePanel is found among the parents, the field stays null and press and
        // drag are ignored.
        if (_draggablePanel == null)
            _draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
    }
	
    private void OnPress (bool pressed)
    {
        if (enabled && NGUITools.GetActive(gameObject) && _draggablePanel != null)
            _draggablePanel.Press(pressed);
    }

    private void OnDrag (Vector2 delta)
    {
        if (enabled && NGUITools.GetActive(gameObject) && _draggablePanel != null)
            _draggablePanel.Drag(delta);
    }
    
    private void OnClick()
    {
        // The coroutine runs on this entry, so it stops if the entry is disabled or destroyed
        // before it finishes.
        StartCoroutine(panelCreateChallenge.GetComponent<PopulateFriendList>().CreateNewChallenge(friendID, friendName, hasGame));
    }
		
}
