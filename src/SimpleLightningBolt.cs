/*
 * Draws a jittering line from this object to Target each frame with the LineRenderer on the same
 * object; with no Target the line is emptied.
 */
using UnityEngine;

public class SimpleLightningBolt : MonoBehaviour 
{
    private Transform _transform;
    private LineRenderer _lineRenderer;
    private int _length;
	public float boltWidth = 1f;
    public float noise = 30f;
	private bool firstPass = true;
	private Vector3[] pos;
	
	public Transform Target { get; set; }
	
	public void Start()
	{				
		_transform = transform;
		_lineRenderer = GetComponent<LineRenderer>();
        _lineRenderer.SetWidth( boltWidth, boltWidth );
		_lineRenderer.SetVertexCount( _length );
    }
	
	// Update is called once per frame
	public void Update () 
	{
        if ( Target )
        {
            _transform.LookAt( Target );
            // One point per whole unit of distance plus one, laid along local z, which LookAt aims
            // at the target; a distance of 4.7 gives 5 points at z 0 to 4.
            _length = (int)Vector3.Distance( _transform.position, Target.position );
			_length++;		
        }
        else
        {
            _length = 0;
			_lineRenderer.SetVertexCount( _length );
       }
        if ( _length > 0 )
        {		
			pos = new Vector3[_length];
			_lineRenderer.SetVertexCount( _length );	
			_lineRenderer.SetColors (RunGameBoardObjects.LightningBoltColour, RunGameBoardObjects.LightningBoltColour);
			for(int i = 1; i < _length -1; i++)
			{
				if(firstPass)
				{
					pos[i] = new Vector3(0,0,i);
				}
				else
				{
					// Jitter is scaled by frame time: noise 30 at 0.016 s per frame gives offsets
					// within ±0.48. The two end points are set separately and stay fixed.
					pos[i] = new Vector3(Random.Range(-noise,noise) * Time.deltaTime, Random.Range(-noise,noise) * Time.deltaTime,i);
				}
				_lineRenderer.SetPosition(i, pos[i]);
			}	
			_lineRenderer.SetPosition( 0, Vector3.zero );
			_lineRenderer.SetPosition( _length - 1, new Vector3(0,0,_length-1) );
			if(firstPass)
			{
				firstPass = false;
			}
        }
    }

    void OnEnable()
    {
        // Makes the first bolt drawn after re-enabling a straight line before jitter resumes.
        firstPass = true;
    }
}
