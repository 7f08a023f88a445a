/*
 * Describes one paving type with string settings for its shader, its per-channel offsets and
 * rotations, and its mask, and fetches the images it needs. Thumbnails are found through the
 * official resource directory from ModelInfo. DownloadThumbnail saves the file into the paving
 * thumbnail folder unless FileUtility already has it cached, while GetThumbnail loads it as a
 * texture. GetMaskTexture loads the mask from a pave asset bundle using asset_name and pave_code.
 * An empty name or a failed directory lookup ends in a callback with null, or with no argument for
 * downloads.
 */
using System;
using System.IO;
using UnityEngine;

namespace com.quavalia.fenmero {
	public class PavingTypeItemModel : ItemModel {

		public string	product_type_id	;
		public string	product_type_code	;
		public string	paving_category_id	;
		public string	name	;

		public string	pave_code	;
		public string	asset_name	;
		public string	shader_name	;
		public string	method_name	;
		public string	mask_repeat	;
		public string	mask_mipmap	;

		public string	display_channel_number	;
		public string	black_offset	;
		public string	black_rotation	;
		public string	red_offset	;
		public string	red_rotation	;
		public string	green_offset	;
		public string	green_rotation	;
		public string	blue_offset	;
		public string	blue_rotation	;
		public string	mask_scale	;
		public string	mask_offset	;
		public string	mask_rotation	;

		public string	paving_thumbnail	;
		public string	paving_area;

		public bool GetMaskTextureMipmap() {
			return mask_mipmap == "1";
		}

		//遮罩平铺选项转自动换行枚举
		public TextureWrapMode GetMaskTextureWrapMode() {
			if (mask_repeat == "1") { // 重复（拉伸）
				return TextureWrapMode.Repeat;
			}
			return TextureWrapMode.Clamp; // 边缘拉伸
		}

		public void DownloadThumbnail(Action callback) {
			_Download(paving_thumbnail, AppConfig.PavingThumbnailImageDirectory, AssetType.Thumbnail, callback);
		}

		//加载缩略图
		public void GetThumbnail(Action<Texture2D> callback) {
			_Load(paving_thumbnail, AppConfig.PavingThumbnailImageDirectory, AssetType.Thumbnail, callback);
		}

		//获取铺砖遮罩图
		public void GetMaskTexture(Action<Texture2D> callback) {
			if (null == callback) {
				return;
			}
			if (string.IsNullOrEmpty(asset_name)) {
				callback(null);
				return;
			}
			// The key drops the folder and extension, so "masks/oak.png" gives "oak".
			var keyName = Path.GetFileNameWithoutExtension(asset_name);
			ModelInfo.GetOfficialResourceDir((kvp)=> {
				if (!kvp.Key) {
					if (null != callback) {
						callback(null);
					}
					return;
				}
				// Unlike thumbnails, the mask comes from a pave asset bundle under the remote
				// paving_mask folder. The bundle is chosen by asset_name and pave_code, with
				// PaveMaskAssetDirectory as the local folder.
				AssetUtility.LoadPaveAssetBundleImmediate(AppConfig.PaveMaskAssetDirectory, kvp.Value.body.paving_mask, asset_name, pave_code, (texture)=> {
					if (null == texture) {
						if (null != callback) {
							callback(null);
						}
						return;
					}
					_AddToCache(AssetType.Mask, keyName, texture, callback);
				});
			});
		}

		//下载纹理图
		private void _Download(string assetNameOrURL, string localDir, AssetType assetType, Action callback) {
			if (string.IsNullOrEmpty(assetNameOrURL)) {
				// The callback still fires for an empty name, so a caller waiting on it is not
				// left without an answer.
				if (null != callback) {
					callback();
				}
				return;
			}

			///
			/// 首先检查本地文件是否已经存在，如果存在直接使用。
			/// 将 url 中最后一个/右侧的字符串作为本地文件名。
			///
			var fileName = assetNameOrURL;
			// The cache check uses the whole assetNameOrURL exactly as given as the file name.
			if (FileUtility.IsCached(localDir, fileName)) {
				if (null != callback) {
					callback();
				}
				return;
			}
			ModelInfo.GetOfficialResourceDir((kvp)=> {
				// On failure the callback runs at once, as it does when there is nothing to fetch.
				if (!kvp.Key) {
					if (null != callback) {
						callback();
					}
					return;
				}
				var remoteDir = string.Empty;
				// The switch covers both AssetType values; remoteDir would stay empty only for a
				// value that has no case.
				switch(assetType) {
					case AssetType.Thumbnail:
						remoteDir = kvp.Value.body.paving_thumbnail;
						break;
					case AssetType.Mask:
						remoteDir = kvp.Value.body.paving_mask;
						break;
				}
				// For example, "remote/thumbs" and "oak.png" combine to "remote/thumbs/oak.png".
				// On Windows, Path.Combine inserts a backslash, which Replace turns back into a
				// forward slash.
				var url = Path.Combine(remoteDir, assetNameOrURL).Replace("\\", "/");// 注意 Path.Combine 和 Unity 中路径分隔符的兼容问题
				AssetUtility.DownloadDataAsync(localDir, url, null, callback);
			});
		}

		//加载纹理图
		private void _Load(string assetNameOrURL, string localDir, AssetType assetType, Action<Texture2D> callback) {
			if (null == callback) {
				return;
			}
			if (string.IsNullOrEmpty(assetNameOrURL)) {
				callback(null);
				return;
			}

			///
			/// 首先检查本地文件是否已经存在，如果存在直接使用。
			/// 将 url 中最后一个/右侧的字符串作为本地文件名。
			///
			var fileName = assetNameOrURL;
			var keyName = Path.GetFileNameWithoutExtension(fileName);
			// Unlike _Download, this makes no local cache check first and always asks for the
			// resource directory, because it needs the full URL to load the image.
			ModelInfo.GetOfficialResourceDir((kvp)=> {
				if (!kvp.Key) {
					callback(null);
					return;
				}
				var remoteDir = string.Empty;
				switch(assetType) {
					case AssetType.Thumbnail:
						remoteDir = kvp.Value.body.paving_thumbnail;
						break;
					case AssetType.Mask:
						remoteDir = kvp.Value.body.paving_mask;
						break;
				}
				var url = Path.Combine(remoteDir, assetNameOrURL).Replace("\\", "/");// 注意 Path.Combine 和 Unity 中路径分隔符的兼容问题
				AssetUtility.LoadImageImmediate(localDir, url, (tex2D)=> {
					_AddToCache(assetType, keyName, tex2D, callback);
				});
			});
		}

		//加入缓存
		private void _AddToCache(AssetType assetType, string keyName, Texture2D tex2D, Action<Texture2D> callback) {
			// Passes tex2D, which may be null, straight to a non-null callback without touching
			// any cache list.
			if (null != callback) {
				callback(tex2D);
			}
		}
		/// <summary>
		/// Selects which remote folder of the resource directory an asset comes from:
		/// paving_thumbnail or paving_mask.
		/// </summary>
		private enum AssetType {
			Thumbnail,
			Mask,
		}
	}
}
