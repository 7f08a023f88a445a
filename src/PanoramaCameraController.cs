/*
 * Drives a camera's rotation from one-finger drags and its field of view from pinches, easing
 * toward a target rotation in each LateUpdate. Drags change yaw mXDeg and pitch mYDeg, which build
 * mDesiredRotation, and the transform then Lerps from its present rotation toward it. While
 * AppConfig asks to show an area, _MoveCameraToTarget turns the camera toward
 * AppConfig.CurrentAreaTransform, or along the shared look vector for the camera tagged 360Camera,
 * and resyncs the angles. Once no drag or pinch has come for mDuration seconds, _AutoRotate turns
 * the view slowly when AppConfig enables it.
 */
using com.quavalia.fenmero;
using UnityEngine;

public class PanoramaCameraController : MonoBehaviour
{
    #region 内部类

    [System.Serializable]
    public class FovRange
    {
        public float min = 35, max = 90;
    }

    #endregion
    /// <summary>
    /// target to orbit around
    /// </summary>
    public Transform Target;
    public float Distance;

    #region private
    public float XSpeed = 100f;
    public float YSpeed = 100f;

    /// Mouse Condition
    public int YMinLimit = -90;
    public int YMaxLimit = 90;
    public int ZoomRate = 40;
    public float ZoomDampening = 5f;

    /// Smooth Effect
    public float Damping = 1f;

    /// <summary>
    /// Seconds without a drag or pinch before _AutoRotate acts; mLastTime holds the realtime of the
    /// last such input.
    /// </summary>
    private float mDuration = 3f;
    [SerializeField]
    private FovRange mFovRange;

    private float mXDeg;
    private float mYDeg;

    private Quaternion mCurrentRotation;
    private Quaternion mDesiredRotation;
    private Quaternion mRotation;

    private float mLastTime;

    private Camera mCamera;

    private Transform mCurrentAreaTranform;
    #endregion

    /// <summary>
    /// Static, so with several controllers the one whose LateUpdate runs last in a frame sets it;
    /// true means at least 0.1 degrees were left to the target before the last step.
    /// </summary>
    public static bool IsRotating { get; private set; }

    #region Private methods
    /// <summary>
    /// Initialization
    /// </summary>
    private void Start()
    {
        IsRotating = true;

        mCamera = this.GetComponent<Camera>();
        // Start overwrites whatever the Inspector held with 35 to 90 degrees, the range _Scale
        // clamps fieldOfView into.
        mFovRange.max = 90f;
        mFovRange.min = 35f;

        Init();
    }
    private void OnEnable()
    {
        Init();
    }
    public void Init()
    {
        // With no target set, an empty child is made; zeroing localPosition after parenting leaves
        // it at the camera's own position.
        if (!Target)
        {
            GameObject go = new GameObject("Camera Target");
            Transform targetTransform = go.transform;
            targetTransform.position = transform.position +
                                 (transform.forward * Distance);
            targetTransform.SetParent(transform);
            targetTransform.localPosition = Vector3.zero;
            targetTransform.localRotation = Quaternion.identity;
            targetTransform.localScale = Vector3.one;

            Target = targetTransform;
        }

        mRotation = transform.rotation;
        mCurrentRotation = transform.rotation;
        mDesiredRotation = transform.rotation;

        // Seeds yaw and pitch from the present rotation so the first drag continues from where the
        // camera points.
        mXDeg = mDesiredRotation.eulerAngles.y;
        mYDeg = mDesiredRotation.eulerAngles.x;
    }

    /// <summary>
    /// Update
    /// </summary>
    private void LateUpdate()
    {
        // Area focusing runs first and, unless touch is over UI or tile offset mode is on, drag
        // handling can still run in the same frame.
        if (AppConfig.IsEnableMoveAreaShow)
        {
            mCurrentAreaTranform = AppConfig.CurrentAreaTransform;
            _MoveCameraToTarget();
        }
        // While over UI or in tile offset mode, drags, pinches, auto rotation and the ease toward
        // mDesiredRotation all pause for this frame.
        if (TouchManager.IsOverUI || AppConfig.IsEnableTileOffset)
        {
            return;
        }

        mCurrentAreaTranform = null;
        if (AppConfig.IsAutoRotateCamera)
        {
            _AutoRotate();
        }
        _Scale();
        if (TouchManager.IsSingleTouchMoved)
        {
            // A 10-pixel drag with XSpeed 100 turns yaw by 10 * 100 * 0.02 = 20 degrees, and
            // dragging right lowers yaw; % keeps the sign, so -370 becomes -10.
            mXDeg -= TouchManager.SoloDragDelta.x * XSpeed * 0.02f;
            mXDeg %= 360f;

            mYDeg += TouchManager.SoloDragDelta.y * YSpeed * 0.02f;

            // Pitch is held within YMinLimit..YMaxLimit, -90..90 by default.
            mYDeg = _ClampAngle(mYDeg, YMinLimit, YMaxLimit);

            mDesiredRotation = Quaternion.Euler(mYDeg, mXDeg, 0);

            // Restarts the idle timer so auto rotation waits another mDuration seconds.
            mLastTime = Time.realtimeSinceStartup;
        }
        mCurrentRotation = transform.rotation;
        // With t = deltaTime * ZoomDampening, at 60 fps and 5 about 0.083 of the remaining turn is
        // covered each frame, giving an eased approach; Lerp clamps t above 1 to a snap.
        mRotation = Quaternion.Lerp(mCurrentRotation, mDesiredRotation, Time.deltaTime * ZoomDampening);
        transform.rotation = mRotation;

        IsRotating = Quaternion.Angle(mCurrentRotation, mDesiredRotation) >= 0.1f;
    }

    /// <summary>
    /// Clamp the specified angle
    /// </summary>
    /// <param name="angle">Angle.</param>
    /// <param name="min">Minimum.</param>
    /// <param name="max">Max.</param>
    private static float _ClampAngle(float angle, float min, float max)
    {
        // Moves an angle just past ±360 back by one turn before clamping, e.g. 370 becomes 10 and
        // is then clamped to min..max.
        if (angle < -360f)
        {
            angle += 360f;
        }
        if (angle > 360f)
        {
            angle -= 360f;
        }
        return Mathf.Clamp(angle, min, max);
    }

    private void _MoveCameraToTarget()
    {
        if (transform != null && transform.CompareTag("MainCamera"))
        {
            // mCurrentAreaTranform is set by LateUpdate just before this call; the main camera
            // publishes its look direction in AppConfig.CurrentMainCameraVector so the 360 camera
            // can turn the same way.
            var forward = mCurrentAreaTranform.position - transform.position;
            Quaternion rotation = Quaternion.LookRotation(forward);
            transform.rotation = Quaternion.Lerp(transform.rotation, rotation, Damping * Time.deltaTime);
            AppConfig.CurrentMainCameraVector = forward;
            DebugLog.Log("MainCamera  x = " + rotation.x + "  y = " + rotation.y);
        }
        else if (transform != null && transform.CompareTag("360Camera"))
        {
            Quaternion rotation = Quaternion.LookRotation(AppConfig.CurrentMainCameraVector);
            transform.rotation = Quaternion.Lerp(transform.rotation, rotation, Damping * Time.deltaTime);
            DebugLog.Log("360Camera x = " + rotation.x + "  y = " + rotation.y);
        }
        // Syncs the desired rotation, yaw and signed pitch to the present one so manual control
        // resumes from here without snapping back.
        mCurrentRotation = transform.rotation;
        mDesiredRotation = transform.rotation;

        mXDeg = mDesiredRotation.eulerAngles.y;
        mYDeg = mDesiredRotation.eulerAngles.x > 180 ? mDesiredRotation.eulerAngles.x - 360 : mDesiredRotation.eulerAngles.x;
    }

    private void _AutoRotate()
    {
        if ((Time.realtimeSinceStartup - mLastTime) <= mDuration)
        {
            return;
        }

        //当相机达到最低点时进行水平旋转
        if (Mathf.Abs(transform.localEulerAngles.x) <= 0.01f)
        {
            // Once pitch is level, yaw grows 0.05 degrees per frame, so the turning speed follows
            // the frame rate.
            mXDeg += 0.05f;
            mDesiredRotation = Quaternion.Euler(mYDeg, mXDeg, 0);
        }
        else//回到中心位置
        {
            // Otherwise the target pitch eases toward 0 while yaw is kept, and pitch is reread as
            // signed (350 becomes -10) so a later drag starts from it.
            mDesiredRotation = Quaternion.Lerp(mDesiredRotation, Quaternion.Euler(0, mXDeg, 0), Time.deltaTime);
            if (mDesiredRotation.eulerAngles.x > 180)
            {
                mYDeg = mDesiredRotation.eulerAngles.x - 360;
            }
            else
            {
                mYDeg = mDesiredRotation.eulerAngles.x;
            }
        }
    }

    private void _Scale()
    {
        if (mCamera == null || mFovRange == null || !TouchManager.HasScale)
        {
            return;
        }
        // A pinch of 0.1 changes the field of view by -3 degrees, so a positive PinchScale narrows
        // it; the pinch also restarts the idle timer.
        mCamera.fieldOfView += -TouchManager.PinchScale * 30;
        mLastTime = Time.realtimeSinceStartup;
        mCamera.fieldOfView = Mathf.Clamp(mCamera.fieldOfView, mFovRange.min, mFovRange.max);
    }

    #endregion
}
