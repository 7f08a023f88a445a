// Stand-in for NGUI's UISlider (NGUI not available here).
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public float value = 1f;
}
