using UnityEngine;
using UnityEngine.UI;

namespace com.quavalia.fenmero
{
	/// <summary>
	/// 平台管理
	/// </summary>
	public static class PlatformManager
	{
		/// <summary>
		/// 是否为 Standlone/PC 平台
		/// </summary>
		public static bool IsStandlonePlatform
		{
			get
			{
				// Editor platforms count as standalone here, so running in the Windows or macOS
				// editor takes the PC code paths; Linux players are not included.
				return Application.platform == RuntimePlatform.WindowsPlayer ||
					Application.platform == RuntimePlatform.OSXPlayer ||
					Application.platform == RuntimePlatform.WindowsEditor ||
					Application.platform == RuntimePlatform.OSXEditor;
			}
		}

		/// <summary>
		/// 是否为 Mobile 平台
		/// </summary>
		public static bool IsMobilePlatform
		{
			get
			{
				// Only real iOS and Android players count; the editor is never reported as mobile,
				// even when the build target is a phone.
				return Application.platform == RuntimePlatform.IPhonePlayer ||
					Application.platform == RuntimePlatform.Android;
			}
		}

		/// <summary>
		/// 是否为 Android 平台
		/// </summary>
		public static bool IsAndroidPlatform
		{
			get
			{
				return Application.platform == RuntimePlatform.Android;
			}
		}

		/// <summary>
		/// 是否为 iOS 平台
		/// </summary>
		public static bool IsIosPlatform
		{
			get
			{
				return Application.platform == RuntimePlatform.IPhonePlayer;
			}
		}
	}
}
