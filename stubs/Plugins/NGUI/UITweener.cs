// Stand-in for NGUI's UITweener, the base of the tweens (NGUI not available here).
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;

    [System.NonSerialized]
    private float mFactor;
    [System.NonSerialized]
    private float mDirection = 1f;

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    // Plays from where the tween is towards its end (forward) or its beginning (reverse).
    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        enabled = true;
    }

    // While enabled the tween moves by deltaTime / duration a frame and stops (disables itself) at the end.
    protected void Update()
    {
        mFactor += duration > 0f ? mDirection * Time.deltaTime / duration : mDirection;
        mFactor = Mathf.Clamp01(mFactor);
        OnUpdate(mFactor);
        if ((mDirection > 0f && mFactor >= 1f) || (mDirection < 0f && mFactor <= 0f))
            enabled = false;
    }

    protected abstract void OnUpdate(float factor);
}
