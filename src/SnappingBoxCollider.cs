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
