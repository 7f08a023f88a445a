// Stand-in for NGUI's UIInput (NGUI not available here).
using UnityEngine;

public class UIInput : MonoBehaviour
{
    // The label that shows the value; its text in the layout is the hint shown while the value is empty.
    public UILabel label;

    [SerializeField]
    private string mValue = "";

    [System.NonSerialized]
    private string mDefaultText = "";

    public string value
    {
        get { return mValue; }
        set
        {
            mValue = value ?? "";
            UpdateLabel();
        }
    }

    void Awake()
    {
        if (label != null)
            mDefaultText = label.text;
        if (!string.IsNullOrEmpty(mValue))
            UpdateLabel();
    }

    private void UpdateLabel()
    {
        if (label != null)
            label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
    }
}
