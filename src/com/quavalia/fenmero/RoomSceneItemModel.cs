/*
 * Describes one room scene from the server and handles its life cycle: thumbnail and display text,
 * the asset file on disk, opening, preparing and closing the scene. Lookups go through ModelInfo
 * callbacks, so most getters take a callback instead of returning a value. Open loads the asset
 * bundle, instantiates it and passes it to InitScene, which parents it under AppConfig.RoomRoot,
 * corrects its cameras, sets shaders and light intensity, and fills the shared PavingManager
 * FurnitureModeDic and FurnitureTypeList. Close saves through RoomSceneInfo, then destroys the
 * scene and clears those shared collections, so InitScene for the next scene starts from empty
 * lists. Only one scene is expected to be open at a time, tracked in
 * AppConfig.CurrentRoomSceneInstance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace com.quavalia.fenmero
{
    public class RoomSceneItemModel : ItemModel
    {
        /// <summary>
        /// Server id of the scene; also the key for recent-open records and the file name of the
        /// saved client data that Reset deletes.
        /// </summary>
        public string id;
        public string scene_space_id;
        public string scene_style_id;
        public string scene_name;
        /// <summary>
        /// Name of the mesh root child inside the instantiated scene, and the name passed to the
        /// asset bundle loader in Open.
        /// </summary>
        public string code;
        /// <summary>
        /// Floor area as text; GetDisplayName puts it in front of "m²".
        /// </summary>
        public string square;
        public string scene_large_image;
        /// <summary>
        /// File name of the downloaded scene asset under AppConfig.RoomAssetDirectory;
        /// IsDownloaded, Download, DeleteAssetFromCache and Open all build the same path from it.
        /// </summary>
        public string asset_name;
        /// <summary>
        /// 最后修改时间
        /// </summary>
        public long update_time = 0;
        public string android_light_intensity;
        public string iphone_light_intensity;
        public int order;

        /// <summary>
        /// Last value reported by the download progress callback, or 0 after a failed directory
        /// request.
        /// </summary>
        private float mDownloadProgress;
        private bool mIsDownloading = false;

        private List<KeyValuePair<string, PavingAreaType>> mList = new List<KeyValuePair<string, PavingAreaType>>();

        /// <summary>
        /// Main camera local rotation and field of view as they were when InitScene ran, after its
        /// camera corrections.
        /// </summary>
        private Vector3 mMainCameraOrignalRotation;
        private float mMainCameraOrignalFOV;

        /// <summary>
        /// Reflection areas of the current scene; InitScene replaces the list whenever
        /// SkyBoxAreaUtility delivers one.
        /// </summary>
        private List<KeyValuePair<SceneReflectionAreaType, Transform>> mSceneAreaTypeList = new List<KeyValuePair<SceneReflectionAreaType, Transform>>();

        public float GetLightIntensity()
        {
            // Used whenever the platform's value (iphone_light_intensity on an iPhone,
            // android_light_intensity elsewhere) is null or empty.
            float curLightIntensity = 1.5f;
            string lightIntensity = PlatformManager.IsIosPlatform ? iphone_light_intensity : android_light_intensity;
            if (!string.IsNullOrEmpty(lightIntensity))
            {
                // The server writes a dot for decimals whatever the device's culture. float.Parse
                // throws on text that is not a number, so a malformed value stops the caller rather
                // than falling back to 1.5.
                curLightIntensity = float.Parse(lightIntensity, CultureInfo.InvariantCulture);
            }
            return curLightIntensity;
        }

        public float GetDownloadProgress()
        {
            return this.mDownloadProgress;
        }

        public bool IsDownloading()
        {
            return this.mIsDownloading;
        }

        public Vector3 GetMainCameraOrignalRotation()
        {
            return this.mMainCameraOrignalRotation;
        }

        public float GetMainCameraOrignalFOV()
        {
            return this.mMainCameraOrignalFOV;
        }

        /// <summary>
        /// 获取最近打开的时间戳
        /// </summary>
        public int GetRecentOpenTimestamp()
        {
            // A scene record whose ID is empty or "0" counts as never opened, so the result is 0
            // rather than a stale timestamp.
            SceneModel model = ClientInfo.FindScene(SceneType.RoomScene, this.id);
            if (string.IsNullOrEmpty(model.ID) || model.ID == "0")
            {
                return 0;
            }
            return model.RecentOpenTimestamp;
        }

        public List<KeyValuePair<SceneReflectionAreaType, Transform>> GetSceneAreaTypeList()
        {
            return this.mSceneAreaTypeList;
        }

        /// <summary>
        /// 记录最近打开的时间戳
        /// </summary>
        public void SetRecentOpenTimestamp(int timestamp)
        {
            // Stores a new record for this scene id; GetRecentOpenTimestamp reads it back from
            // ClientInfo.
            ClientInfo.AddScene(new SceneModel(SceneType.RoomScene, this.id, timestamp));
        }

        /// <summary>
        /// 最后修改时间
        /// </summary>
        public string GetUpdateTime()
        {
            // The stored value is handed over as its decimal string, for example 1700000000
            // becomes "1700000000".
            return DateTimeUtility.ConvertToUniversalTime(this.update_time.ToString());
        }

        /// <summary>
        /// 获取场景名称
        /// </summary>
        public string GetSceneName()
        {
            return this.scene_name;
        }

        /// <summary>
        /// 获取场景ID
        /// </summary>
        public string GetSceneId()
        {
            return this.id;
        }

        /// <summary>
        /// 获取场景空间类型
        /// </summary>
        public void GetRoomType(Action<string> callback)
        {
            // With no callback there is nothing to report to, so the room type list is not
            // requested at all.
            if (callback == null)
            {
                return;
            }
            ModelInfo.GetRoomType((KeyValuePair<bool, RoomTypeResponseModel> kvp) =>
            {
                if (!kvp.Key)
                {
                    callback(null);
                    return;
                }
                // The scene's scene_space_id is matched to an entry id; the callback receives null
                // when the request fails or no entry matches.
                RoomTypeItemModel item = kvp.Value.body.Find(
                    (RoomTypeItemModel value) =>
                    {
                        return value.id == this.scene_space_id;
                    }
                );
                callback(item == null ? null : item.scene_space_name);
            }, false);
        }

        /// <summary>
        /// 获取场景风格类型
        /// </summary>
        public void GetStyleType(Action<string> callback)
        {
            if (callback == null)
            {
                return;
            }
            ModelInfo.GetStyleType((KeyValuePair<bool, StyleTypeResponseModel> kvp) =>
            {
                if (!kvp.Key)
                {
                    callback(null);
                    return;
                }
                // Same lookup as GetRoomType, but matching scene_style_id against the style type
                // list.
                StyleTypeItemModel item = kvp.Value.body.Find(
                    (StyleTypeItemModel value) =>
                    {
                        return value.id == this.scene_style_id;
                    }
                );
                callback(item == null ? null : item.scene_style_name);
            }, false);
        }

        /// <summary>
        /// 获取场景名字
        /// </summary>
        public void GetDisplayName(Action<string> callback)
        {
            if (callback == null)
            {
                return;
            }
            // Room types are fetched first and style types only inside their callback, so both
            // lists are at hand at once; a failure of either request yields null.
            ModelInfo.GetRoomType((KeyValuePair<bool, RoomTypeResponseModel> kvpRoom) =>
            {
                if (!kvpRoom.Key)
                {
                    callback(null);
                    return;
                }
                ModelInfo.GetStyleType((KeyValuePair<bool, StyleTypeResponseModel> kvpStyle) =>
                {
                    if (!kvpStyle.Key)
                    {
                        callback(null);
                        return;
                    }
                    RoomTypeItemModel roomItem = kvpRoom.Value.body.Find(
                        (RoomTypeItemModel value) =>
                        {
                            return value.id == this.scene_space_id;
                        }
                    );
                    StyleTypeItemModel styleItem = kvpStyle.Value.body.Find(
                        (StyleTypeItemModel value) =>
                        {
                            return value.id == this.scene_style_id;
                        }
                    );
                    // Both names are needed for the long form; for example square "25", style
                    // "Modern" and room "Bedroom" give "25m² - Modern - Bedroom", while a missing
                    // match for either gives "25m²".
                    if (styleItem != null && roomItem != null)
                    {
                        callback(string.Format("{0}m² - {1} - {2}", this.square, styleItem.scene_style_name, roomItem.scene_space_name));
                    }
                    else
                    {
                        callback(string.Format("{0}m²", this.square));
                    }
                }, false);
            }, false);
        }

        /// <summary>
        /// 获取场景预览图片
        /// </summary>
        /// <param name="callback"></param>
        public void GetThumbnail(Action<Texture2D> callback)
        {
            // List.Find returns a default pair when nothing matches, so its Value is null and the
            // image is loaded instead of taken from the cache.
            Texture2D texture2D = Singleton<CacheManager>.Instance.RoomSceneThumbnailList.Find((KeyValuePair<string, Texture2D> kvp) => kvp.Key == this.scene_name).Value;
            if (texture2D != null)
            {
                if (callback != null)
                {
                    callback(texture2D);
                }
                return;
            }
            ModelInfo.GetOfficialResourceDir((KeyValuePair<bool, OfficialResourceDirResponseModel> kvp) =>
            {
                if (!kvp.Key)
                {
                    if (callback != null)
                    {
                        callback(null);
                    }
                    return;
                }
                // The relative image path is the server's scene image directory joined with
                // scene_large_image; backslashes that Path.Combine may insert are turned into
                // forward slashes.
                string localFileName = System.IO.Path.Combine(kvp.Value.body.scene_image, this.scene_large_image);
                localFileName = localFileName.Replace("\\", "/");
                AssetUtility.LoadImageImmediate(AppConfig.SceneRoomImageDirectory, localFileName, (Texture2D tex2D) =>
                {
                    // The loaded texture is processed with Clamp wrapping and cached under
                    // scene_name before the callback runs.
                    Singleton<CacheManager>.Instance.AddRoomSceneThumbnailToCache(this.scene_name, TextureUtility.Setting(tex2D, false, TextureWrapMode.Clamp));
                    if (callback != null)
                    {
                        if (tex2D != null)
                        {
                            // The callback gets the cached, processed entry rather than the raw
                            // tex2D.
                            callback(Singleton<CacheManager>.Instance.RoomSceneThumbnailList.Find((KeyValuePair<string, Texture2D> kvpItem) => kvpItem.Key == this.scene_name).Value);
                        }
                        else
                        {
                            callback(null);
                        }
                    }
                });
            }, false);
        }

        /// <summary>
        /// 检查场景是否已下载
        /// </summary>
        public bool IsDownloaded()
        {
            string localFileName = this.asset_name;
            string roomSceneSrc = AppConfig.RoomAssetDirectory + localFileName;
            FileInfo fileInfo = new FileInfo(roomSceneSrc);
            // A zero-length file is deleted, so it is reported as not downloaded and a fresh
            // download can replace it.
            if (fileInfo.Exists && fileInfo.Length < 1)
            {
                fileInfo.Delete();
            }
            if (File.Exists(roomSceneSrc))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 检查场景是否需要更新
        /// </summary>
        public bool HasUpdate()
        {
            // A scene that is not on disk reports no update.
            if (!IsDownloaded())
            {
                return false;
            }
            string localFileName = this.asset_name;
            string roomSceneSrc = AppConfig.RoomAssetDirectory + localFileName;
            return !File.Exists(roomSceneSrc);
        }

        /// <summary>
        /// 下载场景
        /// </summary>
        /// <param name="onProgress"></param>
        public void Download(Action<float> onProgress)
        {
            // Set before the resource directory request, so IsDownloading is true while that
            // request is still pending.
            this.mIsDownloading = true;
            ModelInfo.GetOfficialResourceDir((KeyValuePair<bool, OfficialResourceDirResponseModel> kvp) =>
            {
                if (!kvp.Key)
                {
                    this.mDownloadProgress = 0f;
                    if (onProgress != null)
                    {
                        // A progress of -1 tells the caller the download could not start; the
                        // stored progress goes back to 0.
                        onProgress(-1f);
                    }
                    this.mIsDownloading = false;
                    return;
                }
                AssetUtility.DownloadDataAsync(AppConfig.RoomAssetDirectory, kvp.Value.body.scene_asset, this.asset_name, delegate (float progress)
                {
                    this.mDownloadProgress = progress;
                    if (onProgress != null)
                    {
                        onProgress(progress);
                    }
                    // The busy flag is cleared once progress passes 0.99 rather than at exactly 1,
                    // so a final report just under 1 still counts as finished.
                    if (this.mDownloadProgress > 0.99f)
                    {
                        this.mIsDownloading = false;
                    }
                }, false);
            }, false);
        }

        /// <summary>
        /// 删除场景资源
        /// </summary>
        public void DeleteAssetFromCache()
        {
            string localFileName = this.asset_name;
            // Same path IsDownloaded checks, so after this the scene reports as not downloaded.
            string roomSceneSrc = AppConfig.RoomAssetDirectory + localFileName;
            if (File.Exists(roomSceneSrc))
            {
                File.Delete(roomSceneSrc);
            }
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            // Nothing happens unless the user confirms; the cancel action is null.
            PopupsManager.ShowConfirm("需要该场景还原到最初？", "重置", "取消", delegate
            {
                // Removes this scene's saved image and saved data file, then resets paving and the
                // in-memory scene info so the scene goes back to its initial state.
                string basePath = AppConfig.ClientRoomSceneDataDirectory + this.id;
                FileUtility.Delete(basePath + ".jpg");
                FileUtility.Delete(basePath + ".json");
                PavingAreaUtility.Reset();
                RoomSceneInfo.Clean();
            }, null);
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public void Close(Action onEnded)
        {
            // Tear-down waits until the save has finished, so the scene is still there while
            // RoomSceneInfo.Save runs.
            RoomSceneInfo.Save(delegate
            {
                if (null != Singleton<CacheManager>.Instance && Singleton<CacheManager>.Instance.RoomSceneThumbnailList != null)
                {
                    // The cached thumbnail for this scene is dropped, so the next GetThumbnail
                    // loads it from disk again.
                    int index = Singleton<CacheManager>.Instance.RoomSceneThumbnailList.FindIndex((KeyValuePair<string, Texture2D> kvpItem) => kvpItem.Key == this.scene_name);
                    if (index >= 0)
                    {
                        Singleton<CacheManager>.Instance.RoomSceneThumbnailList.RemoveAt(index);
                    }
                }
                if (AppConfig.RoomRoot.childCount > 0)
                {
                    // InitScene puts the opened scene under RoomRoot, so its first child is the
                    // scene to destroy.
                    UnityEngine.Object.Destroy(AppConfig.RoomRoot.GetChild(0).gameObject);
                }
                AppConfig.CurrentRoomSceneInstance = null;
                Singleton<HotspotManager>.Instance.Clear();
                // The shared furniture collections are emptied here because InitScene only adds to
                // them and skips keys already present.
                Singleton<PavingManager>.Instance.FurnitureModeDic.Clear();
                Singleton<PavingManager>.Instance.FurnitureTypeList.Clear();
                AppConfig.IsDecoration = false;
                if (onEnded != null)
                {
                    onEnded();
                }
                // Runs after onEnded, once the destroyed scene's assets are no longer referenced.
                Resources.UnloadUnusedAssets();
            });
        }

        /// <summary>
        /// 打开场景
        /// </summary>
        /// <param name="callback"></param>
        public void Open(Action<GameObject> callback = null)
        {
            // Set before loading starts, so the current instance is this scene even if loading
            // later fails.
            AppConfig.CurrentRoomSceneInstance = this;
            ModelInfo.GetOfficialResourceDir((KeyValuePair<bool, OfficialResourceDirResponseModel> kvp) =>
            {
                if (!kvp.Key)
                {
                    if (callback != null)
                    {
                        callback(null);
                    }
                    return;
                }
                // The asset is loaded from RoomAssetDirectory using the server's scene asset
                // directory, asset_name and code; a null object, a failed directory request or a
                // failed InitScene all end with callback(null).
                AssetUtility.LoadAssetBundleImmediate(AppConfig.RoomAssetDirectory, kvp.Value.body.scene_asset, this.asset_name, this.code, (UnityEngine.Object obj) =>
                {
                    if (obj == null)
                    {
                        if (callback != null)
                        {
                            callback(null);
                        }
                        return;
                    }
                    GameObject go = UnityEngine.Object.Instantiate(obj) as GameObject;
                    if (this.InitScene(go))
                    {
                        if (callback != null)
                        {
                            callback(go);
                        }
                    }
                    else if (callback != null)
                    {
                        callback(null);
                    }
                });
            }, false);
        }

        /// <summary>
        /// 场景预处理
        /// </summary>
        /// <param name="go"></param>
        public bool InitScene(GameObject go)
        {
            if (go == null)
            {
                DebugLog.LogError(this.code + "(Scene) is not found！");
                return false;
            }
            if (Singleton<PavingManager>.Instance == null)
            {
                Singleton<PavingManager>._applicationIsQuitting = false;
            }
            // Unity expects only one active AudioListener, so any listener in the loaded scene is
            // removed.
            AudioListener[] audioListener = go.GetComponentsInChildren<AudioListener>();
            if (audioListener != null)
            {
                for (int j = 0; j < audioListener.Length; j++)
                {
                    UnityEngine.Object.Destroy(audioListener[j]);
                }
            }
            // Parenting happens before the mesh check; a rejected scene is destroyed, so it does not
            // stay under RoomRoot.
            go.transform.SetParent(AppConfig.RoomRoot);
            // The scene's geometry is the child named after code; without it the scene cannot be
            // set up and is rejected.
            Transform tsfMesh = go.transform.Find(this.code);
            if (tsfMesh == null)
            {
                DebugLog.LogError(this.code + "(Mesh) is not found！！");
                UnityEngine.Object.Destroy(go);
                return false;
            }
            AppConfig.RoomSceneMeshRoot = tsfMesh;
            // May be null when the scene has no such child; SkyboxRoot is set either way.
            Transform tsfSkyboxRoot = go.transform.Find(Constants.sCameraTarget);
            AppConfig.SkyboxRoot = tsfSkyboxRoot;
            this._InitRenderSetting(go);
            SkyBoxAreaUtility.GetSkyBoxAreaTranformList(delegate (List<KeyValuePair<SceneReflectionAreaType, Transform>> list)
            {
                this.mSceneAreaTypeList = list;
            });
            HideWholeFurnitureScheme hideWholeFurnitureScheme = go.GetComponent<HideWholeFurnitureScheme>();
            UITexture[] uiTexs = go.transform.GetComponentsInChildren<UITexture>();
            if (uiTexs != null)
            {
                foreach (UITexture uiTex in uiTexs)
                {
                    uiTex.shader = Shader.Find("AC/Unlit/Transparent Colored");
                }
            }
            Transform tsfMainCamera = go.transform.Find("Main Camera");
            // A scene without a "Main Camera" child falls back to Camera.main, and the checks
            // below then apply to that camera.
            Camera mainCamera = tsfMainCamera != null ? tsfMainCamera.GetComponent<Camera>() : Camera.main;
            if (tsfMainCamera != null && !tsfMainCamera.CompareTag("MainCamera"))
            {
                tsfMainCamera.tag = "MainCamera";
                DebugLog.LogWarning(this.scene_name + " 场景中Main Camera对象的Tag设置不正确，应为MainCamera！");
            }
            // Each wrong setting is corrected and logged rather than rejecting the scene: Default
            // layer only, solid colour clear and depth -1.
            if (mainCamera.cullingMask != (1 << LayerMask.NameToLayer("Default")))
            {
                mainCamera.cullingMask = 1 << LayerMask.NameToLayer("Default");
                DebugLog.LogWarning(this.scene_name + " 场景中Main Camera对象的相机渲染层设置不正确，应为Default！");
            }
            if (mainCamera.clearFlags != CameraClearFlags.SolidColor)
            {
                mainCamera.clearFlags = CameraClearFlags.SolidColor;
                DebugLog.LogWarning(this.scene_name + " 场景中Main Camera对象的Clear Flags设置不正确，应为SolidColor！");
            }
            if (mainCamera.depth != -1f)
            {
                mainCamera.depth = -1f;
                DebugLog.LogWarning(this.scene_name + " 场景中Main Camera对象的相机深度depth设置不正确，应为-1！");
            }
            // Recorded after the corrections, for the GetMainCameraOrignal getters.
            this.mMainCameraOrignalRotation = mainCamera.transform.localEulerAngles;
            this.mMainCameraOrignalFOV = mainCamera.fieldOfView;
            Transform tsf360Camera = go.transform.Find("360 Camera");
            if (tsf360Camera != null)
            {
                Camera camera = tsf360Camera.GetComponent<Camera>();
                if (!tsf360Camera.CompareTag("360Camera"))
                {
                    tsf360Camera.tag = "360Camera";
                    DebugLog.LogWarning(this.scene_name + " 场景中360 Camera对象的Tag设置不正确，应为360Camera！");
                }
                // Depth 0 is higher than the main camera's -1, so Unity draws the 360 camera after
                // it; it sees only the Skybox layer.
                if (camera.depth != 0f)
                {
                    camera.depth = 0f;
                    DebugLog.LogWarning(this.scene_name + " 场景中360 Camera对象的相机深度depth设置不正确，应为0！");
                }
                if (camera.cullingMask != (1 << LayerMask.NameToLayer("Skybox")))
                {
                    camera.cullingMask = 1 << LayerMask.NameToLayer("Skybox");
                    DebugLog.LogWarning(this.scene_name + " 场景中360 Camera对象的相机渲染层设置不正确，应为Skybox！");
                }
            }
            AppConfig.IsAutoRotateCamera = false;
            // Each direct child of the mesh root is registered in FurnitureModeDic, and children
            // with no children of their own get no material processing.
            foreach (Transform transform in tsfMesh)
            {
                DebugLog.Log(" curTransform.name  = " + transform.name);
                this.AddFurnitureModeDicFormFurnitureRecordTypeScheme(transform);
                // Names with one of these prefixes are furniture types; note that "M" alone
                // matches any name beginning with M.
                if (transform.name.StartsWith("GXGG") || transform.name.StartsWith("GYG") || transform.name.StartsWith("GJG") || transform.name.StartsWith("GDSG") || transform.name.StartsWith("GXG") || transform.name.StartsWith("GDG") || transform.name.StartsWith("GCBG") || transform.name.StartsWith("TDD") || transform.name.StartsWith("M") || transform.name.StartsWith("GCG") || transform.name.StartsWith("GSG") || transform.name.StartsWith("LMZ") || transform.name.StartsWith("D2_GYG") || transform.name.StartsWith("D3_GYG") || transform.name.StartsWith("D2_GSG"))
                {
                    // Each type is listed once, and a hide scheme on the scene root can keep a
                    // type out of the list.
                    if (!Singleton<PavingManager>.Instance.FurnitureTypeList.Contains(transform.name))
                    {
                        if (hideWholeFurnitureScheme != null)
                        {
                            if (!hideWholeFurnitureScheme.IsHideArea(transform.name))
                            {
                                Singleton<PavingManager>.Instance.FurnitureTypeList.Add(transform.name);
                            }
                        }
                        else
                        {
                            Singleton<PavingManager>.Instance.FurnitureTypeList.Add(transform.name);
                        }
                    }
                }
                
                if (transform.childCount > 0)
                {
                    // A group named "ignore" in any letter case has all its descendant renderers
                    // set to AC/Diffuse and nothing registered below it.
                    if (transform.name.ToLower() == "ignore")
                    {
                        Renderer[] renderers = transform.GetComponentsInChildren<Renderer>();
                        if (renderers != null)
                        {
                            foreach (Renderer renderer in renderers)
                            {
                                if (renderer.sharedMaterial != null)
                                {
                                    renderer.sharedMaterial.shader = Shader.Find("AC/Diffuse");
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (Transform curTransform in transform)
                        {
                            if (curTransform.GetComponent<Renderer>() != null)
                            {
                                var shareMaterial = curTransform.GetComponent<Renderer>().sharedMaterial;
                                if (shareMaterial == null)
                                {
                                    DebugLog.LogError(string.Format("{0}场景的{1}材质已丢失！", this.scene_name, curTransform.name));
                                    shareMaterial = new Material(Shader.Find("Legacy Shaders/Diffuse"));
                                }

                                // Renderers with a mesh get a MeshCollider if they have none, so
                                // physics raycasts can hit them.
                                if (curTransform.GetComponent<MeshFilter>() != null && curTransform.GetComponent<MeshCollider>() == null)
                                {
                                    curTransform.gameObject.AddComponent<MeshCollider>();
                                }

                                // Children of the DDZ and QQZ groups use the AC/AR shader and are
                                // registered directly by name; all other groups get the
                                // lightmapped shader and nested setup.
                                if (transform.name == "DDZ" || transform.name == "QQZ")
                                {
                                    shareMaterial.shader = Shader.Find("AC/AR");
                                    if (!Singleton<PavingManager>.Instance.FurnitureModeDic.ContainsKey(curTransform.name))
                                    {
                                        Singleton<PavingManager>.Instance.FurnitureModeDic.Add(curTransform.name, curTransform);
                                    }
                                }
                                else
                                {
                                    shareMaterial.shader = Shader.Find("AC/Lightmapped/Diffuse");
                                    this.ConfigChildTransform(curTransform);
                                    this.AddFurnitureModeDicFormFurnitureRecordScheme(curTransform);
                                }
                                this.SetLightIntensity(shareMaterial);
                            }
                            else
                            {
                                // A child without a renderer is set up only when it carries a
                                // FurnitureRecordScheme.
                                FurnitureRecordScheme recordScheme = curTransform.GetComponent<FurnitureRecordScheme>();
                                if (recordScheme != null)
                                {
                                    this.ConfigChildTransform(curTransform);
                                    this.AddFurnitureModeDicFormFurnitureRecordScheme(curTransform);
                                }
                            }
                        }
                        // Printed after each group, so the log shows the collections growing as
                        // groups are processed.
                        foreach (KeyValuePair<string, Transform> kvp in Singleton<PavingManager>.Instance.FurnitureModeDic)
                        {
                            DebugLog.Log("=========== " + kvp.Key);
                        }
                        foreach (string strType in Singleton<PavingManager>.Instance.FurnitureTypeList)
                        {
                            DebugLog.Log("=========== type " + strType);
                        }
                    }
                }
            }
            return true;
        }

        public void SetLightIntensity(Material material)
        {
            // The intensity comes from GetLightIntensity, so every material in the scene gets the
            // same platform value.
            float curLightIntensity = this.GetLightIntensity();
            ShaderUtility.SetLightIntensity(material, curLightIntensity);
        }

        public void ConfigGroupChildTransform(Transform transform)
        {
            FurnitureRecordScheme recordScheme = transform.GetComponent<FurnitureRecordScheme>();
            // Only group schemes are handled; any other transform is left unchanged, which also
            // ends the recursion below.
            if (recordScheme != null && recordScheme.IsGroup)
            {
                // Dictionary.Add throws on a duplicate key, so every registration here first
                // checks ContainsKey and the first transform with a name wins.
                if (!Singleton<PavingManager>.Instance.FurnitureModeDic.ContainsKey(recordScheme.transform.name))
                {
                    Singleton<PavingManager>.Instance.FurnitureModeDic.Add(recordScheme.transform.name, recordScheme.transform);
                }
                List<Transform> childCollection = GameUtility.GetChildCollection(transform);
                foreach (Transform child in childCollection)
                {
                    Renderer renderer = child.GetComponent<Renderer>();
                    if (renderer != null)
                    {
                        Material materialShare = child.GetComponent<Renderer>().sharedMaterial;
                        // A missing material is left as it is, as InitScene leaves it.
                        if (materialShare != null)
                        {
                            materialShare.shader = Shader.Find("AC/Lightmapped/Diffuse");
                            this.SetLightIntensity(materialShare);
                        }
                        List<Transform> childSubCollection = GameUtility.GetChildCollection(child);
                        foreach (Transform subChild in childSubCollection)
                        {
                            // A GMK- or GMB- object is registered, and so is each descendant
                            // renderer whose name differs from it, each getting the lightmapped
                            // shader.
                            if (subChild.name.StartsWith("GMK-") || subChild.name.StartsWith("GMB-"))
                            {
                                string GMName = subChild.name;
                                if (!Singleton<PavingManager>.Instance.FurnitureModeDic.ContainsKey(GMName))
                                {
                                    Singleton<PavingManager>.Instance.FurnitureModeDic.Add(GMName, subChild);
                                    DebugLog.Log("===============   = " + GMName);
                                }
                                Renderer[] renderers = subChild.GetComponentsInChildren<Renderer>();
                                foreach (Renderer descendantRenderer in renderers)
                                {
                                    if (descendantRenderer.transform.name != subChild.name)
                                    {
                                        Material descendantMaterial = descendantRenderer.sharedMaterial;
                                        descendantMaterial.shader = Shader.Find("AC/Lightmapped/Diffuse");
                                        this.SetLightIntensity(descendantMaterial);
                                        if (!Singleton<PavingManager>.Instance.FurnitureModeDic.ContainsKey(descendantRenderer.transform.name))
                                        {
                                            Singleton<PavingManager>.Instance.FurnitureModeDic.Add(descendantRenderer.transform.name, descendantRenderer.transform);
                                        }
                                    }
                                }
                            }
                            else if (subChild.name.StartsWith("HandleKnob-") || subChild.name.StartsWith("GX-") || subChild.name.StartsWith("LMZ-"))
                            {
                                if (!Singleton<PavingManager>.Instance.FurnitureModeDic.ContainsKey(subChild.name))
                                {
                                    Singleton<PavingManager>.Instance.FurnitureModeDic.Add(subChild.name, subChild);
                                }
                            }
                            // Glass parts, marked by a slave scheme with GLASS material type, get
                            // the transparent shader; any other renderer gets the lightmapped one.
                            var subRenderer = subChild.GetComponent<Renderer>();
                            if (subRenderer != null)
                            {
                                Material subMaterial = subChild.GetComponent<Renderer>().sharedMaterial;
                                FurnituresSlaveRecordScheme slaveRecordScheme = subChild.GetComponent<FurnituresSlaveRecordScheme>();
                                if (slaveRecordScheme != null && slaveRecordScheme.furnitureMaterialType == FurnitureMaterialType.GLASS)
                                {
                                    subMaterial.shader = Shader.Find("AC/Transparent/Diffuse");
                                }
                                else
                                {
                                    subMaterial.shader = Shader.Find("AC/Lightmapped/Diffuse");
                                }
                                this.SetLightIntensity(subMaterial);
                            }
                        }
                    }
                    else
                    {
                        // A child without a renderer is checked again as a possible nested group.
                        this.ConfigGroupChildTransform(child);
                    }
                }
            }
        }

        public void ConfigTransform(Transform transform)
        {
            Renderer renderer = transform.GetComponent<Renderer>();
            if (renderer != null)
            {
                Material materialShare = transform.GetComponent<Renderer>().sharedMaterial;
                materialShare.shader = Shader.Find("AC/Lightmapped/Diffuse");
                this.SetLightIntensity(materialShare);
            }
        }

        public void ConfigChildTransform(Transform transform)
        {
            // A transform with no children has nothing to set up.
            if (transform.childCount == 0)
            {
                return;
            }
            // The transform itself is first handled as a group, if it is one, and then its
            // children are set up below.
            this.ConfigGroupChildTransform(transform);
            List<Transform> childCollection = GameUtility.GetChildCollection(transform);
            foreach (Transform child in childCollection)
            {
                Renderer renderer = child.GetComponent<Renderer>();
                if (renderer != null)
                {
                    var materialShare = child.GetComponent<Renderer>().sharedMaterial;
                    if (materialShare != null)
                    {
                        materialShare.shader = Shader.Find("AC/Lightmapped/Diffuse");
                        this.SetLightIntensity(materialShare);
                    }
                    // Same prefix rules as in ConfigGroupChildTransform, applied one level higher.
                    if (child.name.StartsWith("GMK-") || child.name.StartsWith("GMB-"))
                    {
                        string GMName = child.name;
                        if (!Singleton<PavingManager>.Instance.FurnitureModeDic.ContainsKey(GMName))
                        {
                            Singleton<PavingManager>.Instance.FurnitureModeDic.Add(GMName, child);
                            DebugLog.Log("===============  GM = " + GMName);
                        }
                        Renderer[] renderers = child.GetComponentsInChildren<Renderer>();
                        foreach (Renderer descendantRenderer in renderers)
                        {
                            if (descendantRenderer.transform.name != child.name)
                            {
                                Material descendantMaterial = descendantRenderer.sharedMaterial;
                                descendantMaterial.shader = Shader.Find("AC/Lightmapped/Diffuse");
                                this.SetLightIntensity(descendantMaterial);
                                if (!Singleton<PavingManager>.Instance.FurnitureModeDic.ContainsKey(descendantRenderer.transform.name))
                                {
                                    Singleton<PavingManager>.Instance.FurnitureModeDic.Add(descendantRenderer.transform.name, descendantRenderer.transform);
                                }
                            }
                        }
                    }
                    else if (child.name.StartsWith("HandleKnob-") || child.name.StartsWith("GX-") || child.name.StartsWith("LMZ-"))
                    {
                        if (!Singleton<PavingManager>.Instance.FurnitureModeDic.ContainsKey(child.name))
                        {
                            Singleton<PavingManager>.Instance.FurnitureModeDic.Add(child.name, child);
                        }
                    }

                }
                else
                {
                    // Children without a renderer are set up only if they are groups.
                    this.ConfigGroupChildTransform(child);
                }
            }
        }

        private void AddFurnitureModeDicFormFurnitureRecordTypeScheme(Transform t)
        {
            FurnitureRecordTypeScheme recordTypeScheme = t.GetComponent<FurnitureRecordTypeScheme>();
            // The key is the scheme's FurnitureCode, or the transform name when there is no scheme
            // or the code is null or empty.
            string key = string.Empty;
            if (recordTypeScheme != null)
            {
                key = recordTypeScheme.FurnitureCode;
                if (string.IsNullOrEmpty(key))
                {
                    key = t.name;
                }
            }
            else
            {
                key = t.name;
            }
            // The first transform registered under a key is kept and later ones are ignored.
            if (!Singleton<PavingManager>.Instance.FurnitureModeDic.ContainsKey(key))
            {
                Singleton<PavingManager>.Instance.FurnitureModeDic.Add(key, t);
            }
        }

        private void AddFurnitureModeDicFormFurnitureRecordScheme(Transform transform)
        {
            FurnitureRecordScheme recordScheme = transform.GetComponent<FurnitureRecordScheme>();
            string key = string.Empty;
            if (recordScheme != null)
            {
                // A group is not registered itself; each child is handled in turn, recursing
                // through nested groups down to their non-group members.
                if (recordScheme.IsGroup)
                {
                    List<Transform> childCollection = GameUtility.GetChildCollection(transform);
                    foreach (Transform child in childCollection)
                    {
                        this.AddFurnitureModeDicFormFurnitureRecordScheme(child);
                    }
                }
                else
                {
                    key = transform.name;
                    if (!Singleton<PavingManager>.Instance.FurnitureModeDic.ContainsKey(key))
                    {
                        Singleton<PavingManager>.Instance.FurnitureModeDic.Add(key, transform);
                    }
                }
            }
            else
            {
                key = transform.name;
               if (!Singleton<PavingManager>.Instance.FurnitureModeDic.ContainsKey(key))
               {
                   Singleton<PavingManager>.Instance.FurnitureModeDic.Add(key, transform);
               }
            }
        }

        private void _InitRenderSetting(GameObject go)
        {
            RenderSetting sceneRenderSetting = go.GetComponent<RenderSetting>();
            // Without a RenderSetting component the global settings are left as they are,
            // including those set by the previously opened scene.
            if (sceneRenderSetting == null)
            {
                return;
            }
            RenderSettings.ambientEquatorColor = sceneRenderSetting.AmbientEquatorColor;
            RenderSettings.ambientGroundColor = sceneRenderSetting.AmbientGroundColor;
            RenderSettings.ambientIntensity = sceneRenderSetting.AmbientIntensity;
            RenderSettings.ambientLight = sceneRenderSetting.AmbientLight;
            // Ambient mode is always Flat, whatever the scene component holds.
            RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
            RenderSettings.ambientProbe = sceneRenderSetting.AmbientProbe;
            RenderSettings.ambientSkyColor = sceneRenderSetting.AmbientSkyColor;
            RenderSettings.customReflection = sceneRenderSetting.CustomReflection;
            RenderSettings.defaultReflectionMode = sceneRenderSetting.DefaultReflectionMode;
            RenderSettings.defaultReflectionResolution = sceneRenderSetting.DefaultReflectionResolution;
            RenderSettings.flareFadeSpeed = sceneRenderSetting.FlareFadeSpeed;
            RenderSettings.flareStrength = sceneRenderSetting.FlareStrength;
            RenderSettings.fog = sceneRenderSetting.Fog;
            RenderSettings.fogColor = sceneRenderSetting.FogColor;
            RenderSettings.fogDensity = sceneRenderSetting.FogDensity;
            RenderSettings.fogEndDistance = sceneRenderSetting.FogEndDistance;
            RenderSettings.fogMode = sceneRenderSetting.FogMode;
            RenderSettings.fogStartDistance = sceneRenderSetting.FogStartDistance;
            RenderSettings.haloStrength = sceneRenderSetting.HaloStrength;
            RenderSettings.reflectionBounces = sceneRenderSetting.ReflectionBounces;
            RenderSettings.reflectionIntensity = sceneRenderSetting.ReflectionIntensity;
        }
    }
}
