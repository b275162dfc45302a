/*
 * Draws a line from this object toward Target with four vertices per unit of distance. Each vertex
 * sits 0.25 apart along z, and the object faces the target, so the line spans the gap. While the
 * count stays the same, each frame adds a sine term to every vertex's y, so the wiggle builds on
 * the previous frame's shape. A change in count resets the line to straight.
 */
using UnityEngine;
using System.Xml.Serialization;

public class SimpleLightningBoltSin : MonoBehaviour {
    Transform _transform;
    LineRenderer _lineRenderer;

    Vector3[] pos = new Vector3[0];
    float _lengthF;
    int _length;

    public Transform Target { get; set; }

    public float boltWidth = 2;
    public float scale = 0.004f;
    public float speed = 10;



    public void Start() {
        _transform = transform;
        _lineRenderer = _transform.GetComponent<LineRenderer>();
        _lineRenderer.SetWidth(boltWidth, boltWidth);
        // _length is still 0 here, so nothing is drawn until LateUpdate computes a count.
        _lineRenderer.SetVertexCount(_length);
    }



    public void LateUpdate(){
        if (Target) {
            _transform.LookAt(Target);
            // Example: a distance of 2.6 gives 10.4, then 10, then 11 vertices, at z 0 to 2.5.
            _lengthF = Vector3.Distance(_transform.position, Target.position) * 4;
            _length = (int)(_lengthF);
            _length += 1; // The line creates jaggedy bits without this                   
        } else {
            _length = 0;
            _lineRenderer.SetVertexCount(_length);
        }

        if(_length != 0){  // Makes the length of zero render nothing
            
            _lineRenderer.SetVertexCount(_length);
            _lineRenderer.SetColors(RunGameBoardObjects.LightningBoltColour, RunGameBoardObjects.LightningBoltColour);

            // A changed count rebuilds the array, which also resets any sine offsets built up so
            // far.
            if(_length != pos.GetLength(0)){  // Create a new straight set of line segments with the right number of segements
                pos = new Vector3[_length];	
                for(int i = 0; i < _length; i++){
                    pos[i] = new Vector3(0, 0, i * 0.25f);           
                    _lineRenderer.SetPosition( i, pos[i] );
                }

            } else { // Sinusoidal rendition of the line
                for(int i = 0; i < _length; i++){
                    // The y value is updated in place with +=, so each frame's offset is added to
                    // the last one instead of replacing it.
                    pos[i] = new Vector3(pos[i].x, pos[i].y += Mathf.Sin(Time.time * speed + i * 0.25f) * scale, pos[i].z);
                    _lineRenderer.SetPosition(i, pos[i]);
                }
            }
           
            
        }
    }



}
