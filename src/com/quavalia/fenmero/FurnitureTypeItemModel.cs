/*
 * Holds one furniture category record. It maps the category code to a paving area type. It also
 * loads the category thumbnail through the shared FurnitureTypeThumbnailList cache, falling back
 * to the local FurnitureTypeImageDirectory. A texture loaded from disk is added to that cache
 * before the callback receives it.
 */
using System;
using UnityEngine;
using System.IO;

namespace com.quavalia.fenmero
{
	/// <summary>
	/// 家具类别项模型
	/// </summary>
	public class FurnitureTypeItemModel : ItemModel
	{
		public string code;

		public string id;

		public string name;

		/// <summary>
		/// 缩略图Url
		/// </summary>
		public string thumbnail_url;

		public string pid;

		public string type;

		public string maximum;

		public PavingAreaType GetPavingAreaType()
		{
			// A code without a hyphen gets one appended before lookup, so "A01" becomes "A01-",
			// while "A01-2" is passed unchanged; code must be non-null.
			string areaCode = code;
			if (!code.Contains("-"))
			{
				areaCode = code + "-";
			}

			return PavingAreaUtility.GetPavingAreaType(areaCode);
		}

		public void GetThumbnail(Action<Texture2D> callback)
		{
			_Load(thumbnail_url, AppConfig.FurnitureTypeImageDirectory, callback);
		}

		/// <summary>
		/// A null callback returns without loading; an empty URL answers null. The cache key is the
		/// file name without its extension, so "…/chair.png" is looked up as "chair".
		/// </summary>
		private void _Load(string assetNameOrURL, string localDir, Action<Texture2D> callback)
		{
			if (callback == null)
			{
				return;
			}
			if (string.IsNullOrEmpty(assetNameOrURL))
			{
				callback(null);
				return;
			}
			//获取物体名（无前缀路径，没有扩展名）
			string keyName = Path.GetFileNameWithoutExtension(assetNameOrURL);
			Texture2D tex2D = null;
			//从缓存加载
			tex2D = Singleton<CacheManager>.Instance.FurnitureTypeThumbnailList.Find((kvp) =>
			{
				return kvp.Key == keyName;
			}).Value;
			if (tex2D != null)
			{
				callback(tex2D);
				return;
			}
			else
			{
				//从本地加载
				AssetUtility.LoadImageImmediate(localDir, assetNameOrURL, (tex) =>
				{
					_AddToCache(keyName, tex, callback);
				});
			}
		}

		/// <summary>
		/// 添加纹理到缓存
		/// </summary>
		/// <param name="keyName">使用物体名当key，强制使用第一个最近加载的纹理为缓存</param>
		/// <param name="tex2D"></param>
		/// <param name="callback"></param>
		private void _AddToCache(string keyName, Texture2D tex2D, Action<Texture2D> callback)
		{
			// The callback receives the cache's entry for the key after the add, which need not be
			// the texture just loaded.
			Singleton<CacheManager>.Instance.AddFurnitureTypeThumbnailToCache(keyName, TextureUtility.Setting(tex2D, false, TextureWrapMode.Clamp));
			callback(Singleton<CacheManager>.Instance.FurnitureTypeThumbnailList.Find((kvp) =>
			{
				return kvp.Key == keyName;
			}).Value);
		}
	}
}
