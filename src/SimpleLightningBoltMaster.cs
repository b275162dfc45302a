/*
 * Coordinates a lightning bolt made of two child lines and an optional spot. Setting Target passes
 * the same transform to both line components, and Update shows the spot only while a target
 * exists, tinting it each frame with the shared bolt colour.
 */
using UnityEngine;
using System.Xml.Serialization;

public class SimpleLightningBoltMaster : MonoBehaviour {
    Transform _target;
    Transform _line1;
    Transform _line2;
    Transform _spot;
    bool _lightSpot = false;

    public Transform Target {
        get { return _target; }
        // Needs Awake to have run first, since _line1 and _line2 are found there; a missing child
        // makes this throw.
        set {
            _target = value;
            _line1.GetComponent<SimpleLightningBoltSin>().Target = _target;
            _line2.GetComponent<SimpleLightningBolt>().Target = _target;
        }
    }

    public void Awake(){
        _line1 = transform.FindChild("Line1");
        _line2 = transform.FindChild("Line2");
        _spot = transform.FindChild("Spot");
        if(_spot != null){
            _spot.gameObject.active = false;
        }
    }
	public void Update () {

        if(_spot != null){
            if(Target != null){                
                // The flag makes the spot turn on once per new target rather than every frame.
                if(!_lightSpot){
                    _spot.gameObject.active = true;
                    _lightSpot = true;
                }
            } else {
                _spot.gameObject.active = false;
                _lightSpot = false;
            }

            if(_lightSpot){
                // Reading .material gives this renderer its own material instance, so the tint
                // affects only this spot.
                _spot.GetComponent<MeshRenderer>().material.SetColor("_TintColor", RunGameBoardObjects.LightningBoltColour);
            }
        }
    }
}
