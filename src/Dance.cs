/*
 * Animates a dancer sprite from a clock that the caller passes to UpdateDance each frame. Start
 * picks the sprite sets for the selected god and seeds the timing state. The first tap in a 0.15 s
 * window shows a single move chosen by the tap's height around the world origin. A second tap
 * inside the window shows a double move, which OneUp through OneDown pick from both taps' heights
 * and sides. Once more than a beat passes without a tap, the idle frames cycle, and every call
 * also pulses the scale on each beat.
 */
using UnityEngine;

public class Dance : MonoBehaviour {
//Dance script for enemy lines
	public Sprite[] animations;
	public Sprite[] moves;
	public Sprite[] doubleMoves;

	/// <summary>
	/// When false, touches are ignored, but the idle animation and the pulse continue.
	/// </summary>
	public bool movable = true;

	public AudioSource timeSource;

	/// <summary>
	/// Clock time of the latest counted tap; it opens the 0.15 s window for a second tap.
	/// </summary>
	float timeOfMove;
	float timeOfMove2;
	/// <summary>
	/// Normalized direction of the first tap in a window, kept so a second tap can pick a double
	/// move.
	/// </summary>
	Vector2 lastTapDirection;
	float beat;
	/// <summary>
	/// Taps counted in the current window: 1 shows a single move and 2 a double.
	/// </summary>
	int touchCount;

	Pause pause;
	Transform cT;
	Vector3 cScale;

	float freq;
	SpriteRenderer cR;

	void Awake(){
	}

	// Use this for initialization
	void Start () {
		cScale = gameObject.GetComponent<Transform>().localScale;
		// The size without the flip: the pulse takes the sign of x from the current scale.
		cScale.x = Mathf.Abs(cScale.x);
		cT = gameObject.transform;

		// Falls back to the AudioSource on the object named "Audio Manager" when none is assigned
		// in the inspector.
		if (timeSource == null)
			timeSource = GameObject.Find ("Audio Manager").GetComponent<AudioSource>();

		// Pause is optional; with none, input is always read and the idle animation always runs.
		if (GameObject.Find ("Pause"))
			pause = GameObject.Find ("Pause").GetComponent<Pause> ();

		// For any other god value, the arrays keep whatever was assigned in the inspector.
		switch (GlobalData.selectedGod){
			case (GlobalData.Gods.RHINO): 
				animations = SpriteManager.GetInstance().spritesArrays["rhino_dance"];
				moves = SpriteManager.GetInstance().spritesArrays["rhino_moves_normal"];
				doubleMoves = SpriteManager.GetInstance().spritesArrays["rhino_moves_double"];
				break; 
			case (GlobalData.Gods.BEAR): 
				animations = SpriteManager.GetInstance().spritesArrays["bear_dance"];
				moves = SpriteManager.GetInstance().spritesArrays["bear_moves_normal"];
				doubleMoves = SpriteManager.GetInstance().spritesArrays["bear_moves_double"];
				break; 
			case (GlobalData.Gods.BULL):
				animations = SpriteManager.GetInstance().spritesArrays["bull_dance"];
				moves = SpriteManager.GetInstance().spritesArrays["bull_moves_normal"];
				doubleMoves = SpriteManager.GetInstance().spritesArrays["bull_moves_double"];
				break;
		}
		cR = GetComponent<SpriteRenderer>();
		cR.sprite = animations[0];

		beat = GlobalData.beat;
		touchCount = 0;
		// Starting one beat in the past makes diff equal to beat at time 0, so the idle cycle
		// takes over as soon as time moves past zero, without waiting for a tap.
		timeOfMove = -beat;
		freq = 1f / timeSource.clip.frequency;
	}

	//Sub function for flipping sprite horizontally
	Vector3 SetScale(Vector3 scale, bool right){
		//If direction is the same
		if ((right && scale.x > 0f) ||
			(!right && scale.x < 0f)){
			// Flips only when the sign disagrees, so right ends with x negative and left with x
			// positive; an x of zero is left as it is.
			scale.x = -scale.x;
		}
		return scale;
	}

	//Sub functions for handling cases for doubles handling the positions
	int OneDown(float d1, float d2, bool r1, bool r2){
		// Called when the current tap points down. d2, the previous tap's vertical component,
		// picks an index into doubleMoves using the same band cut-offs as UpdateDance. When the
		// previous tap is straight up or down, no side applies, so the facing flips at random.
		int i;
		Vector3 scale = cR.transform.localScale;

		bool move = false;
		if (d2 > 0.75f){
			i = 4;
			move = true;
		}
		else if (d2 > 0.25f){
			i = 11;
			scale = SetScale (scale, r2);
		}
		else if (d2 > -0.25f){
			i = 16;
			scale = SetScale (scale, r2);
		}
		else if (d2 > -0.75f){
			i = 19;
			scale = SetScale (scale, r2);
		}
		else {
			i = 20;
			move = true;
		}
		if (move){
			// With int arguments Random.Range excludes 2, so this flips half the time.
			if (Random.Range (0, 2) < 1){
				scale.x = -scale.x;
			}
		}
		cR.transform.localScale = scale;
		return i;
	}

	int OneSideDown(float d1, float d2, bool r1, bool r2){
		// For a current tap low to one side. Taps on the same side face that side. With mixed
		// sides, most bands face the current tap (r1), and the lower side band flips at random.
		int i;
		Vector3 scale = cR.transform.localScale;

		bool move = false;
		if (d2 > 0.75f){
			i = 3;
			scale = SetScale (scale, r1);	
		}
		else if (d2 > 0.25f){
			if (r1 == r2){
				i = 9;
				scale = SetScale (scale, r2);
			}
			else 
			{
				i = 10;
				scale = SetScale (scale, r1);
			}
		}
		else if (d2 > -0.25f){
			if (r1 == r2){
				i = 14;
				scale = SetScale (scale, r2);
			}
			else 
			{
				i = 15;
				scale = SetScale(scale, r1);
			}
			
		}
		else if (d2 > -0.75f){
			if (r1 == r2){
				i = 17;
				scale = SetScale (scale, r2);
			}
			else 
			{
				i = 18;
				move = true;
			}
			
		}
		else{
			i = 19;
			scale = SetScale (scale, r1);
		}
		if (move){
			if (Random.Range (0, 2) < 1){
				scale.x = -scale.x;
			}
		}
		cR.transform.localScale = scale;
		return i;
	}

	int OneSide(float d1, float d2, bool r1, bool r2){
		// For a roughly level current tap. With mixed sides, the upper bands face the current tap,
		// a level previous tap flips at random, and the lower side band faces the previous tap.
		int i;
		Vector3 scale = cR.transform.localScale;
		bool move = false;

		if (d2 > 0.75f){
			i = 2;
			scale = SetScale (scale, r1);	
		}
		else if (d2 > 0.25f){
			if (r1 == r2){
				i = 7;
				scale = SetScale (scale, r2);
			}
			else 
			{
				i = 8;
				scale = SetScale (scale, r1);
			}
		}
		else if (d2 > -0.25f){
			if (r1 == r2){
				i = 12;
				scale = SetScale (scale, r2);
			}
			else 
			{
				i = 13;
				move = true;
			}
			
		}
		else if (d2 > -0.75f){
			if (r1 == r2){
				i = 14;
				scale = SetScale (scale, r2);
			}
			else 
			{
				i = 15;
				scale = SetScale(scale, r2);
			}
			
		}
		else{
			i = 16;
			scale = SetScale (scale, r1);
		}
		if (move){
			if (Random.Range (0, 2) < 1){
				scale.x = -scale.x;
			}
		}
		cR.transform.localScale = scale;
		return i;
	}

	int OneSideUp(float d1, float d2, bool r1, bool r2){
		// For a current tap high to one side. With mixed sides, the upper side band flips at
		// random and the level and lower side bands face the previous tap (r2).
		int i;
		Vector3 scale = cR.transform.localScale;
		bool move = false;

		if (d2 > 0.75f){
			i = 1;
			scale = SetScale (scale, r1);	
		}
		else if (d2 > 0.25f){
			if (r1 == r2){
				i = 5;
				scale = SetScale (scale, r2);
			}
			else 
			{
				i = 6;
				move = true;
			}
			
		}
		else if (d2 > -0.25f){
			if (r1 == r2){
				i = 7;
				scale = SetScale (scale, r2);
			}
			else 
			{
				i = 8;
				scale = SetScale (scale, r2);
			}
			
		}
		else if (d2 > -0.75f){
			if (r1 == r2){
				i = 9;
				scale = SetScale (scale, r2);
			}
			else 
			{
				i = 10;
				scale = SetScale(scale, r2);
			}
			
		}
		else{
			i = 11;
			scale = SetScale (scale, r1);
		}
		if (move){
			if (Random.Range (0, 2) < 1){
				scale.x = -scale.x;
			}
		}
		cR.transform.localScale = scale;
		return i;
	}

	int OneUp(float d1, float d2, bool r1, bool r2){
		// Returns 0 to 4 for a straight-up current tap; for example, d2 = 0.5 gives 1 and faces
		// the previous tap's side.
		int i;
		Vector3 scale = cR.transform.localScale;
		bool move = false;

		if (d2 > 0.75f){
			i = 0;
			move = true;
		}
		else if (d2 > 0.25f){
			i = 1;
			scale = SetScale (scale, r2);
		}
		else if (d2 > -0.25f){
			i = 2;
			scale = SetScale (scale, r2);
		}
		else if (d2 > -0.75f){
			i = 3;
			scale = SetScale (scale, r2);
		}
		else {
			i = 4;
			move = true;
		}
		if (move){
			if (Random.Range (0, 2) < 1){
				scale.x = -scale.x;
			}
		}
		cR.transform.localScale = scale;
		return i;
	}

	/// <summary>
	/// time is compared against the 0.15 s window, the beat and the idle frame length, so every
	/// call must pass seconds on the same clock.
	/// </summary>
	public void UpdateDance (float time) {
		if (Input.touchCount > 0 && movable) {
			if (((pause) && !pause.unpauseInputBlock) || (!pause)){
				for (int i = 0; i < Input.touchCount; i++) {
					// Once two taps are counted and the window is still open, the remaining
					// touches this frame are skipped.
					if (touchCount >= 2 && !(time - timeOfMove > 0.15f))
					    break;
					//Handle input
					Touch touch = Input.GetTouch (i);
					if (touch.phase != TouchPhase.Began)
						continue;
								
					// A tap more than 0.15 s after the last one starts a new window and counts as
					// a first tap.
					if (time - timeOfMove > 0.15f) {
						touchCount = 0;
					}
							
					if (touchCount == 1)
					    timeOfMove2 = timeOfMove;
					timeOfMove = time;
					touchCount++;

					if (touchCount == 1){
						//Input Interpretation ---------

						Vector3 pos = Camera.main.ScreenToWorldPoint((touch.position));
						// Dropping z measures the direction in the XY plane from the world origin.
						pos.z = 0;
						Vector3 direction = pos.normalized;
						float v = Vector3.Dot(direction, new Vector3(0, 1, 0));
						// v spans -1 to 1 and maps to 0 to 4, so p is 0 straight up, 2 level and 4
						// straight down; moves needs five sprites.
						v = (v + 1) * 2;
                        int p = 4 - Mathf.RoundToInt(v);

                        cR.sprite = moves[p];
						Vector3 scale = cR.transform.localScale;
						// A tap to the right leaves x negative and a tap to the left leaves it
						// positive, the same as SetScale does for doubles.
						if ((pos.x > 0f && scale.x > 0f) ||
							(pos.x < 0f && scale.x < 0f)){
							scale.x = -scale.x;
							cR.transform.localScale = scale;
						}
						lastTapDirection = direction;
					}
					else{
						//double
						Vector3 pos = Camera.main.ScreenToWorldPoint((touch.position));
						pos.z = 0;
						Vector3 direction = pos.normalized;

						Vector3 prevDir = lastTapDirection;

						float v1 = Vector3.Dot(direction, new Vector3(0, 1, 0));
						float v2 = Vector3.Dot(prevDir, new Vector3(0, 1, 0));

						bool rf1 = (direction.x) > 0f;
						bool rf2 = (prevDir.x) > 0f;

						// Bands follow the current tap's vertical component; the chosen helper
						// also sets the facing, and its result indexes doubleMoves, which needs 21
						// sprites (indices 0 to 20).
						int k = 0;
						if (v1 > 0.75f){
							k = OneUp (v1, v2, rf1, rf2);
						}
						else if (v1 > 0.25f){
							k = OneSideUp (v1, v2, rf1, rf2);
						}
						else if (v1 > -0.25f){
							k = OneSide(v1, v2, rf1, rf2);
						}
						else if (v1 > -0.75f){
							k = OneSideDown(v1, v2, rf1, rf2);
						}
						else{
							k = OneDown(v1, v2, rf1, rf2);
						}

                        cR.sprite = doubleMoves[k];
					}		
				}
			}
		}
		if ((!pause) || !pause.paused){
		// If time runs backwards, for example when the clock restarts, the last tap is pushed a
		// beat back so idle resumes at once.
		if (time < timeOfMove) {
			timeOfMove = -beat;
		}
		float diff = time - timeOfMove;
		if (diff > beat){
			// Each frame lasts 2·beat/length, so one cycle spans two beats; with beat 0.5 and 8
			// frames each lasts 0.125 s, and time 1.3 shows frame 10 % 8 = 2.
			int j = (int)(time / (2f * beat / animations.Length));
			j %= animations.Length;
			cR.sprite = animations[j];

		}
	}

		// Factor 1 + 0.8·2^(-13·phase) is 1.8 on the beat, about 1.33 at 0.1 s after it, and eases
		// toward 1; it runs even while paused.
		float bScale = time % beat;
		float sin = (1f + 0.8f * (Mathf.Pow (2, -13f * bScale)));
		Transform trans = cT;
        if (trans.localScale.x > 0)
			trans.localScale = new Vector3(cScale.x * sin, cScale.y * sin, cScale.z * sin);
		else
			trans.localScale = new Vector3(-cScale.x * sin, cScale.y * sin, cScale.z * sin);
	}
}
