/*
 * Turns an elapsed time into an eased value between two endpoints, both for single floats and per
 * component for Vector2 and Vector3. Each changeX method computes the change as to minus from. It
 * then dispatches on EaseType to one of three formulas, each taking time t, start b, change c and
 * duration d. The transition components call these every frame with their running clock and
 * duration.
 */
using UnityEngine;

public static class Easing
{
    /// <summary>
    /// All three curves return from when t is 0 and to when t equals d. An EaseType outside the
    /// three cases returns 0.
    /// </summary>
    public static float changeValue(float from, float to, float t, float d, EaseType type)
    {
        float change = to - from;
        switch(type)
        {
            case EaseType.Linear:
                return Linear(t, from, change, d);
            case EaseType.EaseInQuad:
                return EaseInQuad(t, from, change, d);
            case EaseType.EaseOutQuad:
                return EaseOutQuad(t, from, change, d);
        }
        return 0;
    }

    public static Vector2 changeVector2(Vector2 from, Vector2 to, float t, float d, EaseType type)
    {
        float changeX = to.x - from.x;
        float changeY = to.y - from.y;
        float x, y;
        switch (type)
        {
            case EaseType.Linear:
                x = Linear(t, from.x, changeX, d);
                y = Linear(t, from.y, changeY, d);
                break;
            case EaseType.EaseInQuad:
                x = EaseInQuad(t, from.x, changeX, d);
                y = EaseInQuad(t, from.y, changeY, d);
                break;
            case EaseType.EaseOutQuad:
                x = EaseOutQuad(t, from.x, changeX, d);
                y = EaseOutQuad(t, from.y, changeY, d);
                break;
            default:
                x = 0;
                y = 0;
                break;
        }
        return new Vector2(x, y);
    }

    public static Vector3 changeVector3(Vector3 from, Vector3 to, float t, float d, EaseType type)
    {
        float changeX = to.x - from.x;
        float changeY = to.y - from.y;
        float changeZ = to.z - from.z;
        float x, y, z;
        switch (type)
        {
            case EaseType.Linear:
                x = Linear(t, from.x, changeX, d);
                y = Linear(t, from.y, changeY, d);
                z = Linear(t, from.z, changeZ, d);
                break;
            case EaseType.EaseInQuad:
                x = EaseInQuad(t, from.x, changeX, d);
                y = EaseInQuad(t, from.y, changeY, d);
                z = EaseInQuad(t, from.z, changeZ, d);
                break;
            case EaseType.EaseOutQuad:
                x = EaseOutQuad(t, from.x, changeX, d);
                y = EaseOutQuad(t, from.y, changeY, d);
                z = EaseOutQuad(t, from.z, changeZ, d);
                break;
            default:
                x = 0;
                y = 0;
                z = 0;
                break;
        }
        return new Vector3(x, y, z);
    }

    #region Formulas from easings.net
    /// <summary>
    /// Straight-line interpolation: t = 0.5, b = 0, c = 10, d = 1 gives 5.
    /// </summary>
    public static float Linear(float t, float b, float c, float d)
    {
        return c * t / d + b;
    }

    public static float EaseInQuad(float t, float b, float c, float d)
    {
        // Normalising t to 0..1 first makes the curve independent of the duration. With t = 0.5 of
        // d = 1 and c = 10, 10 * 0.25 gives 2.5, so the value starts slow.
        t /= d;

        return c * t * t + b;
    }

    public static float EaseOutQuad(float t, float b, float c, float d)
    {
        t /= d;

        // Mirror of EaseInQuad: with t = 0.5 and c = 10, -10 * 0.5 * (0.5 - 2) gives 7.5, so the
        // value starts fast and settles at b + c when t reaches d. A t past d is still computed;
        // the callers snap to the endpoint afterwards.
        return -c * t * (t - 2f) + b;
    }
    #endregion
}
