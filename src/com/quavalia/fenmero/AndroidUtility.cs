using System;
using UnityEngine;

namespace com.quavalia.fenmero
{
	/// <summary>
	/// Requests to the Android side of the app (browser, phone, gallery, back key). No Android
	/// device is here, so each request is printed as "Android: " and what was asked.
	/// </summary>
	public sealed class AndroidUtility
	{
		public static void OnBackHome()
		{
			_Ask("OnBackHome");
		}

		public static void OpenURL(string url)
		{
			_Ask("OpenURL " + url);
		}

		public static void DialPhone(string phoneNumber)
		{
			_Ask("DialPhone " + phoneNumber);
		}

		public static void CallPhone(string phoneNumber)
		{
			_Ask("CallPhone " + phoneNumber);
		}

		public static void SaveToGallery(Texture2D tex2D)
		{
			_Ask("SaveToGallery " + tex2D.width + "x" + tex2D.height);
		}

		private static void _Ask(string request)
		{
			Console.WriteLine("Android: " + request);
		}
	}
}
