/*
 * Holds one furniture record as parsed from a server response, and fetches that record's thumbnail
 * texture and 3D model. The thumbnail is looked up in the shared CacheManager list first, keyed by
 * the URL's file name without extension. If it is not there, it is loaded from the local directory
 * and added to that cache. The model path first resolves the official resource directory through
 * ModelInfo.GetOfficialResourceDir, then loads the asset bundle from FurnitureAssetDirectory and
 * hands back a fresh instance. Download records its progress in two private fields that
 * IsDownloading and GetDownloadProgress read back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

namespace com.quavalia.fenmero
{
	/// <summary>
	/// 家具模型
	/// </summary>
	public class FurnitureItemModel : ItemModel
	{
		#region Properties
		/// <summary>
		/// 材质Group Id
		/// </summary>
		public string material_group_id;

		/// <summary>
		/// 家具编号
		/// </summary>
		public string code;

		/// <summary>
		/// 家具缩略图URL
		/// </summary>
		public string thumbnail_url;

		/// <summary>
		/// 家具阴影贴图URL
		/// </summary>
		public string shadow_map;

		/// <summary>
		/// 家具模型名称
		/// </summary>
		public string model_name;

		/// <summary>
		/// 家具模型资源文件名
		/// </summary>
		public string asset_name;

		/// <summary>
		/// 价格
		/// </summary>
		public string price;

		/// <summary>
		/// 家具Id
		/// </summary>
		public string id;

		/// <summary>
		/// 父级家具类型
		/// </summary>
		public FurnitureTypeItemModel model_type;

		/// <summary>
		/// 家具高度
		/// </summary>
		public string height;

		/// <summary>
		/// 创建时间
		/// </summary>
		public string create_time;

		/// <summary>
		/// 贴图材质URL
		/// </summary>
		public string tga_url;

		/// <summary>
		/// 旋转角度
		/// </summary>
		public string rotation;

		/// <summary>
		/// 家具深度
		/// </summary>
		public string depth;

		/// <summary>
		/// 家具宽度
		/// </summary>
		public string width;

		/// <summary>
		/// 风格
		/// </summary>
		public string style;

		/// <summary>
		/// 是否软体
		/// </summary>
		public bool is_soft;

		/// <summary>
		/// 通道图
		/// </summary>
		public string channel_graph;

		/// <summary>
		/// 材质列表
		/// </summary>
		public List<MaterialItemModel> material;
		#endregion

		#region Properties for Unity Action
		/// <summary>
		/// 区间分割序号
		/// </summary>
		public int UnitIndex { get; set; }

		/// <summary>
		/// 区间分割个数
		/// </summary>
		public int UnitNumber { get; set; }

		/// <summary>
		/// Backing field for IsAllowMove; the property reads and writes it with no checks or side
		/// effects.
		/// </summary>
		private bool isAllowMove;

		/// <summary>
		/// 是否允许移动
		/// </summary>
		public bool IsAllowMove
		{
			get { return isAllowMove; }
			set { isAllowMove = value; }
		}
		#endregion

		/// <summary>
		/// Last progress value passed back by Download's callback; it is set to 0 when the resource
		/// directory lookup fails.
		/// </summary>
		private float mDownloadProgress;
		/// <summary>
		/// Set to true as soon as Download starts. It is cleared only when the directory lookup
		/// fails or reported progress goes above 0.99.
		/// </summary>
		private bool mIsDownloading;

		public Vector3 GetUnitBeginPosition()
		{
			// unit_begin_position is stored as "x,y,z" text, for example "1.5,0,2" gives (1.5, 0,
			// 2).
			return StringToVector3(unit_begin_position);
		}

		public float GetDownloadProgress()
		{
			return mDownloadProgress;
		}

		public bool IsDownloading()
		{
			return mIsDownloading;
		}

		public void GetThumbnail(Action<Texture2D> callback)
		{
			_Load(thumbnail_url, AppConfig.FurnitureThumbnailImageDirectory, callback);
		}

		/// <summary>
		/// Resolves a texture from cache or local storage and always answers through the callback
		/// when the callback is not null. A null callback returns at once without loading anything.
		/// For "…/sofa_01.png" the cache key is "sofa_01".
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
			tex2D = Singleton<CacheManager>.Instance.FurnitureThumbnailList.Find((kvp) =>
			{
				// List.Find returns a default pair when nothing matches, so its Value is null and
				// control falls through to the local load.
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
					// The loaded texture goes through _AddToCache, which both stores it and
					// invokes the caller's callback.
					_AddToCache(keyName, tex, callback);
				});
			}
		}

		/// <summary>
		/// 获取模型（请调用DownloadModel，如果不为null再调用）
		/// </summary>
		/// <param name="callback"></param>
		public void GetFurnitureModel(Action<GameObject> callback)
		{
			if (callback == null)
			{
				return;
			}
			if (string.IsNullOrEmpty(asset_name))
			{
				callback(null);
				return;
			}

			// The bundle load needs body.model_asset from the resource directory response, so it
			// cannot start until this lookup answers; a false Key means the lookup failed and the
			// caller gets null.
			ModelInfo.GetOfficialResourceDir((kvp) =>
			{
				if (!kvp.Key)
				{
					if (callback != null)
					{
						callback(null);
					}
					return;
				}
				//从本地加载
				AssetUtility.LoadAssetBundleImmediate(AppConfig.FurnitureAssetDirectory, kvp.Value.body.model_asset, asset_name, code.ToLower(), (asset) =>
				{
					if (asset == null)
					{
						if (callback != null)
						{
							callback(null);
						}
						return;
					}
					// Each call makes a new instance that the caller owns and must destroy.
					GameObject obj = GameObject.Instantiate(asset) as GameObject;
					if (callback != null)
					{
						// The instance is attached to the current room scene before the caller
						// sees it, so CurrentRoomSceneInstance must be set whenever the model is
						// requested.
						AppConfig.CurrentRoomSceneInstance.ConfigChildTransform(obj.transform);
						callback(obj);
					}
				});
			}, false);
		}

		/// <summary>
		/// 是否已经下载
		/// </summary>
		/// <returns></returns>
		public bool IsDownloaded()
		{
			string filename = asset_name;
			string directory = AppConfig.FurnitureAssetDirectory;
			// The path is plain concatenation, so FurnitureAssetDirectory has to end with a path
			// separator.
			string filepath = directory + filename;
            
            FileInfo fileInfo = new FileInfo(filepath);
            // A zero-length file is deleted here so that it counts as not downloaded.
            if (fileInfo.Exists && fileInfo.Length < 1)
            {
                fileInfo.Delete();
            }

			if (File.Exists(filepath))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 下载
		/// </summary>
		/// <param name="onProgress">正在下载中(0-1)，小于0表示异常，1表示下载完成</param>
		public void Download(Action<float> onProgress)
		{
			// Set before the asynchronous lookup so IsDownloading reports true straight away.
			mIsDownloading = true;

			ModelInfo.GetOfficialResourceDir((kvp) =>
			{
				if (!kvp.Key)
				{
					mDownloadProgress = 0f;
					if (onProgress != null)
					{
						// -1 tells the caller the download could not start.
						onProgress(-1);
					}
					mIsDownloading = false;
					return;
				}

				AssetUtility.DownloadDataAsync(AppConfig.FurnitureAssetDirectory, kvp.Value.body.model_asset, asset_name, (progress) =>
				{
					mDownloadProgress = progress;
					if (onProgress != null)
					{
						onProgress(progress);
					}
					// Compares against 0.99 instead of exactly 1 so that a float progress value
					// close to 1 still ends the downloading state.
					if (mDownloadProgress > 0.99f)
					{
						mIsDownloading = false;
					}
				}, false);
			}, false);
		}

		/// <summary>
		/// 从本地删除资源文件
		/// </summary>
		public void DeleteAssetFromCache()
		{
			// Removes only the bundle file; cached thumbnails and the progress fields are left
			// unchanged.
			string path = AppConfig.FurnitureAssetDirectory + asset_name;
			if (File.Exists(path))
			{
				File.Delete(path);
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
            // After adding, the callback gets whatever the cache holds for the key, which need not
            // be the texture just loaded.
            Singleton<CacheManager>.Instance.AddFurnitureThumbnailToCache(keyName, TextureUtility.Setting(tex2D, false, TextureWrapMode.Clamp));
			callback(Singleton<CacheManager>.Instance.FurnitureThumbnailList.Find((kvp) =>
			{
				return kvp.Key == keyName;
			}).Value);
		}

		/// <summary>
		/// Parses "x,y,z" into a Vector3. Empty input, or any count of parts other than three,
		/// gives Vector3.zero. A blank part counts as 0, so "1,,3" gives (1, 0, 3). float.Parse
		/// uses the current culture and throws on text that is not a number.
		/// </summary>
		private Vector3 StringToVector3(string str)
		{
			if (string.IsNullOrEmpty(str))
			{
				return Vector3.zero;
			}
			string[] sArray = str.Split(',');
			if (sArray == null)
			{
				return Vector3.zero;
			}
			if (sArray.Length == 3)
			{
				float x = !string.IsNullOrEmpty(sArray[0]) ? float.Parse(sArray[0]) : 0;
				float y = !string.IsNullOrEmpty(sArray[1]) ? float.Parse(sArray[1]) : 0;
				float z = !string.IsNullOrEmpty(sArray[2]) ? float.Parse(sArray[2]) : 0;
				return new Vector3(x, y, z);
			}
			return Vector3.zero;
		}

		#region 移动摆放
		/// <summary>
		/// Placement data for moving and arranging the piece in a scene; GetUnitBeginPosition
		/// parses unit_begin_position.
		/// </summary>
		public string pid;
		public string scene_id;
		public string unit_begin_position;
		public string move_position;
		public string move_direction;
		public string furniture_width_position;
		public string group_id;
		public int number;
		public int is_scene_default;
		#endregion
	}
}
