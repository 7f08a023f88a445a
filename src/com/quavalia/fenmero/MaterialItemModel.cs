/*
 * Describes one material entry with string flags and loads its thumbnail texture through a shared
 * cache. GetThumbnail looks up the CacheManager thumbnail list by the full thumbnail path or URL.
 * On a miss it loads the image from the furniture texture directory, stores it with this entry's
 * wrap mode applied, and hands back the cached entry.
 */
using System;
using System.IO;
using UnityEngine;

namespace com.quavalia.fenmero {
	public class MaterialItemModel:ItemModel{

		//材质项编号
		public string	id	;
		//家具编号
		public string	model_id;
		//颜色类型
		public string	type	;
		//图片地址
		public string	pic_url	;
		//缩略图地址
		public string	thumbnail	;
		//图片名称
		public string	pic_name	;
		//颜色
		public string	color	;
		//遮罩平铺
		public string	mask_repeat	;
		//是否应用 mipmap
		public string	mask_mipmap;

		/// <summary>
		/// Only the exact string "1" turns mipmaps on; null, empty or "0" all give false.
		/// </summary>
		public bool GetMaskTextureMipmap() {
			return mask_mipmap == "1";
		}

		/// <summary>
		/// Likewise "1" selects Repeat, and every other value, null included, falls back to Clamp.
		/// </summary>
		public TextureWrapMode GetMaskTextureWrapMode() {
			if (mask_repeat == "1") {
				return TextureWrapMode.Repeat;
			}
			return TextureWrapMode.Clamp;
		}

		public void GetThumbnail(Action<Texture2D> callback) {
			_Load(thumbnail, AppConfig.FurnitureTextureImageDirectory, callback);
		}

		private void _Load(string assetNameOrURL, string localDir, Action<Texture2D> callback) {
			// A null callback skips all work, and an empty name answers null without touching the
			// cache.
			if (null == callback) {
				return;
			}
			if (string.IsNullOrEmpty(assetNameOrURL)) {
				callback(null);
				return;
			}
			// The cache key is the whole path or URL, so "a/b/wood.png" and "c/wood.jpg" each
			// keep their own texture.
			var keyName = assetNameOrURL;
			Texture2D tex2D = null;
			tex2D = Singleton<CacheManager>.Instance.FurnitureThumbnailList.Find(kvp=>kvp.Key == keyName).Value;
			if (null != tex2D) {
				callback(tex2D);
				return;
			}
			AssetUtility.LoadImageImmediate(localDir, assetNameOrURL, (Texture2D loadedTex2D)=> {
				_AddToCache(keyName, loadedTex2D, callback);
			});
		}

		private void _AddToCache(string keyName, Texture2D tex2D, Action<Texture2D> callback) {
			Singleton<CacheManager>.Instance.AddFurnitureThumbnailToCache(keyName, TextureUtility.Setting(tex2D, false, GetMaskTextureWrapMode()));
			// The callback receives the texture read back from the cache by key, not the tex2D
			// argument itself.
			callback(Singleton<CacheManager>.Instance.FurnitureThumbnailList.Find(kvp=>kvp.Key == keyName).Value);
		}
	}
}
