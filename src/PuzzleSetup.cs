/*
 * Holds per-puzzle Inspector settings: move count, reassign and fall flags, rows and consumable
 * item transforms.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuzzleSetup : MonoBehaviour 
{
    public int numberOfMoves;
    public bool blocksCanBeReassigned;
    public bool blocksFall = true;
    public List<Row> puzzleRows = new List<Row>();
    

     public List<Transform> puzzleConsumableItems = new List<Transform>();  
}
