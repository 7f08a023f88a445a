/*
 * Describes one saved panorama and manages its local copy in a folder named after scene_id under
 * AppConfig.PanoramaDirectory. SaveAssetToCache writes a thumbnail and six faces as JPG files on a
 * background thread. LoadAssetFromCache reads one face back into a texture by its
 * PanoramaImageType name, and IsDownloaded treats the folder as complete when it holds exactly
 * seven files. CleanAssetFromCache deletes the folder, and the share methods pass thumbnail_url,
 * url and name to ShareManager or open url directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace com.quavalia.fenmero {
	public class PanoramaItemModel:ItemModel{

		//场景编号
		public string	scene_id	;
		public string	company_id	;
		public string user_id;
		public string product_ids;
		public string name;
		public string clicks_number;
		public string dir;
		public string thumbnail_url;
		public string create_time;
		public string url;



		/// <summary>
		/// The folder is created if it is absent, so even a read-only check such as IsDownloaded
		/// leaves an empty folder behind.
		/// </summary>
		public string GetCacheDir() {
			var dir = AppConfig.PanoramaDirectory + scene_id + "/";
			if (!Directory.Exists(dir)) {
				Directory.CreateDirectory(dir);
			}
			return dir;
		}
		public string GetCreationTime() {
			return DateTimeUtility.ConvertToUniversalTime(create_time);
		}
		public void GetThumbnail(Action<Texture2D> callback) {
			AssetUtility.LoadImageImmediate(GetCacheDir(), GetThumbnailUrl(), callback);
		}
		public bool IsDownloaded() {
			var dir = GetCacheDir();
			if (!Directory.Exists(dir)) {
				return false;
			}
			// Seven matches the files SaveAssetToCache writes: the thumbnail plus front, back,
			// left, right, up and down. Any other file count, including extra files, reads as not
			// downloaded.
			var filePaths = Directory.GetFiles(dir);
			return null != filePaths && filePaths.Length == 7;
		}

		public void GetProductList(Action<List<FurnitureItemModel>> callback) {
			if (null == callback) {
				return;
			}
			// A null or empty product_ids answers null at once.
			if (null == product_ids || product_ids.Length < 1) {
				callback(null);
				return;
			}
		}
		private string GetThumbnailUrl() {
			return thumbnail_url;
		}

		public void ShareToWeChat() {
			Singleton<ShareManager>.Instance.ShareUrlToWeChatFriend(GetThumbnailUrl(), "木工有约虚拟间全景", url, name);
		}
		public void ShareToWeChatMoment() {
			Singleton<ShareManager>.Instance.ShareUrlToWeChatMoment(GetThumbnailUrl(), "木工有约虚拟间全景", url, name);
		}
		public void ShareToQQ() {
			Singleton<ShareManager>.Instance.ShareUrlToQQ(GetThumbnailUrl(), "VR全景", url, name);
		}
		public void ShareToBrowser() {
			NativeManager.OpenURL(url);
		}
		public void ShareToAlbum(Texture2D tex2D) {
			var title = name + "_" + DateTime.Now.ToString("yyyyMMddHHmmss");
		}
		public void SaveAssetToCache(byte[] thumbnailBytes, byte[] frontBytes, byte[] backBytes, byte[] leftBytes, byte[] rightBytes, byte[] upBytes, byte[] downBytes) {
			// Each face goes to a fixed file name that overwrites an earlier save. The writes
			// finish later on another thread, so IsDownloaded can report false until all seven
			// files exist.
			string localDir = GetCacheDir();
			if (!Directory.Exists(localDir)) {
				Directory.CreateDirectory(localDir);
			}
			Loom.RunAsync(()=> {//访问磁盘可能会阻塞，所以异步存储。
				File.WriteAllBytes(localDir + "thumbnail.jpg", thumbnailBytes);
				File.WriteAllBytes(localDir + "front.jpg", frontBytes);
				File.WriteAllBytes(localDir + "back.jpg", backBytes);
				File.WriteAllBytes(localDir + "left.jpg", leftBytes);
				File.WriteAllBytes(localDir + "right.jpg", rightBytes);
				File.WriteAllBytes(localDir + "up.jpg", upBytes);
				File.WriteAllBytes(localDir + "down.jpg", downBytes);
			});
		}
		public Texture2D LoadAssetFromCache(PanoramaImageType type) {
			var dir = GetCacheDir();
			// The enum name becomes the file name, so PanoramaImageType names must match those
			// written by SaveAssetToCache; for example, a value named front reads front.jpg.
			var filePath = dir + type.ToString() + ".jpg";
			if (!Directory.Exists(dir) || !File.Exists(filePath)) {
				return null;
			}
			// The 4x4 size is only an initial size, because LoadImage resizes the texture to the
			// JPG's real dimensions.
			var tex2D = new Texture2D(4, 4, TextureFormat.RGB24, false);
			var bytes = File.ReadAllBytes(filePath);
			tex2D.LoadImage(bytes);
			tex2D.wrapMode = TextureWrapMode.Clamp;
			return tex2D;
		}
		public void CleanAssetFromCache() {
			var dir = GetCacheDir();
			if (Directory.Exists(dir)) {
				// The recursive delete removes every cached image together with the folder itself.
				Directory.Delete(dir, true);
			}
		}
		/// <summary>
		/// Reports progress across seven files; with 2 files done and the third at 0.5, value is
		/// 2.5 / 7 ≈ 0.36. A progress of 1 or more marks the current file done through the ref
		/// counter.
		/// </summary>
		private void _Download(ref int downloaded, float progress, Action<float> onProgress) {
			var current = downloaded + progress;
			var total = 7f;
			var value = current / total;
			if (progress >= 1) {
				downloaded++;
			}
			if (null != onProgress) {
				onProgress(value);
			}
		}
		public void Open(Action<float> onProgress = null) {
		}

		public void Close(Action<float> onProgress = null) {
		}
	}
}
