/*
 * Lets the user edit a floor surface's material by touch: a drag shifts its texture offset, a
 * pinch scales it, and a tap turns it by 45, each only when the matching flag and AppConfig mode
 * are on and the main camera's ray hits this object. While AppConfig marks this transform as the
 * area to show, it blinks a red highlight for a few cycles and then clears that AppConfig
 * selection itself. All edits go to sharedMaterial, so every renderer using the same material
 * changes too.
 */
using UnityEngine;

namespace com.quavalia.fenmero
{
    public class PavingAreaController : MonoBehaviour
    {
        private Vector2 _lastHitUV;
        private Renderer _renderer;
        private Transform _transform;
        [SerializeField]
        private bool _enableOffset;
        [SerializeField]
        private bool _enableScale;
        [SerializeField]
        private bool _enableRotation;
        /// <summary>
        /// Blink timing in frames, used by OnHightlightFlashing.
        /// </summary>
        private const int timeCount = 3;
        private const int ShowHightlightInterval = 20;
        private const int ShowDrakInterval = 30;
        private bool _isHighlight;
        private int _currentTimeCount;
        private int _current;
        /// <summary>
        /// Bounds for the material's global scale; a pinch step that would leave 0.1..1 is dropped
        /// whole.
        /// </summary>
        private float _maxScale = 1f;
        private float _minScale = .1f;

        public bool SupportOffset
        {
            get { return _enableOffset; }
        }

        public bool SupportScale
        {
            get { return _enableScale; }
        }

        public bool SupportRotation
        {
            get { return _enableRotation; }
        }

        private void Start()
        {
            _transform = transform;
            _renderer = _transform.GetComponent<Renderer>();
        }

        private void LateUpdate()
        {
            //用户点击高亮显示
            if (AppConfig.IsEnableMoveAreaShow && AppConfig.CurrentAreaTransform == _transform)
            {
                DebugLog.Log(" PavingAreaController -》LateUpdate -》name = " + _transform.name);
                OnHightlightFlashing();
            }
            else
            {
                // Once deselected, a material left highlighted mid-blink is set back to white and
                // the cycle count restarts for the next selection.
                if (_isHighlight)
                {
                    _DrakTransform();
                }
                _currentTimeCount = 0;
            }
            // While the camera auto-rotates, no tile editing happens.
            if (AppConfig.IsAutoRotateCamera)
            {
                return;
            }

            // Touch start, drag and pinch are checked in that order, so at most one runs per
            // frame; rotation mode is checked only when offset mode is off.
            if (AppConfig.IsEnableTileOffset)
            {
                if (TouchManager.IsSingleTouchBegan && _enableOffset)
                {
                    _OnMoveBegan();
                }
                else if (TouchManager.IsSingleTouchMoved && _enableOffset)
                {
                    _OnMoved();
                }
                else if (TouchManager.HasScale && _enableScale)
                {
                    DebugLog.Log("Paving Area Controller LateUpdate()");
                    _OnScale();
                }
            }
            else if (AppConfig.IsEnableTileRotation && TouchManager.IsSingleTouchBegan && _enableRotation)
            {
                // A tap that hits this object adds 45 to its material's global rotation.
                RaycastHit? hit = _GetMainCameraRaycastHit();
                if (hit != null && hit.HasValue)
                {
                    if (hit.Value.transform == _transform)
                    {
                        ShaderUtility.AddToGlobalRotation(_renderer.sharedMaterial, 45);
                    }
                }
            }
        }

        /// <summary>
        /// Each preset sets all three flags, so the last one called wins; LateUpdate reads the
        /// flags every frame.
        /// </summary>
        public void OnlySupportScale()
        {
            _enableScale = true;
            _enableOffset = false;
            _enableRotation = false;
        }

        public void OnlySupportOffset()
        {
            _enableScale = false;
            _enableOffset = true;
            _enableRotation = false;
        }

        public void OnlySupportRotation()
        {
            _enableScale = false;
            _enableOffset = false;
            _enableRotation = true;
        }

        public void SupportOffsetAndScale()
        {
            _enableScale = true;
            _enableOffset = true;
            _enableRotation = false;
        }

        public void SupportOffsetAndRotation()
        {
            _enableScale = false;
            _enableOffset = true;
            _enableRotation = true;
        }

        public void SupportRST()
        {
            _enableScale = true;
            _enableOffset = true;
            _enableRotation = true;
        }
        //以下为真正的逻辑处理

        private RaycastHit? _GetMainCameraRaycastHit()
        {
            
            // No hit is reported while the touch is over UI or no camera is tagged MainCamera; the
            // ray is cast through TouchManager on the Default layer.
            if (Camera.main != null && !TouchManager.IsOverUI)
            {
                return TouchManager.GetRaycastHit(Camera.main, "Default");
            }
            return null;
        }

        private void _OnMoveBegan()
        {
            // Stores the UV under the finger at touch start for _OnMoved to measure against; a
            // touch starting elsewhere leaves the old value.
            RaycastHit? hit = _GetMainCameraRaycastHit();
            if (hit != null && hit.HasValue)
            {
                if (hit.Value.transform == _transform)
                {
                    DebugLog.Log("this._transform  " + _transform.name);
                    _lastHitUV = _GetMainCameraRaycastHit().Value.textureCoord;
                }
            }
        }

        private void _OnMoved()
        {
            RaycastHit? hit = _GetMainCameraRaycastHit();
            if (hit != null && hit.HasValue)
            {
                if (hit.Value.transform == _transform)
                {
                    Vector2 curHitUV = _GetMainCameraRaycastHit().Value.textureCoord;
                    DebugLog.Log("textureCoord " + curHitUV.x + "  " + curHitUV.y + "  _lastHitUV = " + _lastHitUV.x + "  " + _lastHitUV.y);
                    // Offset is last minus current UV, e.g. moving from u 0.40 to 0.45 gives
                    // -0.05; the current UV then becomes the reference, so each call gets only
                    // this frame's step.
                    Vector2 offset = _lastHitUV - curHitUV;
                    Material mat = _renderer.sharedMaterial;
                    ShaderUtility.SetGlobalOffset(mat, offset);   
                    _lastHitUV = curHitUV;
                    DebugLog.Log("_OnMoved _GetMainCameraRaycastHit " + mat.name + "   " + _transform.name);
                }
            }
        }

        private void _OnScale()
        {
            RaycastHit? hit = _GetMainCameraRaycastHit();
            if (hit != null && hit.HasValue)
            {
                if (hit.Value.transform == _transform)
                {
                    DebugLog.Log("PavingAreaController _OnScale()");
                    Material mat = _renderer.sharedMaterial;
                    float currentScale = ShaderUtility.GetGlobalScaleWithoutLerp(mat);
                    Vector2 currentOffset = ShaderUtility.GetGlobalOffset(mat);
                    // PinchScale 0.5 gives deltaScale -0.05, so scale 0.6 becomes 0.55, inside
                    // 0.1..1; the offset passed is then -0.05 times the present offset.
                    float deltaScale = TouchManager.PinchScale * -0.1f;
                    float deltaX = deltaScale * currentOffset.x;
                    float deltaY = deltaScale * currentOffset.y;
                    float newScale = currentScale + deltaScale;
                    if (newScale >= _minScale && newScale <= _maxScale)
                    {
                        ShaderUtility.SetGlobalScaleWithoutLerp(mat, newScale);
                        ShaderUtility.SetGlobalOffset(mat, new Vector2(deltaX, deltaY));
                    }
                    }
                }
            }

        /// <summary>
        /// Called once per frame while selected: _current 0-19 highlights, 20-29 dims, and at 30
        /// resets and counts one cycle, so later cycles start at 1. When the fourth cycle is
        /// counted, the next call dims the area and clears AppConfig's selection, which stops these
        /// calls.
        /// </summary>
        private void OnHightlightFlashing()
        {
            if (_currentTimeCount > timeCount)
            {
                AppConfig.CurrentAreaTransform = null;
                AppConfig.IsEnableMoveAreaShow = false;
                _isHighlight = false;
                _DrakTransform();
                return;
            }
            if (_current < ShowHightlightInterval)
            {
                _isHighlight = true;
                _HightLightTransform();
            }
            else if (_current < ShowDrakInterval)
            {
                _isHighlight = false;
                _DrakTransform();
            }
            else
            {
                _isHighlight = false;
                _current = 0;
                _currentTimeCount++;
            }
            _current++;
        }

        private void _HightLightTransform()
        {
            // Red (237, 61, 67) marks the highlight; dimming sets white at the same intensity 1.
            _OnHightlight(_transform, true, new Color32(237, 61, 67, 255));
        }

        private void _DrakTransform()
        {
            _OnHightlight(_transform, false, Color.white);
        }

        private void _OnHightlight(Transform t, bool isHighlight, Color highlightColor)
        {
            // Objects without a Renderer are skipped, so no material is touched.
            if (t == null || t.GetComponent<Renderer>() == null)
            {
                return;
            }

            Material mat = t.GetComponent<Renderer>().sharedMaterial;
            if (isHighlight)
            {
                ShaderUtility.SetHighlightColor(mat, highlightColor);
                ShaderUtility.SetHighlightIntensity(mat, 1);
            }
            else
            {
                ShaderUtility.SetHighlightColor(mat, Color.white);
                ShaderUtility.SetHighlightIntensity(mat, 1);
            }
        }
    }
}
