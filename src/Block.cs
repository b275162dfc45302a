/*
 * Holds one randomly chosen pooled block model as a child and classifies it by color and shape
 * from that child's name. It also switches the block between a solid physics body and a kinematic
 * trigger as explosions start and end. CreateNewBlock caches the transform that Update uses, so it
 * must run before Update; Start does this, and calling it again swaps in a new random model.
 * Blocks under the MainMenu_BG root and Metal-shaped blocks never change physics state.
 */
using UnityEngine;

public class Block : MonoBehaviour
{
    public Transform[] BlockPrefabs;

    public BlockColor TheBlockColor { get { return _theBlockColor; } }
    public BlockShape TheBlockShape { get { return _theBlockShape; } }

    private BlockColor _theBlockColor;
    private BlockShape _theBlockShape;
    private GameObject _child;
    private string _name = string.Empty;
    private string _rootName;
    private Transform _transform;
    private bool _mainMenu_BG;
    private int _blockIndexNumber;
    /// <summary>
    /// Starts true so that, with no explosion running, the first Update takes the explosion-ended
    /// branch and puts the block into its kinematic trigger state.
    /// </summary>
    private bool _lastExplosionOccuringValue = true;
    private float _bombTimer;

    public enum BlockColor
    {
        Dead, Green, Red, Purple, Yellow, Bomb, Mystery, Metal, Burnt
    }

    public enum BlockShape
    {
        Dead, Circle, Moon, Swirl, Triangle, Bomb, Mystery, Metal, Burnt, None
    }

    void Start()
    {
        CreateNewBlock();
    }

	void Update ()
	{
	    if(!_mainMenu_BG && _theBlockShape != BlockShape.Metal)
	    {
            if (GameState.ExplosionOccuring)
            {
                // Acts only on the frame the flag turns true: the body becomes dynamic and solid
                // and is held to its z plane, so physics can move it within the plane.
                if (_lastExplosionOccuringValue != GameState.ExplosionOccuring)
                {
                    _transform.rigidbody.isKinematic = false;
                    collider.isTrigger = false;
                    _transform.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
                    _lastExplosionOccuringValue = GameState.ExplosionOccuring;
                }
            }
            else if (_lastExplosionOccuringValue != GameState.ExplosionOccuring)
            {
                _transform.collider.isTrigger = true;
                // Only a dynamic body has its leftover velocity cleared, before it is frozen again
                // as a kinematic trigger.
                if (!_transform.rigidbody.isKinematic)
                {
                    _transform.rigidbody.velocity = Vector3.zero;
                }
                _transform.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
                _transform.rigidbody.isKinematic = true;
                _lastExplosionOccuringValue = GameState.ExplosionOccuring;
            }
	    }
	}

    public void CreateNewBlock()
    {
        // Integer Random.Range excludes the upper bound, so the index runs from 0 to
        // BlockPrefabs.Length - 1.
        _blockIndexNumber = Random.Range(0, BlockPrefabs.Length);
        if (_child != null)
        {
            // The previous model goes back to the pool before a new one is spawned at this block's
            // position and rotation.
            ObjectPoolManager.DestroyPooled(_child);
        }
        _child = ObjectPoolManager.CreatePooled(BlockPrefabs[_blockIndexNumber].gameObject, transform.position, transform.rotation);
        _child.transform.parent = transform;
        _name = _child.transform.name;
        CheckWhichColorItIs();
        CheckWhichShapeItIs();
        _rootName = transform.root.name;
        _transform = transform;
        if (_rootName.Equals("MainMenu_BG"))
        {
            _mainMenu_BG = true;
        }
        else
        {
            _mainMenu_BG = false;
        }
    }

    private void CheckWhichColorItIs()
    {
        
        // Checks run in order and the first substring found wins, so a name containing both red
        // and bomb is classed Red. Matching is case-sensitive: the color words are lowercase,
        // while Metal and Burnt are capitalised. A name matching nothing throws.
        if (_name.Contains("dead"))
        {
            _theBlockColor = BlockColor.Dead;
        }
        else if (_name.Contains("green"))
        {
            _theBlockColor = BlockColor.Green;
        }
        else if (_name.Contains("red"))
        {
            _theBlockColor = BlockColor.Red;
        }
        else if (_name.Contains("purple"))
        {
            _theBlockColor = BlockColor.Purple;
        }
        else if (_name.Contains("yellow"))
        {
            _theBlockColor = BlockColor.Yellow;
        }
        else if (_name.Contains("bomb"))
        {
            _theBlockColor = BlockColor.Bomb;
        }
        else if (_name.Contains("mystery"))
        {
            _theBlockColor = BlockColor.Mystery;
        }
        else if (_name.Contains("Metal"))
        {
            _theBlockColor = BlockColor.Metal;
        }
        else if (_name.Contains("Burnt"))
        {
            _theBlockColor = BlockColor.Burnt;
        }
        else
        {
            throw new UnityException("Didn't have a color");
        }
    }

    private void CheckWhichShapeItIs()
    {
        
        // Shape words are capitalised except dead, bomb and mystery, which are the same words the
        // color checks use. As a result, dead, bomb, mystery, Metal and Burnt models get matching
        // color and shape values.
        if (_name.Contains("dead"))
        {
            _theBlockShape = BlockShape.Dead;
        }
        else if (_name.Contains("Circle"))
        {
            _theBlockShape = BlockShape.Circle;
        }
        else if (_name.Contains("Moon"))
        {
            _theBlockShape = BlockShape.Moon;
        }
        else if (_name.Contains("Swirl"))
        {
            _theBlockShape = BlockShape.Swirl;
        }
        else if (_name.Contains("Triangle"))
        {
            _theBlockShape = BlockShape.Triangle;
        }
        else if (_name.Contains("bomb"))
        {
            _theBlockShape = BlockShape.Bomb;
        }
        else if (_name.Contains("mystery"))
        {
            _theBlockShape = BlockShape.Mystery;
        }
        else if (_name.Contains("Metal"))
        {
            _theBlockShape = BlockShape.Metal;
        }
        else if (_name.Contains("Burnt"))
        {
            _theBlockShape = BlockShape.Burnt;
        }
        else
        {
            throw new UnityException("Didn't have a shape");
        }
    }
}
