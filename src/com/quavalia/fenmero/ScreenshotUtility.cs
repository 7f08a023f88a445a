using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.quavalia.fenmero
{
	/// <summary>
	/// Pictures of the room taken with its camera (Camera.main). The UI is drawn by its own
	/// camera, so it is never in them.
	/// </summary>
	public sealed class ScreenshotUtility
	{
		/// <summary>
		/// Six cube faces, in this order. Each looks along a world axis from the camera's place.
		/// </summary>
		private static readonly KeyValuePair<string, Vector3>[] _FACES = new KeyValuePair<string, Vector3>[]
		{
			new KeyValuePair<string, Vector3>("Front", new Vector3(0, 0, 0)),
			new KeyValuePair<string, Vector3>("Back", new Vector3(0, 180, 0)),
			new KeyValuePair<string, Vector3>("Left", new Vector3(0, -90, 0)),
			new KeyValuePair<string, Vector3>("Right", new Vector3(0, 90, 0)),
			new KeyValuePair<string, Vector3>("Up", new Vector3(-90, 0, 0)),
			new KeyValuePair<string, Vector3>("Down", new Vector3(90, 0, 0))
		};

		/// <summary>
		/// Renders the room at screen size and calls back at once; null when there is no camera.
		/// </summary>
		public static void CaptureScreenWithoutUI(Action<Texture2D> callback, bool saveToAlbum)
		{
			Camera camera = Camera.main;
			if (camera == null)
			{
				callback(null);
				return;
			}
			callback(_Render(camera, Screen.width, Screen.height));
		}

		/// <summary>
		/// Renders the six cube faces (size x size, field of view 90), one face a frame, reporting
		/// progress after each (1/6 ... 1), then calls back with the faces keyed Front, Back, Left,
		/// Right, Up, Down. With restoreCamera the camera's rotation and field of view are put back.
		/// </summary>
		public static IEnumerator CubmapGenerator(Action<List<KeyValuePair<string, Texture2D>>> callback, Action<float> onProgress, bool restoreCamera, int size)
		{
			Camera camera = Camera.main;
			Quaternion rotation = camera.transform.rotation;
			float fieldOfView = camera.fieldOfView;

			var list = new List<KeyValuePair<string, Texture2D>>();
			camera.fieldOfView = 90;
			for (int i = 0; i < _FACES.Length; i++)
			{
				camera.transform.rotation = Quaternion.Euler(_FACES[i].Value);
				list.Add(new KeyValuePair<string, Texture2D>(_FACES[i].Key, _Render(camera, size, size)));
				if (onProgress != null)
				{
					onProgress((i + 1) / (float)_FACES.Length);
				}
				yield return null;
			}

			if (restoreCamera)
			{
				camera.transform.rotation = rotation;
				camera.fieldOfView = fieldOfView;
			}

			if (callback != null)
			{
				callback(list);
			}
		}

		private static Texture2D _Render(Camera camera, int width, int height)
		{
			RenderTexture renderTexture = new RenderTexture(width, height, 24);
			RenderTexture lastTarget = camera.targetTexture;
			RenderTexture lastActive = RenderTexture.active;

			camera.targetTexture = renderTexture;
			camera.Render();
			RenderTexture.active = renderTexture;
			Texture2D tex2D = new Texture2D(width, height, TextureFormat.RGB24, false);
			tex2D.ReadPixels(new Rect(0, 0, width, height), 0, 0);
			tex2D.Apply();

			camera.targetTexture = lastTarget;
			RenderTexture.active = lastActive;
			UnityEngine.Object.Destroy(renderTexture);
			return tex2D;
		}
	}
}
