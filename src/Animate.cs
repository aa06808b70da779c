using UnityEngine;

//Changes the spriteRenderer of the gameobject it is attached to in order to animate as an animate spritesheet
public class Animate : MonoBehaviour
{
	public string animationName;
	private Sprite[] animationFrames;
	public float period;
	private float time;
	private SpriteRenderer cR;

	void Awake()
	{

	}

	void Start()
	{
		animationFrames = SpriteManager.GetInstance().spritesArrays[animationName];

		time = 0;
		cR = GetComponent<SpriteRenderer>();
	}

	void Update() {
		time = (time + Time.deltaTime) % period;
		// With period 1 and 4 frames, time 0.6 gives 0.6 / 0.25 = 2.4, which is frame 2.
		int curFrame = (int) (time/(period / animationFrames.Length));
		// Keeps the index below Length if float rounding yields exactly Length.
		curFrame = curFrame % animationFrames.Length;
		cR.sprite = animationFrames[curFrame];
	}
}
