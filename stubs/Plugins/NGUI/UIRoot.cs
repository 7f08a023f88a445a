// Stand-in for NGUI's UIRoot (NGUI not available here).
using UnityEngine;

public class UIRoot : MonoBehaviour
{
}
