/*
 * Drives one bunny that hops from a point on an ellipse toward the centre in time with the beat.
 * Startingu creates its particle object and loads sprites. The caller then fills the public fields
 * and calls Init before each use, and calls UpdateJump every frame with the song time. An on-beat
 * touch on the bunny starts a short death, after which it bursts into particles and deactivates. A
 * bunny left alive plays a kill animation ending at endTime and can raise the caller's killer
 * flag.
 */
using UnityEngine;

public class BunnyJump : MonoBehaviour
{
    Sprite[] animationFrames;
    Sprite[] killFrames;
    Sprite standingSprite;
    Sprite[] deathFrames;

    public float startTime;
    float endTime;

    Vector3 initialPosition;
    public Vector3 velocity;

    Vector3 cScale;

    public Color color;

    public float angle = -1;

    public float beat;

    public float expectedBunnyLifetime;

    public bool isDying;

    /// <summary>
    /// Flattens vertical distances for the spawn ellipse.
    /// </summary>
    const float ELLIPSE_RATIO = 0.50582147f;
    const float EXPLOSION_MAXIMUM_RADIUS = 1.2f;
    const float BUNNY_DEATH_ANIMATION_DURATION = 0.03f;
    const float BUNNY_KILL_ANIMATION_DURATION = 0.6f;

    public GameObject bloodParticles;

    public float wiggleSpace;

    public bool velocityMod = true;

    public GodDeath god;

    SpriteRenderer cR;
    Transform cT;
   
    ParticleSystem deathPS;
    GameObject deathPart;
    public Transform parentTransform;

    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
        // Awake runs before Startingu assigns deathPart, which then keeps it itself.
        if (deathPart)
            DontDestroyOnLoad(deathPart);
    }

    /// <summary>
    /// The angle is in radians and measured from the top: angle 0 gives (0, 0.5058 times radius),
    /// and pi/2 gives (radius, 0).
    /// </summary>
    Vector2 PositionFromAngle(float angle, float radius)
    {
        return new Vector2(Mathf.Sin(angle) * radius, Mathf.Cos(angle) * radius * ELLIPSE_RATIO);
    }
    public void Startingu()
    {
        deathPart = Instantiate(bloodParticles);
        deathPS = deathPart.GetComponent<ParticleSystem>();
        deathPart.SetActive(false);
        DontDestroyOnLoad(deathPart);
    
        standingSprite = SpriteManager.GetInstance().sprites["bunny_stand"];
        animationFrames = SpriteManager.GetInstance().spritesArrays["bunny_jump"];
        deathFrames = SpriteManager.GetInstance().spritesArrays["bunny_death"];
        killFrames = SpriteManager.GetInstance().spritesArrays["bunny_kill"];
    }
    public void Init()
    {
        transform.parent = parentTransform;
        endTime = startTime + expectedBunnyLifetime;

        float distanceMultiplier = 1.4f;

        float finalAngle = angle;

        // -1 means no fixed angle was given, so one comes from AngleGenerator.
        if (angle == -1)
        {
            finalAngle = AngleGenerator.GetAngle();
        }
            
        Vector2 direction = PositionFromAngle(finalAngle, 7f);
        
        // The factor is 5/7, so the bunny heads for the centre at 5/7 of its start distance per
        // second. velocityMod scales that by 0.48/beat, and the result is then divided by 1.4.
        velocity = -direction * 0.71428573f;
        if (velocityMod)
        {
            velocity *= 0.48f / beat;
        }
        velocity /= distanceMultiplier;
        initialPosition = direction;
        initialPosition.z = 0;
        cR = GetComponent<SpriteRenderer>();
        cR.sprite = null;
        
        cR.sortingOrder = 5;
        cR.color = color;
        isDying = false;
        cT = GetComponent<Transform>();
        // Rest scale is taken here; UpdateJump multiplies it by the beat pulse.
        cScale = cT.localScale;

        // Bunnies starting below the centre draw at order 7, in front of those above at order 5.
        if (direction.y < 0){
            cR.sortingOrder = 7;
        }

        // Clears particles left over from this bunny's previous use.
        deathPart.SetActive(false);
        deathPS.Stop();
    }

    /// <summary>
    /// Removes half a beat for each whole beat passed, so only hopping time counts. With beat 0.5
    /// and time 1.1: 1.1 - 2 × 0.25 = 0.6.
    /// </summary>
    float LinearTimeFromJumpTime(float time, float beat)
    {
        return time - (uint)(time / beat) * (beat / 2.0f);
    }

    /// <summary>
    /// Negative when checkedPosition is inside the ellipse. The direction is unsquashed by the
    /// ratio, placed on the circle of ellipseRadius and squashed back, and that boundary length is
    /// taken from the real distance. With ratio 1 and radius 1.2, a point 1 away gives -0.2.
    /// </summary>
    float DistanceFromEllipse(Vector3 ellipsePosition, float ellipseRadius, float ellipseRatio, Vector3 checkedPosition)
    {
        // Get vector
        Vector3 distanceVector = checkedPosition - ellipsePosition;

        // Get distance
        float distance = distanceVector.magnitude;

        distanceVector.y /= ellipseRatio;

        // Normalize it
        Vector2 ellipsePoint = distanceVector.normalized;

        // Get ellipse point
        ellipsePoint *= ellipseRadius;
        ellipsePoint.y *= ellipseRatio;

        float ellipsePointDistance = ellipsePoint.magnitude;

        return distance - ellipsePointDistance;
    }

    /// <summary>
    /// Checks if a bunny collides with an explosion.
    /// </summary>
    /// <param name="explosionPosition">Position of the explosion in 3D space.</param>
    /// <param name="bunnyPosition">Position of the bunny at the given moment.</param>
    /// <returns>Returns true if the given bunny collides with the explosion, false otherwise.</returns>
    bool CheckBunnyExplosionCollision(Vector3 explosionPosition, Vector3 bunnyPosition)
    {
        // Touches within 0.3 of the centre use a smaller 0.5 radius.
        float explosionRadius = EXPLOSION_MAXIMUM_RADIUS;
        if (explosionPosition.magnitude < 0.3f){
            explosionRadius = 0.5f;
        }
        bool isColliding = false;

        float collisionAmount = DistanceFromEllipse(explosionPosition, explosionRadius, 0.85989654f, bunnyPosition);

        if (collisionAmount <= 0)
        {
            isColliding = true;
        }

        return isColliding;
    }

    Vector3 positionFromTime(float time, float beat)
    {
        Vector3 result = initialPosition;

        // Cap bunny arrival time
        time = Mathf.Clamp(time, 0.0f, endTime);

        // Cap bunny death animation time, if god has to die
        float godDeathTime = god.timeOfDeath;
        if (godDeathTime > 0 && time > godDeathTime)
        {
            time = Mathf.Clamp(time, 0.0f, godDeathTime);
        }

        // Passed time since bunny spawn
        float lifeTime = Mathf.Clamp(time - startTime, 0, endTime);

        // In the second half of each beat, lifeTime is held back by the time spent there, so the
        // bunny stands still. In the first half it rises along a 0.25 sine arc, highest at a
        // quarter beat.
        float fraction = time % beat;
        if (fraction > beat / 2.0f)
        {
            lifeTime -= fraction - beat / 2.0f;
        }
        else
        {
            result.y += 0.25f * Mathf.Sin(Mathf.PI * (fraction / (beat / 2.0f)));
        }

        float linearTime = LinearTimeFromJumpTime(lifeTime, beat);

        result += velocity * linearTime;

        return result;
    }

    public bool UpdateJump(float time, ref bool killer, Vector3[] touches, int touchCount, bool inputEnabled = true)
    {
        float godDeathTime = god.timeOfDeath;
        bool becameInactive = false;

        // Abort if the bunny has not arrived yet
        if (time < startTime || godDeathTime > 0.0f && startTime > godDeathTime)
        {
            // Returning false leaves the bunny active and unchanged this frame.
            return false;
        }

        Vector3 result = positionFromTime(time, beat);

        // Check if the bunny is colliding with any explosion and is not on beat
        if (inputEnabled && !isDying && touchCount > 0 && (time - (endTime - BUNNY_KILL_ANIMATION_DURATION)) < 0.1f)
        {
            for (int i = 0; i < touchCount; i++)
            {
                Vector3 position = touches[i];
                position.z = initialPosition.z;
                bool isOnBeat = BeatMaster.IsOnBeat(time, beat, wiggleSpace);
                if (CheckBunnyExplosionCollision(position, result) && isOnBeat)
                {
                    // Start BC KO animation
                    isDying = true;
                    // Moving endTime starts the death animation on this frame, with
                    // timeInDeathAnimation at 0, and ends it 0.03 s later.
                    endTime = time + BUNNY_DEATH_ANIMATION_DURATION;
                }
            }
        }

        float fraction = time % beat;
        // Display the correct animation frame
        float timeInBunnyBeat = fraction;

        if (timeInBunnyBeat >= beat / 2.0f)
        {
            // Standing
            cR.sprite = standingSprite;
        }
        else
        {
            // Hop frames share the first half beat: with beat 0.5 and N frames, each frame lasts
            // 0.25/N s, counted from absolute time.
            int index = (int)(time / (beat / 2.0f / animationFrames.Length));
            // Set the animation frame
            index %= animationFrames.Length;

            cR.sprite = animationFrames[index];
        }

        // Dead bunnies code

        float timeInDeathAnimation = time - (endTime - BUNNY_DEATH_ANIMATION_DURATION);

        // After the god's death, outside tutorials, this value starts above the death duration, so
        // the bunny bursts at once.
        if (godDeathTime > 0 && time > godDeathTime && !god.tutorial)
        {
            timeInDeathAnimation = time - godDeathTime + BUNNY_DEATH_ANIMATION_DURATION;
            isDying = true;
        }
        else if (!isDying)
        {
            float timeInBunnyKillAnimation = time - (endTime - BUNNY_KILL_ANIMATION_DURATION);
            if (timeInBunnyKillAnimation > 0 && timeInBunnyKillAnimation <= BUNNY_KILL_ANIMATION_DURATION)
            {
                float animationPart = BUNNY_KILL_ANIMATION_DURATION / killFrames.Length;
                // The frame count covers the whole 0.6 s window; at its very end the last frame
                // stays.
                int killIndex = (int)Mathf.Min(Mathf.FloorToInt(timeInBunnyKillAnimation / animationPart), killFrames.Length - 1);
                              
                // Set the animation frame
                cR.sprite = killFrames[killIndex];
                // The bunny is lifted along a 1.5-unit sine arc, highest halfway through the kill
                // window.
                result.y += 1.5f * Mathf.Sin(Mathf.PI * (timeInBunnyKillAnimation / BUNNY_KILL_ANIMATION_DURATION));
                // killer is raised only from frame 18 on, and only while no god death time is set.
                if (killIndex >= 18 && godDeathTime == 0.0f)
                {
                    killer = true;
                }
            }
        }
        if (isDying && timeInDeathAnimation > 0)
        {
            if (timeInDeathAnimation >= BUNNY_DEATH_ANIMATION_DURATION)
            {
                deathPart.SetActive(true);
                // Particles appear 0.5 above and 2 behind the bunny, tilted 329 degrees about x
                // and tinted in the bunny's colour.
                deathPart.transform.position = result + new Vector3(0, 0.5f, 2);
                deathPart.transform.rotation = Quaternion.AngleAxis(329, new Vector3(1,0,0));
                deathPS.startColor = color;
                DontDestroyOnLoad(deathPart);

                // Only this frame returns true.
                gameObject.SetActive(false);

                // Inactive now
                becameInactive = true;
            }
            else
            {
                float animationPart = BUNNY_DEATH_ANIMATION_DURATION / deathFrames.Length;
                int deathIndex = Mathf.FloorToInt(timeInDeathAnimation / animationPart);

                // Set the animation frame
                cR.sprite = deathFrames[deathIndex];
            }
        }

        // Set color

        cT.localPosition = result;

        // The beat phase, scaled to 0–0.9, sets the colour mix: at the beat start the sprite is
        // 10% its colour and 90% white, and at the end it is 100% its colour.
        timeInBunnyBeat /= beat;

        timeInBunnyBeat *= 0.9f;
        cR.color = (color * (0.1f + timeInBunnyBeat) + Color.white * (0.9f - timeInBunnyBeat));

        // Pulse on each beat: scale is 2.5 at fraction 0 and about 1.61 at fraction 0.1.
        float scale = 1 + 1.5f * Mathf.Pow(2, -13 * fraction);

        if (cT.localScale.x > 0)
        {
            cT.localScale = new Vector3(cScale.x * scale, cScale.y * scale, cScale.z * scale);
        }
        else
        {
            cT.localScale = new Vector3(-cScale.x * scale, cScale.y * scale, cScale.z * scale);
        }
        
        return becameInactive;
    }
}
