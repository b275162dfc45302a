/*
 * Turns the background about its z axis to follow the game orientation, but only once a change has
 * lasted. Start caches the transform and runs one endless coroutine that checks
 * GameState.CurrentGameOrientation every frame. When the count of differing frames reaches
 * _countToRotate, it maps the orientation to one of the four public angles and eases toward it
 * over the following frames.
 */
using System.Collections;
using UnityEngine;

public class BackgroundRotation : MonoBehaviour
{
    public float PortraitRotation;
    public float LandscapeLeftRotation = 270f;
    public float LandscapeRightRotation = 90f;
    public float PortraitUpsideDownRotation = 180f;

    private float _zRotationGoal;
    private Transform _transform;
    private int _count;
    private GameState.GameOrientation _currentSetOrientation;
    /// <summary>
    /// Number of consecutive frames a new orientation must last before a turn starts; a single
    /// matching frame resets _count to 0. With 7, LandscapeLeft held for seven frames starts the
    /// turn to 270 degrees.
    /// </summary>
    private int _countToRotate = 7;


	void Start ()
	{
	    _transform = transform;
        _zRotationGoal = _transform.rotation.z;
        StartCoroutine(SlowReactionRotate());
	}

    void FixedUpdate()
    {
        
    }

    private IEnumerator SlowReactionRotate()
    {
        while (true)
        {
            if (_currentSetOrientation != GameState.CurrentGameOrientation)
            {
                _count++;

                if(_count >= _countToRotate)
                {
                    _count = 0;
                    _currentSetOrientation = GameState.CurrentGameOrientation;
                    switch(GameState.CurrentGameOrientation)
                    {
                        case (GameState.GameOrientation.Portrait):
                            _zRotationGoal = PortraitRotation;
                            break;
                        case (GameState.GameOrientation.LandscapeLeft):
                            _zRotationGoal = LandscapeLeftRotation;
                            break;
                        case (GameState.GameOrientation.LandscapeRight):
                            _zRotationGoal = LandscapeRightRotation;
                            break;
                        case (GameState.GameOrientation.PortraitUpsideDown):
                            _zRotationGoal = PortraitUpsideDownRotation;
                            break;
                    }
                    Quaternion target = Quaternion.Euler(0, 0, _zRotationGoal);

                    while(_transform.rotation != target)
                    {
                        // Counting goes on during the turn, so an orientation change made mid-turn
                        // is already partly counted when the outer loop resumes.
                        if (_currentSetOrientation != GameState.CurrentGameOrientation)
                        {
                            _count++;
                        }
                        else
                        {
                            _count = 0;
                        }

                        var dot = Quaternion.Dot(_transform.rotation, target);
                        // A dot of -1 means the current quaternion is the exact negation of the
                        // target: the same orientation, but != still reports them different, so
                        // the target is assigned outright to end the loop.
                        if (dot == -1)
                        {
                            _transform.rotation = target;
                        }
                        else
                        {
                            // Covers 30% of the remaining angle each frame, e.g. 90 degrees left
                            // becomes 63, then 44.1, easing out until != reports equality.
                            _transform.rotation = Quaternion.Slerp(_transform.rotation, target, 0.3f);
                        }
                        
                        yield return null;
                    }
                }
            }
            else
            {
                _count = 0;
            }

            yield return null;
        }
    }
}
