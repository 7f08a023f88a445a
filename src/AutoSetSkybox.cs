/*
 * Holds six serialized UITexture slots, one per direction; with ExecuteInEditMode, Start and Reset
 * also run in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AutoSetSkybox : MonoBehaviour
{
    [SerializeField]
    private UITexture _front;
    [SerializeField]
    private UITexture _back;
    [SerializeField]
    private UITexture _left;
    [SerializeField]
    private UITexture _right;
    [SerializeField]
    private UITexture _up;
    [SerializeField]
    private UITexture _down;
    private void Start()
    {

    }
    /// <summary>
    /// Unity calls Reset when the component is added or reset in the Inspector; it reruns Start.
    /// </summary>
    private void Reset()
    {
        Start();
    }
}
