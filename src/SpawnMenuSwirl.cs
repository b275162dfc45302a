/*
 * Spawns a pooled particle effect where the player presses on a menu button.
 */
using UnityEngine;

public class SpawnMenuSwirl : MonoBehaviour {

    public GameObject particlesToCreate;
    public Camera guiCam;
    /// <summary>
    /// True while the button is up; a press spawns once and clears it, so holding the button spawns
    /// nothing more until release.
    /// </summary>
    private bool _inputRelease;
    private RaycastHit _clickSpot;
    private Ray _clickRay;


    public void Start() {
        _inputRelease = true;
    }


    public void Update() {
        if (Input.GetMouseButton(0)) {
            if (_inputRelease) {
                SpawnParticles();
                _inputRelease = false;
            }
        }
        else {
            if (!_inputRelease) {
                _inputRelease = true;
            }
        }
    }

    private void SpawnParticles() {
        _clickRay = guiCam.ScreenPointToRay(Input.mousePosition);
        // Casts from guiCam through the cursor; only hits on colliders tagged Menu Button or Menu
        // Button Other spawn, at the hit point with no rotation.
        if (Physics.Raycast(_clickRay, out _clickSpot)) {
            if (_clickSpot.collider.tag == "Menu Button" || _clickSpot.collider.tag == "Menu Button Other") {

                Vector3 location =_clickSpot.point;
                Quaternion paricleRotation = Quaternion.identity;
                ObjectPoolManager.CreatePooled(particlesToCreate, location, paricleRotation);
            }
        }
    }
}
