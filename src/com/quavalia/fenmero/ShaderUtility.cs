/*
 * Reads and writes shader properties on Unity materials for a layered shader with main, red,
 * green, blue, black and mask textures. Most accessors pass through the generic helpers near the
 * end. Those helpers skip a null material or a missing property, and on a read they return a fixed
 * default. Each rotated layer stores its own angle in degrees. SetGlobalRotation stores a shared
 * angle and then recomputes each layer's sine and cosine from the layer angle plus the global
 * angle, so a per-layer angle setter reaches the shader only after that call. Scale and offset
 * work mainly on the mask texture's tiling, and colors convert to and from hex strings.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace com.quavalia.fenmero
{
	public sealed class ShaderUtility
	{
		/// <summary>
		/// 通用全局光照度属性值
		/// </summary>
		/// <value>全局光照度</value>
		/// <returns>全局光照度</returns>
		public static float GlobalLightIntensity { get { return _globalLightIntensity; } set { _globalLightIntensity = value; Shader.SetGlobalFloat ("_LightIntensity", value); } }

		/// <summary>
		/// Starts at 2.0, but this initial value is not sent to shaders, because only the setter
		/// above calls Shader.SetGlobalFloat; shaders see a value only once the property is first
		/// assigned.
		/// </summary>
		private static float _globalLightIntensity = 2.0f;

		/// <summary>
		/// Property names of the layer textures; the black layer's texture is addressed by its
		/// literal name in the methods below.
		/// </summary>
		private const string _cRedTex = "_RedTex";
		private const string _cGreenTex = "_GreenTex";
		private const string _cBlueTex = "_BlueTex";
		private const string _cMaskTex = "_MaskTex";
		private const string _cGapTex = "_GapTex";
		private const string _cGapColorTex = "_GapColorTex";

        private const string _cExposure = "_Exposure";
        private const string _cReflection = "_Reflection";


		/// <summary>
		/// Multiplying a degree sum by this gives radians for Mathf.Sin and Mathf.Cos; for example,
		/// 90 degrees becomes about 1.5708, which gives sin 1 and cos 0.
		/// </summary>
		private static float _degreesToRadians = Mathf.PI / 180;

		#region 着色器属性值设置

		#region 旋转
		/// <summary>
		/// Goes through GetFloat, so a null material or one without _GlobalRotation reads as 0
		/// degrees.
		/// </summary>
		public static float GetGlobalRotation (Material mat)
		{
			return GetFloat (mat, "_GlobalRotation");
		}

		public static void SetGlobalRotation (Material mat, float degrees)
		{
			// The C# remainder keeps the sign of the dividend: 370 becomes 10, 720 becomes 0, and
			// -30 stays -30, so negative angles are stored as they are.
			degrees = degrees % 360.0f;

			// This calls the material directly rather than through SetFloat, so mat must be
			// non-null here.
			if (mat.HasProperty ("_GlobalRotation")) {
				mat.SetFloat ("_GlobalRotation", degrees);
			}

			// These run after the global angle is written because each one reads it back through
			// GetGlobalRotation. If the material has no _GlobalRotation, that read returns 0 and
			// only the per-layer angles drive the sine and cosine.
			SetRedRotation (mat);
			SetGreenRotation (mat);
			SetBlueRotation (mat);
			SetBlackRotation (mat);
			SetMaskRotation (mat);
		}

		/// <summary>
		/// Per-material counterpart to GlobalLightIntensity; nothing is written if the material
		/// lacks _LightIntensity.
		/// </summary>
		public static void SetLightIntensity(UnityEngine.Material mat, float intensity) 
		{
			SetFloat (mat, "_LightIntensity", intensity);
		}

        public static void SetSoft(UnityEngine.Material mat, bool isShow)
        {
            // The shader flag is a float: 1 when shown and 0 when hidden.
            SetFloat(mat, "_Softoutfit", isShow ? 1 : 0);
        }
        public static bool HasSoft(UnityEngine.Material mat)
        {
            // True only when the material exposes _SoftoutfitLightMap and a texture is assigned to
            // it; a null material or a missing property also gives false, because GetTexture then
            // returns null.
            var texture = GetTexture(mat, "_SoftoutfitLightMap");
            if (texture!=null)
            {
                return true;
            }
            return false;
        }

        public static void AddToGlobalRotation (Material mat, float degrees)
		{
			// Adds to the stored global angle and wraps once at 360: 350 plus 20 is 370, which is
			// stored as 10. A negative sum is not raised into range, and SetGlobalRotation then
			// keeps it negative.
			float rotation = GetGlobalRotation (mat);
			float result = rotation + degrees;

			if (result >= 360.0f) {
				result -= 360.0f;
			}

			SetGlobalRotation (mat, result);
		}

		/// <summary>
		/// Stored angle of the red layer in degrees, or 0 when the material has no such property.
		/// </summary>
		private static float GetRedRotation (Material mat)
		{
			if (mat.HasProperty ("_RedRotation")) {
				return mat.GetFloat ("_RedRotation");
			}

			return 0.0f;
		}

		private static void SetRedRotation (Material mat)
		{
			float adjustedRotation;
			// Layer angle plus global angle, in radians. With red at 30 and global at 60 the sum
			// is 90 degrees, so the shader receives sin 1 and cos 0. The sine and cosine
			// properties are written independently, each only if present.
			adjustedRotation = _degreesToRadians * (GetRedRotation (mat) + GetGlobalRotation (mat));
			if (mat.HasProperty ("_RedRotationSin")) {
				mat.SetFloat ("_RedRotationSin", Mathf.Sin (adjustedRotation));
			}
			if (mat.HasProperty ("_RedRotationCos")) {
				mat.SetFloat ("_RedRotationCos", Mathf.Cos (adjustedRotation));
			}
		}

		private static float GetBlueRotation (Material mat)
		{
			if (mat.HasProperty ("_BlueRotation")) {
				return mat.GetFloat ("_BlueRotation");
			}

			return 0.0f;
		}

		/// <summary>
		/// Same scheme as the red layer, applied to the blue layer's angle and its sine and cosine
		/// properties.
		/// </summary>
		private static void SetBlueRotation (Material mat)
		{
			float adjustedRotation;
			adjustedRotation = _degreesToRadians * (GetBlueRotation (mat) + GetGlobalRotation (mat));
			if (mat.HasProperty ("_BlueRotationSin")) {
				mat.SetFloat ("_BlueRotationSin", Mathf.Sin (adjustedRotation));
			}
			if (mat.HasProperty ("_BlueRotationCos")) {
				mat.SetFloat ("_BlueRotationCos", Mathf.Cos (adjustedRotation));
			}
		}

		private static float GetGreenRotation (Material mat)
		{
			if (mat.HasProperty ("_GreenRotation")) {
				return mat.GetFloat ("_GreenRotation");
			}

			return 0.0f;
		}

		/// <summary>
		/// Same scheme as the red layer, applied to the green layer.
		/// </summary>
		private static void SetGreenRotation (Material mat)
		{
			float adjustedRotation;
			adjustedRotation = _degreesToRadians * (GetGreenRotation (mat) + GetGlobalRotation (mat));
			if (mat.HasProperty ("_GreenRotationSin")) {
				mat.SetFloat ("_GreenRotationSin", Mathf.Sin (adjustedRotation));
			}
			if (mat.HasProperty ("_GreenRotationCos")) {
				mat.SetFloat ("_GreenRotationCos", Mathf.Cos (adjustedRotation));
			}
		}

		private static float GetBlackRotation (Material mat)
		{
			if (mat.HasProperty ("_BlackRotation")) {
				return mat.GetFloat ("_BlackRotation");
			}

			return 0.0f;
		}

		/// <summary>
		/// Same scheme as the red layer, applied to the black layer.
		/// </summary>
		private static void SetBlackRotation (Material mat)
		{
			float adjustedRotation;
			adjustedRotation = _degreesToRadians * (GetBlackRotation (mat) + GetGlobalRotation (mat));
			if (mat.HasProperty ("_BlackRotationSin")) {
				mat.SetFloat ("_BlackRotationSin", Mathf.Sin (adjustedRotation));
			}
			if (mat.HasProperty ("_BlackRotationCos")) {
				mat.SetFloat ("_BlackRotationCos", Mathf.Cos (adjustedRotation));
			}
		}

		/// <summary>
		/// Same scheme as the red layer, applied to the mask layer through GetMaskRotation below.
		/// </summary>
		private static void SetMaskRotation (Material mat)
		{
			float adjustedRotation;
			adjustedRotation = _degreesToRadians * (GetMaskRotation (mat) + GetGlobalRotation (mat));
			if (mat.HasProperty ("_MaskRotationSin")) {
				mat.SetFloat ("_MaskRotationSin", Mathf.Sin (adjustedRotation));
			}
			if (mat.HasProperty ("_MaskRotationCos")) {
				mat.SetFloat ("_MaskRotationCos", Mathf.Cos (adjustedRotation));
			}
		}

		private static float GetMaskRotation (Material mat)
		{
			if (mat.HasProperty ("_MaskRotation")) {
				return mat.GetFloat ("_MaskRotation");
			}

			return 0.0f;
		}
		#endregion

		#region 缩放
		public static void SetGlobalScale (Material mat, float scale)
		{
			// Maps a 0 to 1 value inversely onto tiling between 10 and 0.1. Mathf.Lerp clamps its
			// parameter, so 0 gives 10, 1 gives 0.1, 0.5 gives 5.05, and values outside that range
			// stick at the ends. Only the mask texture's tiling changes, by the same amount on
			// both axes.
			scale = Mathf.Lerp (10.0f, 0.1f, scale);

				mat.SetTextureScale (_cMaskTex, new Vector2 (scale, scale));
	}

	public static void SetGlobalScaleWithoutLerp (Material mat, float scale)
	{
			// Writes the tiling as given, with no mapping; GetGlobalScaleWithoutLerp reads it back
			// unchanged.
			mat.SetTextureScale (_cMaskTex, new Vector2 (scale, scale));
	}

	public static float GetGlobalScale (Material mat)
	{
		Vector2 texScale = mat.GetTextureScale (_cMaskTex);
		// Inverts SetGlobalScale from the x tiling alone: tiling 5.05 gives a fraction of 0.5, and
		// Lerp(1, 0, 0.5) returns 0.5. Because Lerp clamps, tiling below 0.1 reads as 1 and tiling
		// above 10 reads as 0.
		float tilingFraction = (texScale.x - 0.1f) / 9.9f;
		return Mathf.Lerp (1.0f, 0.0f, tilingFraction);
	}

	public static float GetGlobalScaleWithoutLerp (Material mat)
	{
		Vector2 texScale = mat.GetTextureScale (_cMaskTex);
		// Returns the raw x tiling of the mask; y is ignored.
		return texScale.x;
	}
	#endregion

	#region 偏移
	/// <summary>
	/// Shifts each present layer texture by the same delta, each scaled by its own tiling through
	/// DeltaOffset, so a layer tiled twice as densely moves twice as far in offset units. The main
	/// texture is not moved.
	/// </summary>
	public static void SetGlobalOffset (Material mat, Vector2 offset)
	{
		if (mat.HasProperty (_cRedTex)) {
			mat.SetTextureOffset (_cRedTex, DeltaOffset (mat, _cRedTex, offset));
		}
		if (mat.HasProperty (_cGreenTex)) {
			mat.SetTextureOffset (_cGreenTex, DeltaOffset (mat,_cGreenTex, offset));
		}
		if (mat.HasProperty (_cBlueTex)) {
			mat.SetTextureOffset (_cBlueTex, DeltaOffset (mat,_cBlueTex, offset));
		}
		if (mat.HasProperty ("_BlackTex")) {
			mat.SetTextureOffset ("_BlackTex", DeltaOffset (mat, "_BlackTex", offset));
		}
		if (mat.HasProperty (_cMaskTex)) {
			Vector2 v2Offset = DeltaOffset (mat,_cMaskTex, offset);
			DebugLog.Log ("SetGlobalOffset masktex = "+v2Offset.x+" "+v2Offset.y+" ");
			mat.SetTextureOffset (_cMaskTex, v2Offset);
		}
	}

	public static Vector2 GetGlobalOffset (Material mat)
	{
		// The mask offset stands in as the global offset, since SetGlobalOffset moves it along
		// with the other layers.
		return mat.GetTextureOffset (_cMaskTex);
	}
		#endregion
		#endregion
		#region 主图
		public static Texture GetMainTexture (Material mat)
		{
			return GetTexture (mat, "_MainTex");
		}

		public static void SetMainTexture (Material mat, Texture texture)
		{
			SetTexture (mat, "_MainTex", texture);
		}

		public static void SetMainColor (Material mat, Color color)
		{
			SetColor (mat, "_Color", color);
		}

		public static Color GetMainColor (Material mat)
		{
			return GetColor (mat, "_Color");
		}

		public static void SetMainScale (Material mat, Vector2 scale)
		{
				SetTextureScale (mat, "_MainTex", scale);
		}

		public static Vector2 GetMainOffset (Material mat)
		{
			return GetTextureOffset(mat, "_MainTex");
		}

		public static void SetMainOffset (Material mat, Vector2 offset)
		{
				SetTextureOffset( mat, "_MainTex", offset );
		}
		#endregion
		#region 红色图
		public static void SetRedRotation (Material mat, float degrees)
		{
			// Wraps once here, and SetRotation wraps once more, so inputs below 1080 land in
			// range: 730 becomes 370 here and 10 there. Only the stored degrees change; this
			// layer's sine and cosine in the shader update on the next SetGlobalRotation.
			if (degrees >= 360.0f) {
				degrees -= 360.0f;
			}
		
			SetRotation (mat, "_RedRotation", degrees);
		}

		public static UnityEngine.Texture GetRedTexture (Material mat)
		{
			return GetTexture (mat, _cRedTex);
		}

		public static void SetRedTexture (Material mat, Texture texture)
		{
			SetTexture (mat, _cRedTex, texture);
		}

		public static Vector2 GetRedScale (Material mat)
		{
			return GetTextureScale (mat, _cRedTex);
		}

		public static void SetRedScale (Material mat, Vector2 scale)
		{
			SetTextureScale (mat, _cRedTex,scale);
		}

		public static Vector2 GetRedOffset (Material mat)
		{
			return GetTextureOffset (mat,  _cRedTex);
		}

		public static void SetRedOffset (Material mat, Vector2 offset)
		{
				SetTextureOffset(mat, _cRedTex, offset);
		}
		#endregion
		#region 绿色图

		public static void SetGreenRotation (Material mat, float degrees)
		{
			// Same double wrap and deferred sine and cosine update as SetRedRotation.
			if (degrees >= 360.0f) {
				degrees -= 360.0f;
			}
		
			SetRotation (mat, "_GreenRotation", degrees);
		}

		public static Texture GetGreenTexture (Material mat)
		{
			return GetTexture (mat, _cGreenTex);
		}

		public static void SetGreenTexture (Material mat, Texture texture)
		{
			SetTexture (mat, _cGreenTex, texture);
		}

		public static Vector2 GetGreenScale (Material mat)
		{
			return GetTextureScale (mat,  _cGreenTex);
		}

		public static void SetGreenScale (Material mat, Vector2 scale)
		{
				SetTextureScale(mat, _cGreenTex, scale);
		}

		public static Vector2 GetGreenOffset (Material mat)
		{
			return GetTextureOffset(mat, _cGreenTex);
		}

		public static void SetGreenOffset (Material mat, Vector2 offset)
		{
				SetTextureOffset(mat, _cGreenTex, offset);
		}
		#endregion
		#region 蓝色图
		public static void SetBlueRotation (Material mat, float degrees)
		{
			// Same double wrap and deferred sine and cosine update as SetRedRotation.
			if (degrees >= 360.0f) {
				degrees -= 360.0f;
			}
		
			SetRotation (mat, "_BlueRotation", degrees);
		}

		public static Texture GetBlueTexture (Material mat)
		{
			return GetTexture (mat, _cBlueTex);
		}

		public static void SetBlueTexture (Material mat, Texture texture)
		{
			SetTexture (mat, _cBlueTex, texture);
		}

		public static Vector2 GetBlueScale (Material mat)
		{
			return GetTextureScale (mat, _cBlueTex);
		}

		public static void SetBlueScale (Material mat, Vector2 scale)
		{
				SetTextureScale(mat, _cBlueTex, scale);
		}

		public static Vector2 GetBlueOffset (Material mat)
		{
			return GetTextureOffset(mat,  _cBlueTex);
		}

		public static void SetBlueOffset (Material mat, Vector2 offset)
		{
				SetTextureOffset(mat, _cBlueTex, offset);
		}
		#endregion
		#region 黑色图
		public static Texture GetBlackTexture (Material mat)
		{
			return GetTexture (mat, "_BlackTex");
		}

		public static void SetBlackTexture (Material mat, Texture texture)
		{
			SetTexture (mat, "_BlackTex", texture);
		}

		public static Vector2 GetBlackScale (Material mat)
		{
			return GetTextureScale (mat, "_BlackTex");
		}

		public static void SetBlackScale (Material mat, Vector2 scale)
		{
				SetTextureScale(mat, "_BlackTex", scale);
		}

		public static Vector2 GetBlackOffset (Material mat)
		{
			return GetTextureOffset(mat, "_BlackTex");
		}

		public static void SetBlackOffset (Material mat, Vector2 offset)
		{
				SetTextureOffset( mat, "_BlackTex", offset );
		}

		public static void SetBlackRotation (Material mat, float degrees)
		{
			// Same double wrap and deferred sine and cosine update as SetRedRotation.
			if (degrees >= 360.0f) {
				degrees -= 360.0f;
			}
			SetRotation (mat, "_BlackRotation", degrees);
		}
		#endregion
		#region 蒙版图

		public static void SetMaskRotation (Material mat, float degrees)
		{
			// Same double wrap and deferred sine and cosine update as SetRedRotation.
			if (degrees >= 360.0f) {
				degrees -= 360.0f;
			}
		
			SetRotation (mat, "_MaskRotation", degrees);
		}

		public static Texture GetMaskTexture (Material mat)
		{
			return GetTexture (mat, _cMaskTex);
		}

		public static void SetMaskTexture (Material mat, Texture texture)
		{
			SetTexture (mat, _cMaskTex, texture);
		}

		public static Vector2 GetMaskScale (Material mat)
		{
			return GetTextureScale (mat, _cMaskTex);
		}

		public static void SetMaskScale (Material mat, Vector2 scale)
		{
				SetTextureScale(mat, _cMaskTex, scale);
		}

		public static Vector2 GetMaskOffset (Material mat)
		{
			return GetTextureOffset(mat, _cMaskTex);
		}

		public static void SetMaskOffset (Material mat, Vector2 offset)
		{
				SetTextureOffset(mat, _cMaskTex, offset);
		}
		#endregion

		#region 材质查询

		public static Material GetMaterial (Transform transform)
		{
			if (null == transform) {
				return null;
			}

			// Returns null when the transform or its Renderer is missing.
			Renderer renderer = transform.GetComponent<Renderer> ();
			if (null == renderer) {
				return null;
			}

			// sharedMaterial is the material asset shared by every renderer that uses it, so
			// changes made through these helpers apply to all of those renderers rather than to a
			// per-renderer copy.
			return renderer.sharedMaterial;
		}
		#endregion

		#region 是否使用默认的灯光强度

		/// <summary>
		/// 是否使用默认的灯光强度
		/// </summary>
		/// <param name="mat">目标材质</param>
		/// <param name="useDefault">是否允许使用默认值</param>
		public static void UseDefaultLightIntensity(Material mat,bool useDefault)
		{
			// Stored as a float: 1 allows the default and 0 disallows it.
			SetFloat(mat, "_UseDefaultLightIntensity",(useDefault == false)?(0):(1));
		}

		/// <summary>
		/// 是否允许使用默认的灯光强度
		/// </summary>
		/// <returns><c>true</c> if default light intensity enabled; otherwise, <c>false</c>.</returns>
		/// <param name="mat">目标材质</param>
		public static bool DefaultLightIntensityEnabled(Material mat)
		{
			// Exact comparison with 1, so only a stored 1 counts; a missing property reads as 0
			// and gives false.
			return GetFloat(mat, "_UseDefaultLightIntensity") == 1.0f;
		}

		#endregion

		#region 环境光强度
		public static float GetHighlightIntensity (Material mat)
		{
			return GetFloat (mat, "_HighlightIntensity");
		}

		public static void SetHighlightIntensity (Material mat, float value)
		{				
			SetFloat (mat, "_HighlightIntensity", value);
		}
		#endregion

		#region 环境光颜色
		public static Color GetHighlightColor (Material mat)
		{
			return GetColor (mat, "_HighlightColor");
		}

		public static void SetHighlightColor (Material mat, Color color)
		{
				SetColor (mat, "_HighlightColor", color);
		}
		#endregion

		#region 通用方法
		
		/// <summary>
		/// 设置矩阵
		/// </summary>
		public static void SetRotationMatrix (Material mat, string propertyName, float rotation)
		{
			if (mat != null){
				// Rotation is in degrees about the z axis. TRS places the translation at (1, 1, 1)
				// with unit scale, and the matrix goes to the named property without a HasProperty
				// check.
				Quaternion q = Quaternion.Euler(0.0f,0.0f,rotation);
				Matrix4x4 matrix = Matrix4x4.TRS(Vector3.one, q, Vector3.one);
				mat.SetMatrix(propertyName, matrix);
			}
		}

		public static void SetRotation (Material mat, string propertyName, float rotation)
		{
			if (mat != null) {
				// Wraps once: 400 becomes 40, but negative values and values of 720 or more stay
				// out of range. Unlike the generic setters below, this writes the property even if
				// the material lacks it.
				if (rotation >= 360.0f) {
					rotation -= 360.0f;
				}
				mat.SetFloat (propertyName, rotation);
			}
		}

		/// <summary>
		/// Returns 0 for a null material or a missing property, so callers cannot tell an absent
		/// property from a stored 0.
		/// </summary>
		public static float GetFloat (Material mat, string propertyName)
		{				
			if (mat != null) {
				
				if (mat.HasProperty (propertyName)) {
					return mat.GetFloat (propertyName);
				}
			}

			return 0.0f;
		}

		public static void SetFloat (Material mat, string propertyName, float value)
		{				
			if (mat != null) {

				if (mat.HasProperty (propertyName)) {
					mat.SetFloat (propertyName, value);
				}
			}
		}

		public static Color GetColor (Material mat, string propertyName)
		{				
			if (mat != null) {
				
				if (mat.HasProperty (propertyName)) {
					return mat.GetColor (propertyName);
				}
			}

			// Gray is the fallback for a null material or a missing color property.
			return Color.gray;
		}

		public static void SetColor (Material mat, string propertyName, Color color)
		{				
			if (mat != null) {
				
				if (mat.HasProperty (propertyName)) {
					mat.SetColor (propertyName, color);
				}
			}
		}

		/// <summary>
		/// 获取纹理
		/// </summary>
		public static Texture GetTexture (Material mat, string propertyName)
		{				
			if (mat != null) {
				
				if (mat.HasProperty (propertyName)) {
					return mat.GetTexture (propertyName);
				}
			}

			return null;
		}

		public static void SetTexture (Material mat, string propertyName, Texture texture)
		{				
			if (mat != null) {
				
				if (mat.HasProperty (propertyName)) {
					mat.SetTexture (propertyName, texture);
				}
			}
		}

		/// <summary>
		/// 获取扩缩属性
		/// </summary>
		public static Vector2 GetTextureScale (Material mat, string propertyName)
		{				
			if (mat != null) {
				
				if (mat.HasProperty (propertyName)) {
					return mat.GetTextureScale (propertyName);
				}
			}

			// Falls back to identity tiling (1, 1), so a caller that multiplies by the scale
			// leaves its values unchanged.
			return Vector2.one;
		}

		public static void SetTextureScale (Material mat, string propertyName, Vector2 scale)
		{				
			if (mat != null) {
				
				if (mat.HasProperty (propertyName)) {
					mat.SetTextureScale (propertyName, scale);
				}
			}
		}

		public static Vector2 GetTextureOffset (Material mat, string propertyName)
		{				
			if (mat != null) {
				
				if (mat.HasProperty (propertyName)) {
					return mat.GetTextureOffset (propertyName);
				}
			}

			return Vector2.zero;
		}

		public static void SetTextureOffset (Material mat, string propertyName, Vector2 offset)
		{				
			if (mat != null) {
				
				if (mat.HasProperty (propertyName)) {
					mat.SetTextureOffset (propertyName, offset);
				}
			}
		}

		public static void SetVector (Material mat, string propertyName, Vector4 vector)
		{				
			if (mat != null) {

				if (mat.HasProperty (propertyName)) {
					mat.SetVector (propertyName, vector);
				}
			}
		}

		public static Vector4 GetVector (Material mat, string propertyName)
		{				
			if (mat != null) {

				if (mat.HasProperty (propertyName)) {
					return mat.GetVector (propertyName);
				}
			}

			return Vector4.zero;
		}

		#endregion

		#region 材质运算

		public static Vector2 DeltaOffset(Material mat, string propertyName, Vector2 deltaUV)
		{
			// Reads the offset and tiling without null or HasProperty checks, so callers must
			// confirm the property exists first, as SetGlobalOffset does.
			Vector2 uv = mat.GetTextureOffset (propertyName);
			Vector2 scaleUV = mat.GetTextureScale (propertyName);

			// Adds the delta scaled component by component by the tiling: offset (0.2, 0), tiling
			// (2, 3) and delta (0.1, 0.1) give (0.4, 0.3).
			return uv + new Vector2( deltaUV.x * scaleUV.x, deltaUV.y * scaleUV.y);
		}
		#endregion


		public static string ColorToHex(Color color)
		{
			// The implicit conversion to Color32 quantizes each channel to 0 to 255, and the
			// string takes the form #RRGGBBAA in uppercase, so opaque red becomes #FF0000FF.
			Color32 color32 = color;
			return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", color32.r, color32.g, color32.b, color32.a);
		}
		
		public static Color HexToColor(string hex)
		{
			// Removes every 0x and # anywhere in the string, not only a leading prefix.
			hex = hex.Replace ("0x", string.Empty);
			hex = hex.Replace ("#", string.Empty);
			
			// Alpha defaults to opaque. At least six hex digits must remain, or Substring throws,
			// and a pair that is not hex makes byte.Parse throw. For #FF8000 the result is r 255,
			// g 128, b 0, a 255.
			byte a = 255;
			byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
			byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
			byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
			
			// Alpha is parsed only when exactly eight digits remain; with seven, or more than
			// eight, the extra digits are ignored and alpha stays 255.
			if (hex.Length == 8){
				a = byte.Parse(hex.Substring(6,2), System.Globalization.NumberStyles.HexNumber);
			}
			
			return new Color32(r,g,b,a);
		}
	}
}
