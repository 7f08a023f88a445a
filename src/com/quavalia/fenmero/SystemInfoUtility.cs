/*
 * Reports the running platform as short strings and derives a device id from it.
 */
using UnityEngine;
using System.Text;

namespace com.quavalia.fenmero
{
	public sealed class SystemInfoUtility
	{
		public static string DeviceID{
			// Hashes the system name joined with Unity's device identifier, UTF-8 encoded, via
			// CryptographyUtility.EncryptMD5_16; the prefix gives the same identifier different
			// input on different platforms.
			get{ return CryptographyUtility.EncryptMD5_16(SystemType+ SystemInfo.deviceUniqueIdentifier,Encoding.UTF8);}
		}

		public static string DeviceType{
			get{
				// Windows and macOS both report "pc"; unlisted platforms report "Unknown".
				if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
				{
					return "pc";
				}
				else if(Application.platform == RuntimePlatform.OSXEditor ||Application.platform == RuntimePlatform.OSXPlayer)
				{
					return "pc";
				}
				else if(Application.platform == RuntimePlatform.Android)
				{
					return "android";
				}
				else if(Application.platform == RuntimePlatform.IPhonePlayer)
				{
					return "iphone";
				}
				else{
					return "Unknown";
				}
			}
		}

		public static string SystemType{
			get{
				// Unlike DeviceType, this tells Windows and macOS apart, editor included.
				if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
				{
					return "windows";
				}
				else if(Application.platform == RuntimePlatform.OSXEditor ||Application.platform == RuntimePlatform.OSXPlayer)
				{
					return "macOS";
				}
				else if(Application.platform == RuntimePlatform.Android)
				{
					return "android";
				}
				else if(Application.platform == RuntimePlatform.IPhonePlayer)
				{
					return "ios";
				}
				else{
					return "Unknown";
				}
			}
		}

		public SystemInfoUtility (){

		}
	}
}
