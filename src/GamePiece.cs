using UnityEngine;

/// <summary>
/// One block on the board: the pooled piece, the slot it holds (SnappingBoxName "Wait" while it
/// waits off the board for its slot) and the flags of chains, encircling and animations.
/// </summary>
public class GamePiece
{
	public bool AssignedToSnappingBox;
	public string GamePieceName;
	public Transform Piece;
	public SnappingBoxCollider SnappingBox;
	public string SnappingBoxName;
	public Transform LightningAnchor;
	public bool InChain;
	public bool InSurround;
	public Block TheBlock;
	public bool PlayNewBlockSound;
	public Vector3 RandomizePowerupPosition;
	public bool RandomizePowerupPositionReached;
	public Vector3 StartPosition;
}

/// <summary>
/// A piece paired with a free slot and their distance, to seat the piece after an explosion.
/// </summary>
public class GamePieceSnappingBoxRealignment
{
	public GamePiece GP;
	public SnappingBoxCollider SB;
	public float Distance;
}
