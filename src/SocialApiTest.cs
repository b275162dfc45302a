using DataContracts;
using UnityEngine;

//used for testing social API
public class SocialApiTest : MonoBehaviour {

    /// <summary>
    /// Start and Update have no body, so this component has no runtime effect.
    /// </summary>
    void Start() {
    }

    void Update() {
    }

}
