/*
 * Spawns a pooled copy of particlesToCreate where a ray from the tagged camera, cast through the
 * first touch or the mouse position, hits a collider.
 */
using UnityEngine;

public class SpawnGameObjectAtClickOrTouchPoint : MonoBehaviour {
    public string CameraTag = "MainCamera";
    public GameObject particlesToCreate;

    Camera raysFromCamera;
    RaycastHit clickSpot;
    Ray clickRay;
  
    // Use this for initialization
    void Start () {
       // Needs an object tagged with CameraTag that has a Camera component; otherwise
       // raysFromCamera cannot cast rays.
       raysFromCamera = GameObject.FindWithTag(CameraTag).GetComponent<Camera>();
    }
  
    void SpawnParticles(bool touch)
    {
        if(touch)
        {
            // Reads only touch 0, so the caller must pass true only while at least one touch
            // exists.
            Vector3 touch_pos = new Vector3(Input.touches[0].position.x, Input.touches[0].position.y);
            clickRay = raysFromCamera.ScreenPointToRay(touch_pos);
        }
        else
        {
            clickRay = raysFromCamera.ScreenPointToRay(Input.mousePosition);
        }
        
        // A ray that hits no collider spawns nothing.
        if(!Physics.Raycast(clickRay, out clickSpot))
            return;
        
       
        Vector3 spawnPoint = clickSpot.point;
       
        // (0, 0, 0, 1) is the identity quaternion, so spawned particles keep the prefab's
        // unrotated orientation.
        Quaternion spawnRotation = new Quaternion(0, 0, 0, 1);
      
       ObjectPoolManager.CreatePooled(particlesToCreate, spawnPoint, spawnRotation);
    }
}
