using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Empty behaviour whose Start and Update do nothing.
/// </summary>
public class SimpleLightningBoltSpot : MonoBehaviour {

    void Start () {
	}
    void Update () {
	}
}
