/*
 * Parses comma-separated text into vectors and checks whether a named mesh is shown under the room
 * scene root.
 */
using System.Globalization;
using UnityEngine;

namespace com.quavalia.fenmero
{
	public sealed class TransformUtility
	{
		/// <summary>
		/// Expects exactly two parts, e.g. "1.5,2" gives (1.5, 2). Empty parts become 0, any other
		/// part count or empty input gives zero, and non-numeric parts make float.Parse throw.
		/// InvariantCulture keeps '.' as the decimal point.
		/// </summary>
		public static Vector2 _StringToVector2(string str)
		{
			if(string.IsNullOrEmpty(str))
			{
				return new Vector2();
			}

			string[] spos = str.Split(','); 
			if(spos == null)
			{ 
				return new Vector2(); 
			}


			if(spos.Length==2) 
			{ 
				float x = string.IsNullOrEmpty(spos[0]) ? 0 :float.Parse(spos[0], CultureInfo.InvariantCulture); 
				float y = string.IsNullOrEmpty(spos[1]) ? 0 :float.Parse(spos[1], CultureInfo.InvariantCulture); 
				return new Vector2(x,y); 
			}
			
			return new Vector2();
		}

		/// <summary>
		/// Same rules as _StringToVector2, with exactly three parts.
		/// </summary>
		public static Vector3 _StringToVector3(string str)
		{
			if(string.IsNullOrEmpty(str))
			{
				return new Vector3();
			}
			string[] spos = str.Split(','); 
			if(spos == null)
			{ 
				return new Vector3(); 
			}


			if(spos.Length==3) 
			{ 
				float x = string.IsNullOrEmpty(spos[0]) ? 0 :float.Parse(spos[0], CultureInfo.InvariantCulture); 
				float y = string.IsNullOrEmpty(spos[1]) ? 0 :float.Parse(spos[1], CultureInfo.InvariantCulture); 
				float z = string.IsNullOrEmpty(spos[2]) ? 0 :float.Parse(spos[2], CultureInfo.InvariantCulture); 
				return new Vector3(x,y,z); 
			}

			return new Vector3();
		}
	
		public static bool sIsShow(string gameName)
		{
			Transform meshRoot = AppConfig.RoomSceneMeshRoot;
			if(meshRoot == null || meshRoot.childCount <= 0)
			{
				return false;
			}

			// Find with a plain name searches direct children, and the object must also be active
			// in the hierarchy.
			Transform showGameTransform = meshRoot.Find(gameName);
			if(showGameTransform != null && showGameTransform.gameObject.activeInHierarchy)
			{
				return true;
			}

			return false;
		}
	
	}
}
