/*
 * Moves value toward a target with spring-like smoothing, treating each axis as an angle so that
 * differences wrap at 360 degrees.
 */
using UnityEngine;

public class SpringEulerAngle
{
    public Vector3 value = Vector2.zero;

    private float damp;

    private Vector3 dampValue = Vector2.zero;

    private float frequence = 1;

    public SpringEulerAngle(float damp, float frequence)
    {
        this.damp = damp;
        this.frequence = frequence;
    }
    /// <summary>
    /// value moves first by the previous dampValue, and then dampValue eases toward the offset; for
    /// example, with value 10, target 0, damp 5 and deltaTime 0.1, dampValue goes from 0 to 5, so
    /// on the next frame value drops by 0.5*frequence.
    /// </summary>
    public void Update(float deltaTime, Vector3 target)
    {
        this.value -= this.dampValue * deltaTime * this.frequence;
        this.dampValue = eulerLerp(this.dampValue, this.value - target, deltaTime * this.damp);
    }

    public static Vector3 eulerLerp(Vector3 left, Vector3 right, float t)
    {
        Vector3 v = Vector3.zero;
        v.x = Mathf.LerpAngle(left.x, right.x, t);
        v.y = Mathf.LerpAngle(left.y, right.y, t);
        v.z = Mathf.LerpAngle(left.z, right.z, t);
        return v;
    }
}
