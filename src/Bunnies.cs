/*
 * Sets a 60 fps target and builds a pool of 180 inactive bunnies, each prepared through Startingu,
 * all kept across scene loads.
 */
using UnityEngine;

public class Bunnies : MonoBehaviour {
    public GameObject bunnyPrefab;
    public GameObject[] bunnies;
	// Use this for initialization
	void Start () {
        
        Application.targetFrameRate = 60;
        DontDestroyOnLoad(gameObject);
        bunnies = new GameObject[180];
        for (int i = 0; i < 180; i++) {
            bunnies[i] = Instantiate(bunnyPrefab);
            bunnies[i].GetComponent<BunnyJump>().Startingu();
            bunnies[i].SetActive(false);
            DontDestroyOnLoad(bunnies[i]);
        }
	}
	
	// Update is called once per frame
	void Update () {
	}
}
