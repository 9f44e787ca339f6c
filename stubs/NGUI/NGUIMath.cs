// Stand-in for the NGUI widget library: its interpolation helpers.
using UnityEngine;

public static class NGUIMath
{
    public static float Lerp(float from, float to, float factor)
    {
        factor = Mathf.Clamp01(factor);
        return from * (1f - factor) + to * factor;
    }

    // Eases out: fast at first, exactly 'to' once t reaches 1; a higher strength settles sooner.
    public static float SpringLerp(float from, float to, float strength, float t)
    {
        return from + (to - from) * Ease(strength, t);
    }

    public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float t)
    {
        return from + (to - from) * Ease(strength, t);
    }

    private static float Ease(float strength, float t)
    {
        if (t <= 0f)
        {
            return 0f;
        }
        if (t >= 1f)
        {
            return 1f;
        }
        return 1f - Mathf.Pow(1f - t, Mathf.Max(strength, 1f));
    }
}
