/*
 * Adjusts Texture2D settings: Setting builds a re-encoded copy, while PaveSetting changes the
 * given texture in place.
 */
using UnityEngine;

namespace com.quavalia.fenmero
{
	public sealed class TextureUtility
	{
		public static bool IsPowerOf2(int number)
		{
			// A power of two has one set bit, so n & (n-1) clears it: 8 & 7 = 0 gives true, 6 & 5
			// = 4 gives false.
			return ((number & (number - 1)) == 0);
		}

		public static Texture2D Setting(Texture2D texture2D,bool mipmap,TextureWrapMode wrapMode)
		{
			if(texture2D == null)
			{
				return null;
			}

			// RGB24 is round-tripped as JPG, other formats as PNG.
			byte[] imagedata = texture2D.format == TextureFormat.RGB24 ? texture2D.EncodeToJPG(): texture2D.EncodeToPNG();

			Texture2D newTexture =  new Texture2D(texture2D.width,texture2D.height,texture2D.format,mipmap);

			newTexture.LoadImage(imagedata);
			newTexture.wrapMode = wrapMode;

			if(mipmap)
			{
				newTexture.filterMode = FilterMode.Trilinear;
				newTexture.anisoLevel = 16;
			}

			// Compression runs only when both sides are powers of two.
			if(TextureUtility.IsPowerOf2(newTexture.width) && TextureUtility.IsPowerOf2(newTexture.height))
			{
				newTexture.Compress(true);
			}

			// The input is destroyed, so callers must use only the returned texture.
			GameObject.Destroy(texture2D);

			return newTexture;
		}

		public static Texture2D PaveSetting(Texture2D texture2D,bool mipmap,TextureWrapMode wrapMode)
		{
			if(texture2D == null)
			{
				return null;
			}

			texture2D.mipMapBias = 1;

			texture2D.wrapMode = wrapMode;

			if(mipmap)
			{
				texture2D.filterMode = FilterMode.Bilinear;
				texture2D.anisoLevel = 1;
			}

			if(TextureUtility.IsPowerOf2(texture2D.width) && TextureUtility.IsPowerOf2(texture2D.height))
			{
				texture2D.Compress(true);
			}
			return texture2D;
		}
	}
}
