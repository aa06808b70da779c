using UnityEngine;

public class ParticleRotation : MonoBehaviour
{

    private Transform t;
    bool updatedVelocity;

	// Use this for initialization
	void Start () {
	    t = transform;
        updatedVelocity = false;
	}
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// Tilts the camera only while it renders, then restores it, so other scripts see zero
    /// rotation.
    /// </summary>
    void OnPreRender()
    {
        t.rotation = Quaternion.Euler(-31.1f, 0, 0);
    }

    void OnPostRender()
    {
        t.rotation = Quaternion.Euler(0,0, 0);
    }
}
