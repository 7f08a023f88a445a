using System;
using System.IO;
using UnityEngine;

namespace com.quavalia.fenmero
{
	/// <summary>
	/// A scene style (e.g. modern, classic), with a picture shown on the home view.
	/// </summary>
	public class StyleTypeItemModel : ItemModel
	{
		public string id;
		//风格名称
		public string scene_style_name;
		//是否显示，1 显示
		public int visible;
		//排序，数字文本
		public string order;
		//缩略图Url
		public string thumbnail_url;

		/// <summary>
		/// Loads the picture like the other thumbnails: from the cache by file name, else from the
		/// local folder or the URL. A missing URL gives null.
		/// </summary>
		public void GetThumbnail(Action<Texture2D> callback)
		{
			if (callback == null)
			{
				return;
			}
			if (string.IsNullOrEmpty(thumbnail_url))
			{
				callback(null);
				return;
			}
			string keyName = Path.GetFileNameWithoutExtension(thumbnail_url);
			Texture2D tex2D = Singleton<CacheManager>.Instance.HouseTypeThumbnailList.Find((kvp) =>
			{
				return kvp.Key == keyName;
			}).Value;
			if (tex2D != null)
			{
				callback(tex2D);
				return;
			}
			AssetUtility.LoadImageImmediate(AppConfig.HouseStyleImageDirectory, thumbnail_url, (tex) =>
			{
				if (tex == null)
				{
					callback(null);
					return;
				}
				Singleton<CacheManager>.Instance.AddHouseTypeThumbnailToCache(keyName, TextureUtility.Setting(tex, false, TextureWrapMode.Clamp));
				callback(Singleton<CacheManager>.Instance.HouseTypeThumbnailList.Find((kvp) =>
				{
					return kvp.Key == keyName;
				}).Value);
			});
		}
	}
}
