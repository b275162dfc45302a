using UnityEngine;

// Marks a power-up model prefab; its name is the consumable's name.
public class PowerUpPiece : MonoBehaviour {
}
