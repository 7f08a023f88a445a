// Stand-in for NGUI's UIToggle (NGUI not available here).
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    // The enabled toggles; a group's radio behaviour works among these.
    private static List<UIToggle> list = new List<UIToggle>();

    // The toggle whose onChange delegates are running.
    public static UIToggle current;

    // Non-zero: the toggles of the same group act as radio buttons.
    public int group;
    public bool startsActive;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    // Runtime state, not serialized (a clone starts afresh).
    [System.NonSerialized]
    private bool mIsActive = true;
    [System.NonSerialized]
    private bool mStarted;

    // Before Start the value is only remembered; Start applies it. In a group a toggle that is on
    // cannot be set off directly: turning another one on does that.
    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted)
                startsActive = value;
            else if (group == 0 || value)
                Set(value);
        }
    }

    void OnEnable()
    {
        list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }

    void Start()
    {
        if (mStarted)
            return;
        mIsActive = !startsActive;
        mStarted = true;
        Set(startsActive);
    }

    void OnClick()
    {
        if (enabled && UICamera.currentTouchID != -2)
            value = !value;
    }

    private void Set(bool state)
    {
        if (!mStarted)
        {
            mIsActive = state;
            startsActive = state;
        }
        else if (mIsActive != state)
        {
            if (group != 0 && state)
            {
                foreach (UIToggle other in list.ToArray())
                {
                    if (other != this && other != null && other.group == group)
                        other.Set(false);
                }
            }

            mIsActive = state;

            // As in NGUI, a change made inside another toggle's callbacks does not run its own.
            if (current == null)
            {
                current = this;
                EventDelegate.Execute(onChange);
                current = null;
            }
        }
    }
}
