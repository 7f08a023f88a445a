/*
 * Downloads remote files into a local cache directory and hands them back as raw bytes, textures
 * or asset bundle contents. There are two routes. The DownloadDataAsync overloads fetch bytes with
 * a WebClient and write them straight to disk, keeping each client in _webClientList so
 * ClearWebClientList can cancel it. Every other loader ends in LoadFromCacheOrDownload, which
 * wraps the _LoadFromCacheOrDownload coroutine in a Task and queues it on DownloadManager unless
 * it is to start at once. Cache file names come from the last segment of the URL, and _urlList,
 * shared by all coroutines, keeps one URL from being fetched twice at the same time.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace com.quavalia.fenmero
{
    /// <summary>
    /// Holds only static members; the two lists near the end are the state shared by every call.
    /// </summary>
    public sealed class AssetUtility
    {
        /// <summary>
        /// 清除WebClient
        /// </summary>
        public static void ClearWebClientList()
        {
            // Cancels every client from DownloadDataAsync that has not yet removed itself after a
            // success, then forgets them all, so a later call starts with an empty list.
            if (_webClientList != null)
            {
                _webClientList.ForEach(item => item.CancelAsync());
                _webClientList.Clear();
            }
        }

        #region DownloadDataAsync
        /// <summary>
        /// 子线程下载数据
        /// </summary>
        public static void DownloadDataAsync(string localDir, string remoteDir,
                                            string assetName, Action<float> onProgress,
                                            bool toLower = true)
        {
            // An empty remoteDir or assetName is reported as progress -1, the same value a failed
            // download reports, and no request is made.
            if (string.IsNullOrEmpty(remoteDir) || string.IsNullOrEmpty(assetName))
            {
                if (onProgress != null)
                {
                    onProgress(-1);
                }
                return;
            }

            string fileName = toLower ? assetName.ToLower() : assetName;

            string uriPath = Path.Combine(remoteDir, fileName);
            uriPath = uriPath.Replace("\\", "/");

            DownloadDataAsync(localDir,uriPath , onProgress);
        }

        /// <summary>
        /// This overload and the next pass null for the callback they do not take; the
        /// four-argument overload accepts either being null.
        /// </summary>
        public static void DownloadDataAsync(string localDir,string url, Action onFinished)
        {
            DownloadDataAsync(localDir, url, null, onFinished);
        }

        public static void DownloadDataAsync(string localDir, string url, Action<float> onProgress)
        {
            DownloadDataAsync(localDir,url, onProgress, null);
        }

        public static void DownloadDataAsync(string localDir ,string url, Action<float> onProgress, Action onFinished)
        {
            //！！！先判断文件是否已经缓存过
            string fileName = Path.GetFileName(url);

            // Only the URL's last segment names the local file, so a cached file with the same
            // name counts as this download whatever host or folder it came from; on a hit,
            // progress 1 and the finished callback run synchronously and no client is created.
            string localPath = Path.Combine(localDir, fileName);

            if (File.Exists(localPath))
            {
                if (onProgress != null)
                {
                    onProgress(1);
                }
                if (onFinished != null)
                {
                    onFinished();
                }
                return;
            }

            WebClient webClient = new WebClient();

            // 如果有attr丢失的状况, 读不了 xml, 会需要重下, 但这个时候文件已下载, 没法push到webClient.DownloadDataAsync里, 只能通过这个变量计数.
            float count = 0;

            #region webClient.DownloadDataCompleted
            // A zero-length file left at localPath is removed first, so an empty file never
            // satisfies the File.Exists check above on a later call.
            webClient.DownloadDataCompleted += (sender, e) =>
            {
                FileInfo fileInfo = new FileInfo(localPath);

                //删除文件0字节文件
                if (fileInfo.Exists && fileInfo.Length < 1)
                {
                    fileInfo.Delete();
                }

                // Success needs a non-empty result; an empty result with no error is retried in
                // the else branch instead of being written.
                if (e.Error == null && e.Result != null && (e.Result.Length > 0))
                {
                    // _CleanUnusedAssetFromCache joins localDir and the name without adding a
                    // separator, so it deletes this same file only when localDir ends with one;
                    // WriteAllBytes replaces the file in either case.
                    _CleanUnusedAssetFromCache(url, localDir); //！！！先清除之前缓存过的文件

                    File.WriteAllBytes(localPath, e.Result); //写到本地

                    if (onFinished != null)
                    {
                        onFinished(); //完成回调
                    }

                    // On success the client is cancelled and dropped from _webClientList, so
                    // ClearWebClientList only reaches clients that are still running or retrying.
                    WebClient targetWebClient = _webClientList == null ?
												null : _webClientList.Find(item => item == webClient);
                    if (targetWebClient != null)
					{
						targetWebClient.CancelAsync();
						_webClientList.Remove(targetWebClient);
					}
				}
                else
                {
                    // An error (a missing file, an unreachable host) is not retried: it reaches the
                    // caller as progress -1. A cancel by ClearWebClientList only ends the request.
                    if (e.Error != null)
                    {
                        if (!e.Cancelled && onProgress != null)
                        {
                            onProgress(-1); //下载失败
                        }
                        return;
                    }
                    // An empty result reissues the same request on the same client.
                    count = 0;
                    webClient.CancelAsync(); //取消请求
					webClient.DownloadDataAsync(new Uri(url)); //重新请求
				}
            };
            #endregion

            #region webClient.DownloadProgressChanged
            // count holds the bytes received so far; dividing that float by the long total gives
            // the fraction, so 512 of 2048 bytes reports 0.25.
            webClient.DownloadProgressChanged += (sender, e) =>
            {
                count = e.BytesReceived;

                if (onProgress != null)
                {
                    onProgress(count / e.TotalBytesToReceive); //进度回调
                }
            };
            #endregion

            webClient.DownloadDataAsync(new Uri(url)); //请求

            // The client is tracked right after its request starts so ClearWebClientList can
            // cancel it; it stays in the list until its download succeeds or the list is cleared.
            _webClientList.Add(webClient);
        }
        #endregion

        #region Download
        /// <summary>
        /// 立即下载文件
        /// </summary>
        public static void DownloadImmediate(string localDir, string url, Action<float> onProgress = null)
        {
            Download(localDir, url, onProgress, true);
        }

        /// <summary>
        /// Fetches url through LoadFromCacheOrDownload with progress but no WWW callback. The
        /// clean-up passed as onFinished runs only after a network fetch succeeds and just before
        /// the bytes are written; because WriteToCache never overwrites an existing file, removing
        /// the old copy first lets the new bytes land when both paths name the same file.
        /// </summary>
        public static void Download(string localDir, string url, Action<float> onProgress = null, bool immediateStart = false)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            string fileName = Path.GetFileName(url);
            string localPath = Path.Combine(localDir, fileName);

            LoadFromCacheOrDownload(url, localPath, null, onProgress, () =>
            {
                _CleanUnusedAssetFromCache(url, localDir);
            }, immediateStart);
        }

        /// <summary>
        /// 有版本管理的文件下载
        /// </summary>
        public static void DownloadAssetBundleImmediate(string localDir, string remoteDir, string assetName,
            string version, Action<float> onProgress)
        {
            DownloadAssetBundle(localDir, remoteDir, assetName, version, onProgress, true);
        }

        public static void DownloadAssetBundle(string localDir, string remoteDir, string assetName,
            string version, Action<float> onProgress, bool immediateStart = false)
        {
            // Empty inputs return without calling onProgress, unlike DownloadDataAsync, which
            // reports -1.
            if (string.IsNullOrEmpty(remoteDir) || string.IsNullOrEmpty(assetName))
            {
                return;
            }

            // The name is lower-cased and joined with forward slashes just as in
            // DownloadDataAsync, so both routes request the same URL for one asset.
            string fileName = assetName.ToLower();

            string uriPath = Path.Combine(remoteDir, fileName);
            uriPath = uriPath.Replace("\\", "/");

            Download(localDir, uriPath, onProgress, immediateStart);
        }
        #endregion

        #region LoadImage
        public static void LoadImageImmediate(string localDir, string url, Action<Texture2D> callback)
        {
            LoadImage(localDir, url, callback, true);
        }
        /// <summary>
        /// 加载Texture2D
        /// </summary>
        public static void LoadImage(string localDir, string url, Action<Texture2D> callback, bool immediateStart = false)
        {
            // A null WWW (empty url, no network, failed request) reaches the callback as a null
            // texture.
            Load(localDir, url, (www) =>
            {
                if (callback != null)
                {
                    Texture2D texture = www != null ? www.texture : null;
                    callback(texture);
                }
            }, immediateStart);
        }
        #endregion

        #region LoadAssetBundle
        public static void LoadAssetBundleImmediate(string localDir, string remoteDir,
                                                string assetName, string assetCode, Action<UnityEngine.Object> callback)
        {
            LoadAssetBundle(localDir, remoteDir, assetName, assetCode, callback, true);
        }

        public static void LoadPaveAssetBundleImmediate(string localDir, string remoteDir,
                                                string assetName, string assetCode, Action<Texture2D> callback)
        {
            LoadPaveAssetBundle(localDir, remoteDir, assetName, assetCode, callback, true);
        }

        /// <summary>
        /// 铺满图片
        /// </summary>
        public static void LoadPaveAssetBundle(string localDir, string remoteDir,
                                            string assetName, string assetCode, Action<Texture2D> callback, bool immediateStart = false)
        {
            // An empty remoteDir, assetName or assetCode answers null at once, without queuing any
            // task.
            if (string.IsNullOrEmpty(remoteDir) || string.IsNullOrEmpty(assetName) || string.IsNullOrEmpty(assetCode))
            {
                if (callback != null)
                {
                    callback(null);
                }
                return;
            }

            // The asset name keeps its case here, unlike DownloadAssetBundle, so the URL and cache
            // file use it exactly as given.
            string fileName = assetName;

            string uriPath = Path.Combine(remoteDir,fileName);
            uriPath = uriPath.Replace("\\", "/");

            Load(localDir, uriPath, (www) =>
            {
                if (callback != null)
                {
                    if (www != null)
                    {
                        // Only assetCode is lower-cased before the bundle is handed on.
                        _LoadPaveAssetFromAssetBundle(assetCode.ToLower(), www.assetBundle, callback);
                    }
                    else
                    {
                        callback(null);
                    }
                }
            }, immediateStart);
        }

        /// <summary>
        /// 加载AssetBundle
        /// </summary>
        public static void LoadAssetBundle(string localDir, string remoteDir, string assetName,
            string assetCode, Action<UnityEngine.Object> callback, bool immediateStart = false)
        {
            if (string.IsNullOrEmpty(remoteDir) || string.IsNullOrEmpty(assetName) || string.IsNullOrEmpty(assetCode))
            {
                if (callback != null)
                {
                    callback(null);
                }
                return;
            }

            // As in LoadPaveAssetBundle, neither assetName nor assetCode is lower-cased, so the
            // bundle's asset must be named with the same case.
            string fileName = assetName;

            string uriPath = Path.Combine(remoteDir,fileName);

            uriPath = uriPath.Replace("\\", "/");

            Load(localDir, uriPath, (www) =>
            {
                if (callback != null)
                {
                    if (www != null)
                    {
                        _LoadAssetFromAssetBundle(assetCode, www.assetBundle, callback);
                    }
                    else
                    {
                        callback(null);
                    }
                }
            }, immediateStart);
        }
        #endregion

        #region Load
        public static void LoadImmediate(string localDir, string url, Action<WWW> callback)
        {
            Load(localDir, url, callback, true);
        }
        /// <summary>
        /// 加载对应地址的图片或文件
        /// 如果缓存过直接使用缓存
        /// 如果没缓存直接下载，并且缓存生成的文件
        /// </summary>
        public static void Load(string localDir, string url, Action<WWW> callback, bool immediateStart = false)
        {
            // An empty url answers null synchronously; every other case answers later from the
            // coroutine, once its task runs.
            if (string.IsNullOrEmpty(url))
            {
                //url为空返回
                if (callback != null)
                {
                    callback(null);
                }
                return;
            }
            string fileName = string.Empty;

            string ossStr = "?imageView2/0/w/";
            if (url.Contains (ossStr)) 
			{
				//如果url包含“？imageview2/0/w/”oss云存储的图片压缩格式
				int ossIndex = url.IndexOf (ossStr);
				int lastIndex = url.LastIndexOf ("/");
				string noSizeUrl = url.Substring (0,ossIndex);
				string noExt = System.IO.Path.GetFileNameWithoutExtension(noSizeUrl);
				string extension = System.IO.Path.GetExtension (noSizeUrl);
				// The width is all that follows the last "/", whatever its number of digits.
				string sizeStr = url.Substring (lastIndex + 1);
				fileName = noExt + '_' + sizeStr + extension;
			} 
            else 
			{
				fileName = System.IO.Path.GetFileName (url);
			}

            string localPath = Path.Combine(localDir, fileName);

            // Load passes no progress callback; the clean-up runs on the same terms as in
            // Download.
            LoadFromCacheOrDownload(url, localPath, callback, null, () =>
            {
                _CleanUnusedAssetFromCache(url, localDir);
            }, immediateStart);
        }
        #endregion

        #region LoadFromCacheOrDownload
		public static void LoadFromCacheOrDownloadImmediate(string url, string localPath, Action<WWW> callback, 
														Action<float> onProgress = null, Action onFinished = null)
		{
			LoadFromCacheOrDownload (url, localPath, callback, onProgress, onFinished, true);
		}

		public static void LoadFromCacheOrDownload(string url, string localPath, Action<WWW> callback, 
														Action<float> onProgress = null, Action onFinished = null, 
														bool immediateStart = false)
		{
            // The coroutine is created here but runs only through the Task. With immediateStart
            // false the task is queued on DownloadManager; with true it is not handed to the
            // manager, and the flag goes to the Task itself.
            var task = new Task(_LoadFromCacheOrDownload(url, localPath, callback, onProgress, onFinished), immediateStart);

            if (immediateStart == false)
            {
                DownloadManager.Instance.Download(task);
            }
		}

		/// <summary>
		/// Deletes the file at localDir followed directly by the URL's file name; an empty url or a
		/// missing file does nothing.
		/// </summary>
		private static void _CleanUnusedAssetFromCache(string url, string localDir)
		{
			if (string.IsNullOrEmpty (url)) {
				return;
			}

			string fileName = Path.GetFileName(url);
			string localPath = localDir + fileName;

			if (File.Exists (localPath)) {
				File.Delete (localPath);
			}
		}

		/// <summary>
		/// Clients from DownloadDataAsync that are still running or retrying; only the success path
		/// and ClearWebClientList remove entries.
		/// </summary>
		private static List<WebClient> _webClientList = new List<WebClient>();

		/// <summary>
		/// URLs with a network fetch in progress. A coroutine that adds a URL removes it again at
		/// each exit after the add, and that removal is what releases any coroutine waiting on it.
		/// </summary>
		private static List<string> _urlList = new List<string>();

		private static IEnumerator _LoadFromCacheOrDownload(string url, string localPath, 
                                                                Action<WWW> callback, 
                                                                Action<float> onProgress = null,
                                                                Action onFinished = null)
        {
            #region download code
            // Picks the source before loading: a cached localPath is read through a file URL and
            // never rewritten; an uncached one is fetched from url and written to localPath on
            // success; with no connection the callback gets null and a toast is shown.
            string path = string.Empty;
            bool isWrite = false;

			//如果文件没有缓存过
			if (!FileUtility.IsCached(localPath)) {
				//判断网络连接是否正常，联网正常赋值给path判断是否写入缓存
				if (NetworkUtility.HasNetworkConnection) {
					path = url;
					isWrite = true;
				} else {
					if (callback != null) {
						callback(null);
					}
					PopupsManager.ShowToastShortTime ("联网失败，请检查网络连接是否正常！");
					yield break;
				}

				//如果urlist已经存在url表示已经在下载task执行队列中，不再执行。
				// Such a load waits for that fetch to end, then reads the file it cached.
				if (_urlList.Contains(url)) {
					// Waits one frame at a time. If the other fetch failed, no file is written, so
					// this load reads a missing file and ends in the error branch with a null
					// callback.
					while (_urlList.Contains(url)) {
						yield return null;
					}
					path = FileUtility.AddFileProtocoPrefixTo (localPath);
					isWrite = false;
				} else {
					_urlList.Add(url);
				}
			} else {
				//如果缓存过直接返回
				path = FileUtility.AddFileProtocoPrefixTo (localPath);
				isWrite = false;
			}

            // Reached only when the chosen source, url or the prefixed localPath, is empty; the
            // URL is released here as well so waiters do not spin forever.
            if (string.IsNullOrEmpty(path))
            {
                if (callback != null)
                {
                    callback(null);
                }
                DebugLog.LogError("url或localPath不存在...");
                if (_urlList.Contains(url)) {
                    _urlList.Remove(url);
                }
                yield break;
            }
            var www = new WWW(path);

            // Progress is reported once a frame while the request runs.
            while (!www.isDone)
            {
                if (onProgress != null)
                {
                    onProgress(www.progress);
                }
                yield return null;
            }

            yield return www;

			// Progress 1 is reported after errors too, so a progress bar always closes before the
			// result arrives.
			if (onProgress != null)
			{
				onProgress(1);
			}

            if (string.IsNullOrEmpty(www.error))
			{
				// isWrite is set only for a network fetch. onFinished runs before WriteToCache,
				// which skips existing files, so a stale copy can be removed first.
				if (isWrite)
				{
					if (onFinished != null) {
						onFinished();
					}
					//写入缓存
					FileUtility.WriteToCache(localPath, www.bytes);
				}
				if (callback != null)
				{
					callback(www);
				}
            }
            else
            {
                DebugLog.LogError(www.error);
                if (callback != null)
                {
                    callback(null);
                }
            }
			// Runs after both success and error, so every fetch that registered its URL releases
			// it.
			if (_urlList.Contains(url)) {
				_urlList.Remove(url);
			}
            #endregion
        }
        #endregion

        /// <summary>
        /// Loads the GameObject named assetName, null if the bundle has none of that name, and
        /// hands it to the callback, then unloads the bundle with false so objects already loaded
        /// from it stay usable while the bundle's own data is freed.
        /// </summary>
        private static void _LoadAssetFromAssetBundle(string assetName, UnityEngine.AssetBundle assetBundle, 
                                                        Action<UnityEngine.Object> callback)
        {
			if (callback != null)
			{
				//从AssetBundle中得到GameObjet
				UnityEngine.GameObject asset = assetBundle.LoadAsset<GameObject>(assetName);
				callback(asset);

				//卸载AssetBundle内存，true:彻底卸载，false：实例化无法卸载
				assetBundle.Unload(false);
			}
        }

        private static void _LoadPaveAssetFromAssetBundle(string assetName, UnityEngine.AssetBundle assetBundle,
                                                        Action<Texture2D> callback)
        {
            if (callback == null)
            {
                return;
            }
        }
    }
}
