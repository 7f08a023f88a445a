/*
 * Static input helpers that merge mouse input into the single-touch model. On desktop players and
 * the editor, the left button stands for the touch; on mobile, exactly one finger does. The began,
 * stationary, moved and ended states all read the current frame's Input, so they are only
 * meaningful during a frame update. Zoom comes from the scroll wheel or LeanTouch pinch, and the
 * raycast helpers cast from the pointer position.
 */
using UnityEngine;
using Lean;

namespace com.quavalia.fenmero
{
	/// <summary>
	/// TouchManager
	/// </summary>
	public static class TouchManager
	{
		/// <summary>
		/// 获取 触摸到的 UI对象（用于判断鼠标点击或手指的选中，需要控件拥有 Collider）
		/// </summary>
		public static Transform TouchedUIObject
		{
			get
			{
				// Casts from NGUI's current camera against the "UI" layer; gives null when nothing
				// is hit or that camera is null.
				RaycastHit? hitInfo = GetRaycastHit(UICamera.currentCamera, "UI");
				if (hitInfo.HasValue)
				{
					return hitInfo.Value.collider.transform;
				}
				return null;
			}
		}

		/// <summary>
		/// 获取是否触摸到了 UI
		/// </summary>
		public static bool IsOverUI
		{
			get
			{
				return UICamera.Raycast(Input.mousePosition);
			}
		}

		/// <summary>
		/// 获取单点触摸开始
		/// </summary>
		public static bool IsSingleTouchBegan
		{
			get
			{
				// On mobile, exactly one touch is required, so a two-finger gesture never counts.
				// On the desktop side only Windows and macOS players and the editor are accepted.
				if (
					(Application.isMobilePlatform && (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Began)) ||
					((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.isEditor) && Input.GetMouseButtonDown(0))
					)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// 获取单点触摸未移动
		/// </summary>
		public static bool IsSingleTouchStationary
		{
			get
			{
				if (
					(Application.isMobilePlatform && (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Stationary)) ||
					((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.isEditor) && Input.GetMouseButton(0) && SoloDragDelta == default(Vector2))
					)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// 获取单点触摸移动
		/// </summary>
		public static bool IsSingleTouchMoved
		{
			get
			{
				if (
					(Application.isMobilePlatform && (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved)) ||
					((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.isEditor) && Input.GetMouseButton(0) && SoloDragDelta != default(Vector2))
					)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// 获取单点触摸结束
		/// </summary>
		public static bool IsSingleTouchEnded
		{
			get
			{
				if (
					(Application.isMobilePlatform && (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Ended)) ||
					((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.isEditor) && Input.GetMouseButtonUp(0))
					)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// 是否有缩放
		/// </summary>
		public static bool HasScale
		{
			get
			{
				// A pinch scale of 1 means no change, so any other value, or any scroll, counts as
				// zooming.
				return Input.GetAxis("Mouse ScrollWheel") != 0 || LeanTouch.PinchScale != 1;
			}
		}

		/// <summary>
		/// 获取缩放比例
		/// </summary>
		public static float PinchScale
		{
			get
			{
				// Scroll input wins when present and is returned as it is. Otherwise the pinch is
				// shifted to centre on zero, so a pinch of 1.05 gives 0.05.
				if (Input.GetAxis("Mouse ScrollWheel") != 0)
				{
					return Input.GetAxis("Mouse ScrollWheel");
				}
				return LeanTouch.PinchScale - 1;
			}
		}

		/// <summary>
		/// 获取查找平移变化量
		/// </summary>
		public static Vector2 SoloDragDelta
		{
            get
            {
                // Scaled to a tenth, so a LeanTouch delta of (20, 0) becomes (2, 0).
                return LeanTouch.SoloDragDelta * 0.1f;    
            }
		}

		/// <summary>
		/// 获取鼠标或手指选中的对象（需要Collider）
		/// </summary>
		/// <param name="camera">使用的摄像机</param>
		/// <param name="layerName">使用的层名</param>
		/// <returns></returns>
		public static RaycastHit? GetRaycastHit(Camera camera, string layerName = "Default")
		{
			// NameToLayer returns -1 for an unknown name. C# masks the shift count to 5 bits, so 1
			// << -1 becomes 1 << 31, a mask for layer 31 only.
			return GetRaycastHit(camera, 1 << LayerMask.NameToLayer(layerName));
		}

		/// <summary>
		/// 获取鼠标或手指选中的对象（需要Collider）
		/// </summary>
		/// <param name="camera">使用的摄像机</param>
		/// <param name="layer">使用的层（可通过LayerMask枚举来设置）</param>
		/// <returns></returns>
		public static RaycastHit? GetRaycastHit(Camera camera, int layer)
		{
			//获取鼠标的位置
			//如果射线检测到物体的话就将信息传入物体信息的容器info里面
			if (camera != null)
			{
				Ray ray = camera.ScreenPointToRay(Input.mousePosition);
				RaycastHit rayInfo;
				// Casts with no distance limit and keeps only the first hit; the debug line is
				// visible only in the editor's Scene view.
				if (Physics.Raycast(ray, out rayInfo, float.PositiveInfinity, layer))
				{
					Debug.DrawLine(ray.origin, rayInfo.point, Color.blue);
					return rayInfo;
				}
			}
			else
			{
				// A null camera is logged and the method answers null, the same as a miss.
				DebugLog.LogError("Camera is Null !");
			}
			return null;
		}
	}
}
