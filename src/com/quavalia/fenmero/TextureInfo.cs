/*
 * Holds a texture together with the tint, size, scale, offset and rotation used to apply it.
 */
using UnityEngine;

namespace com.quavalia.fenmero
{
	public class TextureInfo
	{
		public Texture Texture { get; private set; }
		public Color Color { get; set; }
		public Vector2 Size { get; private set; }
		public Vector2 Scale { get; set; }
		public Vector2 Offset { get; set; }
		public float Rotation { get; set; }
		public TextureInfo() 
		{
			Rotation = 0.0f;
			Color = Color.white;
			Size = new Vector2();
		}

		/// <summary>
		/// Unlike the parameterless constructor, this constructor and those without a color
		/// argument leave Color at default(Color), which is all zeros. Scale and Offset stay at
		/// zero unless they are passed in.
		/// </summary>
		public TextureInfo(Vector2 size)
		{
			Size = size;
		}

		public TextureInfo (Texture texture, Color color, float hSize, float vSize) {
			Texture = texture;
			Color = color;
			Size = new Vector2(hSize, vSize);
		}

		public TextureInfo(Texture texture, Vector2 size)
		{
			Texture = texture;
			Size = size;
		}

		public TextureInfo(Texture texture, Vector2 size, Vector2 scale, Vector2 offset, float rotation)
		{
			Texture = texture;
			Size = size;
			Scale = scale;
			Offset = offset;
			Rotation = rotation;
		}
	}
}
