// Stand-in for NGUI's UIButton (NGUI not available here).
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public Color defaultColor = Color.white;
}
