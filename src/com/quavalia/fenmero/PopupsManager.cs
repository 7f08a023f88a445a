/*
 * Manages popups as two separate single slots. One slot holds a general popup (toast, alert,
 * confirm or progress bar) and the other holds a loading overlay. Each popup is instantiated from
 * a Resources prefab named after its PopupsType and placed under the Popup view root. Show refuses
 * while its slot is filled, so a popup must be closed before another can appear. Toasts close
 * themselves after a delay. Progress bars are updated in place and close once their value passes a
 * threshold. Both button events close the popup before running the caller's action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ViewFrame;

namespace com.quavalia.fenmero
{
	/// <summary>
	/// 弹窗管理
	/// </summary>
	public sealed class PopupsManager
	{
		/// <summary>
		/// 最后显示的对象
		/// </summary>
		private static GameObject _lastShowObject;

		/// <summary>
		/// 最后加载的对象
		/// </summary>
		private static GameObject _lastShowLoadingObject;

		/// <summary>
		/// 最后的弹窗类
		/// </summary>
		private static MessageBox _lastMessageBox;

		/// <summary>
		/// 最后的加载类
		/// </summary>
		private static MessageBox _lastLoadingMessageBox;

		/// <summary>
		/// 获取父节点
		/// </summary>
		private static Transform _Parent
		{
			// Caches the Popup root on first success; if ViewManager has none yet this returns
			// null and asks again on the next access.
			get
			{
				if (_parent != null)
				{
					return _parent;
				}

				Transform target = Singleton<ViewManager>.Instance.GetTargetRoot(ViewType.Popup);
				if (target != null)
				{
					_parent = target;
				}

				return _parent;
			}
		}

		/// <summary>
		/// 父节点
		/// </summary>
		private static Transform _parent;

		/// <summary>
		/// 显示短时轻提示
		/// </summary>
		public static void ShowToastShortTime(string text)
		{
			// Short toasts stay for 2 seconds and long ones for 3.5.
			ShowToast(text, 2f);
		}

		/// <summary>
		/// 显示长时轻提示
		/// </summary>
		public static void ShowToastLongTime(string text)
		{
			ShowToast(text, 3.5f);
		}

		/// <summary>
		/// 显示轻提示
		/// </summary>
		public static void ShowToast(string text, float duration)
		{
			// The close is scheduled only if Show actually created the toast; while another popup
			// is open the toast is dropped and nothing is closed.
			if (Show(PopupsType.ToastWithoutImage, string.Empty, text))
			{
				// The new toast object is passed in so the delayed close can tell whether it is
				// still the one showing.
				CoroutineManager.Excute(_DelayClose(duration, _lastShowObject));
			}
		}

		/// <summary>
		/// This closes the toast that started it, if it is still the current popup when the delay
		/// ends; a popup opened after the toast closed by other means stays open.
		/// </summary>
		private static IEnumerator _DelayClose(float duration, GameObject toast)
		{
			yield return new WaitForSeconds(duration);
			if (_lastShowObject == toast)
			{
				Close();
			}
		}

		/// <summary>
		/// 显示无文字进度条
		/// </summary>
		public static void ShowProgerssBarWithoutText(float value, Action onDone = null)
		{
			// The first call creates the bar. Later calls fail in Show because the bar fills the
			// slot, so the code below updates the existing box instead.
			Show(PopupsType.ProgressBarWithoutText, string.Empty, string.Empty, value);
			// Another popup that is open instead of the bar is left as it is.
			bool isBar = _lastShowObject != null && _lastShowObject.name == PopupsType.ProgressBarWithoutText.ToString();
			if (isBar)
			{
				_lastMessageBox.SliderValue = value;
			}
			// A value of 0.98 closes the bar and runs onDone, while 0.97 does not. onDone runs
			// even if the bar was never shown.
			if (value > 0.97f)
			{
				if (isBar)
				{
					Close();
				}
				if (onDone != null)
				{
					onDone();
				}
			}
		}

		/// <summary>
		/// 显示进度条
		/// </summary>
		public static void ShowProgerssBar(string title, string text, float value, Action onDone = null)
		{
			Show(PopupsType.ProgressBar, title, text, value);
			// Another popup that is open instead of the bar (an alert, a confirm) is left as it is.
			bool isBar = _lastShowObject != null && _lastShowObject.name == PopupsType.ProgressBar.ToString();
			if (isBar)
			{
				_lastMessageBox.Title = title;
				_lastMessageBox.Content = text;
				_lastMessageBox.SliderValue = value;
			}
			// This bar uses 0.979999 as its threshold, so 0.98 closes it.
			if (value > 0.979999f)
			{
				if (isBar)
				{
					Close();
				}
				if (onDone != null)
				{
					onDone();
				}
			}
		}

		/// <summary>
		/// 显示警告框
		/// </summary>
		public static void ShowAlert(string text, string buttonText = "知道了", Action callback = null)
		{
			// The cancel label is fixed at "No" and no cancel action is given.
			Show(PopupsType.AlertWithoutTitle, string.Empty, text, 0f, buttonText, "No", callback);
		}

		/// <summary>
		/// 显示警告框（带标题）
		/// </summary>
		public static void ShowAlert(string title, string text, string buttonText = "知道了", Action callback = null)
		{
			Show(PopupsType.Alert, title, text, 0f, buttonText, "No", callback);
		}

		/// <summary>
		/// 显示警告框（带标题）
		/// </summary>
		public static void ShowAlert(string title, string text, NGUIText.Alignment alignment, string buttonText = "知道了", Action callback = null)
		{
			Show(PopupsType.Alert, title, text, 0f, buttonText, "No", callback, null, null, alignment);
		}

		/// <summary>
		/// 显示确认框
		/// </summary>
        public static void ShowConfirm(string text, string yesButtonText = "确认", string noButtonText = "取消", Action yesButtonCallback = null, Action noButtonCallback = null)
		{
			Show(PopupsType.ConfirmWithoutTitle, string.Empty, text, 0f, yesButtonText, noButtonText, yesButtonCallback, noButtonCallback);
		}

		/// <summary>
		/// 显示确认框（带标题）
		/// </summary>
        public static void ShowConfirm(string title, string text, string yesButtonText = "确认", string noButtonText = "取消", Action yesButtonCallback = null, Action noButtonCallback = null)
		{
			Show(PopupsType.Confirm, title, text, 0f, yesButtonText, noButtonText, yesButtonCallback, noButtonCallback);
		}

		/// <summary>
		/// 显示确认框（带标题）
		/// </summary>
		public static void ShowConfirm(string title, string text, NGUIText.Alignment alignment, string yesButtonText = "确认", string noButtonText = "取消", Action yesButtonCallback = null, Action noButtonCallback = null)
		{
			Show(PopupsType.Confirm, title, text, 0f, yesButtonText, noButtonText, yesButtonCallback, noButtonCallback, null, alignment);
		}

		/// <summary>
		/// 显示加载中
		/// </summary>
		public static bool ShowLoading(string text = "努力加载中...")
		{
			// Only one loading overlay can exist at a time. Its slot is separate from the general
			// popup slot, so both can be shown together.
			if (_lastShowLoadingObject != null)
			{
				return false;
			}
            PopupsType type = PopupsType.Loading;
			GameObject go = GameObject.Instantiate<GameObject>(
				Resources.Load<GameObject>(AppConfig.PopupsResourcesDirectory + type.ToString()));
			// Named after the type, the same way Show names its popups.
			go.name = type.ToString();
			Transform tf = go.transform;
			tf.SetParent(_Parent);
			// Resets the local transform so the prefab sits at the parent's origin with unit scale
			// and no rotation.
			tf.localPosition = Vector3.zero;
			tf.localScale = Vector3.one;
			tf.localRotation = Quaternion.identity;
			_lastShowLoadingObject = go;
			_lastLoadingMessageBox = _lastShowLoadingObject.GetComponent<MessageBox>();
			_lastLoadingMessageBox.Content = text;
			return true;
		}

		/// <summary>
		/// 显示
		/// </summary>
		public static bool Show(PopupsType type, string title, string text, float value = 0f, 
				string yesButtonText = "Yes", string noButtonText = "No", Action yesButtonCallback = null, Action noButtonCallback = null, Transform parent = null, NGUIText.Alignment alignment = NGUIText.Alignment.Automatic)
		{
			// The slot rule: a second popup is refused until Close runs.
			if (_lastShowObject != null)
			{
				return false;
			}
			GameObject go = GameObject.Instantiate<GameObject>(
				Resources.Load<GameObject>(AppConfig.PopupsResourcesDirectory + type.ToString()));
			go.name = type.ToString();
			Transform tf = go.transform;
			// An explicit parent overrides the shared Popup root.
			if (parent == null)
			{
				tf.SetParent(_Parent);
			}
			else
			{
				tf.SetParent(parent);
			}
			tf.localPosition = Vector3.zero;
			tf.localScale = Vector3.one;
			tf.localRotation = Quaternion.identity;
			_lastShowObject = go;
			_lastMessageBox = _lastShowObject.GetComponent<MessageBox>();
			_lastMessageBox.Title = title;
			_lastMessageBox.Content = text;
			_lastMessageBox.SliderValue = value;
			_lastMessageBox.Button_Yes = yesButtonText;
			_lastMessageBox.Button_No = noButtonText;
			_lastMessageBox.ContentAlignment = alignment;
			// Close runs before the caller's action so that the action can open another popup
			// without Show refusing it.
			_lastMessageBox.SureEvent = delegate()
			{
				Close();
				if (yesButtonCallback != null)
				{
					yesButtonCallback();
				}
			};
			_lastMessageBox.CancelEvent = delegate()
			{
				Close();
				if (noButtonCallback != null)
				{
					noButtonCallback();
				}
			};
			return true;
		}

		/// <summary>
		/// 关闭
		/// </summary>
		public static void Close()
		{
			// Destroy takes effect at the end of the frame, but the references are cleared at
			// once, so a Show later in the same frame succeeds.
			GameObject go = _lastShowObject;
			if (go != null)
			{
				GameObject.Destroy(go);
			}
			_lastShowObject = null;
			_lastMessageBox = null;
		}

		/// <summary>
		/// 关闭加载
		/// </summary>
		public static void CloseLoading()
		{
			GameObject go = _lastShowLoadingObject;
			if (go != null)
			{
				GameObject.Destroy(go);
			}
			_lastShowLoadingObject = null;
		}
	}
}
