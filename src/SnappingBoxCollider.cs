using UnityEngine;

/// <summary>
/// One slot of the board, counted by row and column from 1.
/// </summary>
public class SnappingBoxCollider
{
	public int Row;
	public int Column;
	public string Name;
	public Vector3 Position;
	public Transform SnappingBox;
	public bool HoldingGamePiece;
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
