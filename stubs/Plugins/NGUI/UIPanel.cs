// Stand-in for NGUI's UIPanel (NGUI not available here).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public int depth;
}
