// Stand-in for the NGUI widget library: tweens that move a value from 'from' to 'to' over 'duration' seconds of unscaled time.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;

    private float _factor;

    public void ResetToBeginning()
    {
        _factor = 0f;
        Sample(0f);
    }

    public void PlayForward()
    {
        enabled = true;
    }

    private void Update()
    {
        _factor = duration > 0f ? Mathf.Clamp01(_factor + Time.unscaledDeltaTime / duration) : 1f;
        Sample(_factor);
        if (_factor >= 1f)
        {
            // Stops after one pass. The real NGUI tweener can also loop or ping-pong, and it calls
            // its onFinished handlers at the end.
            enabled = false;
        }
    }

    protected abstract void Sample(float factor);
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void Sample(float factor)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.alpha = Mathf.Lerp(from, to, factor);
        }
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void Sample(float factor)
    {
        transform.localScale = Vector3.Lerp(from, to, factor);
    }
}
