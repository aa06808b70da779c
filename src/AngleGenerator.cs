/*
 * Picks random angles in radians that stay at least 45 degrees from the two most recently returned
 * angles. GetAngle draws candidates until one clears both stored angles, then writes it into a
 * two-slot ring, replacing the older entry.
 */
using UnityEngine;

public static class AngleGenerator
{
    const float SPAWN_ANGLE_MINIMAL_DISTANCE = 45*Mathf.Deg2Rad;
    const float TOP_THRESHOLD = 45;
    const float TOP_THRESHOLD_RAD = TOP_THRESHOLD*Mathf.Deg2Rad;
    const float EFFECTIVE_RADIUS = 270;
    
    /// <summary>
    /// Both slots start at 0, so the first draws also reject angles within 45 degrees of 0.
    /// </summary>
    static float[] usedAngles = new float[2];
    static uint pointer = 0;
    
    static float AngularDistance(float alpha, float beta)
    {
        float phi = Mathf.Abs(alpha - beta);
        // Folds differences over pi onto the shorter way round, e.g. 350 vs 10 degrees gives 20
        // degrees.
        return phi > Mathf.PI ? 2 * Mathf.PI - phi : phi;
    }
    
    public static float GetAngle()
    {
        float gamma = 0;
        bool retry = true;
        uint attempts = 0;
        while (retry)
        {
            retry = false;
            // Results fall in [45, 405) degrees and are not wrapped into one turn.
            gamma = Random.Range(0f,1f) * Mathf.PI * 2 + TOP_THRESHOLD_RAD;
            for(uint i=0; i<2;++i)
            {
                if(AngularDistance(gamma, usedAngles[i]) < SPAWN_ANGLE_MINIMAL_DISTANCE)
                {
                    retry = true;
                    break; //outer for
                }
            }
            attempts++;
        }
        usedAngles[pointer] = gamma;
        pointer = (pointer = pointer+1) % 2;
        return gamma;
    }
}
