/*
 * Awake assigns a new Material built from the current one, so setting texture changes only that
 * copy.
 */
using UnityEngine;

public class SA_Texture : MonoBehaviour {
    void Awake()
    {
		GetComponent<Renderer>().material = new Material(GetComponent<Renderer>().material);
    }
	
	public Texture texture {
		get {
			return GetComponent<Renderer>().material.mainTexture;
		}
		set {
			GetComponent<Renderer>().material.mainTexture = value;
		}
	}
}
