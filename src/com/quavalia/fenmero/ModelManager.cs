using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.IO;
using UnityEngine;

namespace com.quavalia.fenmero
{
    //数据服务管理
    public sealed class ModelManager
    {

        public static event Action onLogoutEvent;

        public static void OnLogin(string mobile, string password, Boolean keepPassword, Action<KeyValuePair<Boolean, TokenResponseModel>> callback)
        {
            ModelInfo.GetToken(mobile, password, (kvp) =>
             {
                 if (kvp.Key == true)
                 {
                     AppConfig.IsLogined = true;
                     string id = kvp.Value.body.id;
                     LoginInfo.Save(new LoginInfo(id, mobile, password, keepPassword, UserType.USER));
                 }

                 callback?.Invoke(kvp);
             }, false);
        }



        public static void OnLogout(Action callback)
        {

            try
            {
                Clear();
                AppConfig.IsLogined = false;
            }
            catch (Exception ex)
            {
                DebugLog.Log(ex);
            }

            callback?.Invoke();
        }

        public static void OnTryLogin(Action<UserItemModel> callback)
        {
            if (callback == null)
                return;

            ModelInfo.Visitor((kvp) =>
            {
                if (kvp.Key == true && kvp.Value.body != null)
                {
                    AppConfig.IsLogined = true;
                    string id = kvp.Value.body.id;
                    string sign = kvp.Value.body.sign;
                    LoginInfo.Save(new LoginInfo(id, sign, UserType.VISITOR));
                }

                callback?.Invoke(kvp.Value?.body);
            }, true);
        }

        public static void OnRegister(string mobile, string password, string vcode, string visitorSign, Action<UserItemModel> callback)
        {
            if (callback == null)
                return;

            ModelInfo.Register(mobile, password, vcode, visitorSign, (kvp) =>
            {
                if (kvp.Key == false || kvp.Value == null || kvp.Value.body == null)
                {
                    callback(null);
                    return;
                }

                callback(kvp.Value.body);

            
            }, true);
        }

        public static void OnEditUserPassword(string mobile, string password, string vcode, Action<EditUserPasswordItemModel> callback)
        {
            if (callback == null)
                return;

            ModelInfo.EditUserPassword(mobile, password,  vcode, (kvp) =>
            {
                if (kvp.Key == false || kvp.Value == null || kvp.Value.body == null)
                {
                    callback(null);
                    return;
                }

                callback(kvp.Value.body);


            }, true);


        }

        public static void GetIdentifyingCode(string mobile, string type,  Action<IdentifyingCodeItemModel> callback)
        {
            if (callback == null)
                return;

            ModelInfo.GetIdentifyingCode(mobile, type, (kvp) =>
            {
                if (kvp.Key == false || kvp.Value == null || kvp.Value.body == null)
                {
                    callback(null);
                    return;
                }

                callback(kvp.Value.body);


            }, true);
        }




        public static void Clear()
        {
            System.IO.Directory.Delete(AppConfig.ServerDataDirectory, true);
            ModelInfo.Clear();
            AssetUtility.ClearWebClientList();
            if (AppConfig.CurrentRoomSceneInstance != null)
                AppConfig.CurrentRoomSceneInstance.Close(null);
        }

        public static  void OnSync(Action onSyncFinished)    
        {

            CoroutineManager.Excute(NetworkUtility.CheckConnectionToMasterServer((hasNetwork)=>
            {

                if (hasNetwork == true)
                {
                    AppConfig.IsSyncing = true;

                    AppConfig.OnSyncFinished = onSyncFinished;


                    Clear();
                    LoginInfo info = LoginInfo.Read();

                    if (string.IsNullOrEmpty(info.Account) || string.IsNullOrEmpty(info.Password))
                    {
                        AppConfig.IsSyncing = false;
                        onSyncFinished?.Invoke();
                        return;
                    }



                    int maxSyncCount = 9;

                    ModelInfo.GetToken(info.Account, info.Password, (kvp) =>
                    {
                        ModelInfo.GetOfficialResourceDir((result) =>
                        {
                            _SyncCallBack(ref maxSyncCount, onSyncFinished, result.Value?.GetType().Name);
                        }, false);

                        ModelInfo.GetStyleType((result) =>
                        {
                            _SyncCallBack(ref maxSyncCount, onSyncFinished, result.Value?.GetType().Name);
                        }, false);

                        ModelInfo.GetRoomType((result) =>
                        {
                            _SyncCallBack(ref maxSyncCount, onSyncFinished, result.Value?.GetType().Name);
                        }, false);

                        ModelInfo.GetRoomScene((result) =>
                        {
                            _SyncCallBack(ref maxSyncCount, onSyncFinished, result.Value?.GetType().Name);
                        }, false);

                        ModelInfo.GetFurniture((result) =>
                        {
                            _SyncCallBack(ref maxSyncCount, onSyncFinished, result.Value?.GetType().Name);
                        }, false);

                        ModelInfo.GetFurnitureType((result) =>
                        {
                            _SyncCallBack(ref maxSyncCount, onSyncFinished, result.Value?.GetType().Name);
                        }, false);

                        ModelInfo.GetHotspot((result) =>
                        {
                            _SyncCallBack(ref maxSyncCount, onSyncFinished, result.Value?.GetType().Name);
                        }, false);

                        ModelInfo.GetModelGroupList((result) =>
                        {
                            _SyncCallBack(ref maxSyncCount, onSyncFinished, result.Value?.GetType().Name);
                        }, false);

                        ModelInfo.GetMaterialGroup((result) =>
                        {
                            _SyncCallBack(ref maxSyncCount, onSyncFinished, result.Value?.GetType().Name);
                        }, false);
                    }, false);


                }
                else
                {
                    onSyncFinished?.Invoke();
                    PopupsManager.ShowAlert("无法更新数据，请检查网络连接是否正常...", "知道了", null);
                }
            },15f));
        }

        private static void _SyncCallBack(ref int value, Action onSyncFinished,string typeName)
        {
            value--;
            if (value <= 0)
            {
                onSyncFinished?.Invoke();
                AppConfig.IsSyncing = false;
            }

        }

        #region StyleType

        public static void GetStyleType(Action<List<StyleTypeItemModel>> callback)
        {
            if (callback == null)
                return;

            ModelInfo.GetStyleType((kvp) =>
            {
                if (kvp.Key == false || kvp.Value.body == null)
                {
                    callback(null);
                    return;
                }

                callback(kvp.Value.body);
            }, false);
        }

        #endregion


        #region Furniture

        public static void GetFurnitureList(String sceneId , String furnitureType, System.Action<List<FurnitureItemModel>> callback)
        {

            if (callback == null)
                return;

            ModelInfo.GetFurniture((kvp) =>
            {
                if (kvp.Key == false || kvp.Value.body == null)
                {
                    callback(null);
                    return;
                }

                if (kvp.Key == true)
                {
                    if (!string.IsNullOrEmpty(furnitureType))
                    {
                        kvp.Value.body = kvp.Value.body.FindAll(item => item.model_type.id == furnitureType && item.scene_id == sceneId);
                    }
                }

                callback(kvp.Value.body);
            }, false);
        }

        public static void GetFurnitureListById(String scene_id, String pid, System.Action<List<FurnitureItemModel>> callback)
        {
            if (callback == null)
                return;

            ModelInfo.GetFurniture((kvp) =>
           {
               if (kvp.Key == false || kvp.Value.body == null)
               {
                   callback(null);
                   return;
               }

               kvp.Value.body = kvp.Value.body.FindAll(item => item.pid == pid && scene_id == item.scene_id);

               callback(kvp.Value.body);
           }, false);
        }

        public static void GetFurnitureTypeListById(string pid, System.Action<List<FurnitureTypeItemModel>> callback)
        {
            if (callback == null)
                return;

            ModelInfo.GetFurnitureType((kvp) =>
            {
                if (kvp.Key == false || kvp.Value.body == null)
                {
                    callback(null);
                    return;
                }

                kvp.Value.body = kvp.Value.body.FindAll(item => item.pid == pid);

                callback(kvp.Value.body);

            }, false);
        }

        public static void GetFurnitureTypeList(List<String> typeIdList, Action<List<FurnitureTypeItemModel>> callback)
        {
            if (callback == null)
               return;

            ModelInfo.GetFurnitureType((kvp) =>
            {
                if (kvp.Key == false || kvp.Value.body == null)
                {
                    callback(null);
                    return;
                }

                List<FurnitureTypeItemModel> furnitureTypeList = new List<FurnitureTypeItemModel>();
                foreach (FurnitureTypeItemModel item in kvp.Value.body)
                {
                    foreach (String typeId in typeIdList)
                    {
                        if (typeId == item.code)
                        {
                            furnitureTypeList.Add(item);
                            break;
                        }
                    }
                }

                callback(furnitureTypeList);

            }, false);
        }

        public static void GetFurnitureType(string typeId, Action<FurnitureTypeItemModel> callback)
        {
            if (callback == null)
                return;

            ModelInfo.GetFurnitureType((kvp) =>
            {
                if (kvp.Key == false || kvp.Value.body == null)
                {
                    callback(null);
                    return;
                }

                List<FurnitureTypeItemModel> list = kvp.Value.body.FindAll(item => item.id == typeId);

                if (list.Count > 0)
                {
                    callback(list[0]);
                }
                else
                {
                    callback(null);
                }

            }, false);

        }

        public static void GetFurnitureTypeDictListByPid(string pid, Action<Dictionary<string, List<FurnitureItemModel>>> callback)
        {

            if (callback == null)
                return;

            ModelInfo.GetFurniture((kvp) =>
            {
                if (kvp.Key == false || kvp.Value.body == null)
                {
                    callback(null);
                    return;
                }

                Dictionary<string, List<FurnitureItemModel>> dict = new Dictionary<string, List<FurnitureItemModel>>();

                foreach (FurnitureItemModel item in kvp.Value.body)
                {
                    if (item.pid == pid)
                    {
                        if (dict.ContainsKey(item.model_type.name))
                        {
                            List<FurnitureItemModel> list = dict[item.model_type.name];
                            list.Add(item);
                        }
                        else
                        {
                            List<FurnitureItemModel> list = new List<FurnitureItemModel>();
                            list.Add(item);

                            dict[item.model_type.name] = list;
                        }
                    }
                }

                callback(dict);
            }, false);

        }

        public static void GetFurnitureListByParentFurnitureAndFurnitureType(FurnitureType type,FurnitureItemModel furniture, System.Action<List<FurnitureItemModel>> callback)
        {
            if (callback == null)
                return;

            ModelInfo.GetFurnitureUnitList((kvp) =>
            {
                if (kvp.Key == false || kvp.Value.body == null)
                {
                    callback(null);
                    return;
                }

                List<FurnitureItemModel> furnitureList = new List<FurnitureItemModel>();

                String scene_id = AppConfig.CurrentRoomSceneInstance.id;
             
                if (String.IsNullOrEmpty(furniture.id) == false && furniture.id != "-1")
                {
                    foreach (FurnitureItemModel item in kvp.Value.body)
                    {
        
                        if (item.scene_id == scene_id && item.pid == furniture.id && item.model_type.type == type.ToString().ToLower())
                        {
                            furnitureList.Add(item);
                        }


                    }
                }
                
                callback(furnitureList);
            }, false);

        }

        public static void GetFurnitureListByFurnitureTypeAndFurnitureCode(String typeId ,String code,System.Action<List<FurnitureItemModel>> callback )
        {
            if (callback == null)
                return;

            ModelInfo.GetFurnitureUnitList((kvp) =>
            {
                if (kvp.Key == false || kvp.Value.body == null)
                {
                    callback(null);
                    return;
                }

                List<FurnitureItemModel> furnitureList = new List<FurnitureItemModel>();

                String scene_id = AppConfig.CurrentRoomSceneInstance.id;

                if (!String.IsNullOrEmpty(typeId) && typeId != "-1" && !String.IsNullOrEmpty(code))
                {
                    foreach (FurnitureItemModel item in kvp.Value.body)
                    {
                        if (item.scene_id == scene_id && item.model_type.id == typeId && item.code.ToLower() == code.ToLower())
                        {
                            furnitureList.Add(item);
                        }
                    }
                }

                callback(furnitureList);
            }, false);

        }

        public static void GetFurnitureById(string furnitureId, Action<FurnitureItemModel> callback)
        {
            if (callback == null)
                return;

            ModelInfo.GetFurniture((kvp) =>
            {
                if (kvp.Key == false || kvp.Value.body == null)
                {
                    callback(null);
                    return;
                }

                var data = kvp.Value.body;

                if (string.IsNullOrEmpty(furnitureId) == false && furnitureId != "-1")
                {
                    data = data.FindAll(item => item.id == furnitureId);

                    if (data.Count > 0)
                    {
                        callback(data[0]);
                    }
                    else
                    {
                        callback(null);
                    }
                }
                else
                {
                    callback(null);
                }

            }, false);
        }

        public static void GetFurnitureListByGroupIdAndSceneIdAndFurnitureId(String groupId,String sceneId , String furniturePidId , System.Action<List<FurnitureItemModel>> callback)
        {

            if (callback == null)
                return;

            ModelInfo.GetFurniture((kvp) =>
            {

                 if (kvp.Key == false || kvp.Value.body == null)
                 {
                     callback(null);
                     return;
                 }

                 var data = kvp.Value.body;

                if (string.IsNullOrEmpty(groupId) == false && groupId != "-1")
                {
                    data = data.FindAll(item => item.group_id == groupId && item.scene_id == sceneId && item.pid == furniturePidId);
                    callback(data);
                }
                else
                {
                    callback(null);
                }

            }, false);

        }

        public static void GetFurnitureByCode(string code, Action<FurnitureItemModel> callback)
        {
            if (callback == null)
                return;

            ModelInfo.GetFurniture((kvp) =>
            {
                if (kvp.Key == false || kvp.Value.body == null)
                {
                    callback(null);
                    return;
                }

                var data = kvp.Value.body;

                string scene_id = AppConfig.CurrentRoomSceneInstance.id;

                if (!string.IsNullOrEmpty(code))
                {
                    data = data.FindAll(item => item.code == code && item.scene_id == scene_id);

                    if (data.Count > 0)
                    {
                        callback(data[0]);
                    }
                    else
                    {
                        callback(null);
                    }
                }
                else
                {
                    callback(null);
                }
            }, false);


        }

        #endregion

        #region RoomType/RoomScene


        public static void GetRoomScenes(Action<List<RoomSceneItemModel>> callback, String styleId)
        {
            if (callback == null)
                return;
            GetAllRoomScenes((models) =>
            {
                if (models == null)
                {
                    callback(null);
                    return;
                }

                var data = models;

                if (!string.IsNullOrEmpty(styleId) && styleId != "-1")
                {
                    data = data.FindAll(item => item.scene_style_id == styleId);
                }

                data.Sort((x, y) =>
                {
                    int result = x.order.CompareTo(y.order);
                    result = result == 0 ? x.update_time.CompareTo(y.update_time) : result;
                    return result;
                });

                callback(data);
            });
        }

        public static void GetAllRoomScenes(Action<List< RoomSceneItemModel>> callback)
        {
            if (callback == null)
                return;

            List<RoomSceneItemModel> models = new List<RoomSceneItemModel>();

            ModelInfo.GetRoomScene((kvp) =>
            {
                if (kvp.Key == false || kvp.Value.body == null)
                {
                    callback(models);
                    return;
                }
                foreach (RoomSceneItemModel model in kvp.Value.body)
                {
                    if (model != null)
                        models.Add(model);
                }
                callback(models);

            }, false);
        }

        #endregion

        #region Panorama


        public static void IsAllowCreatePanorama(String scene_id, System.Action<bool> callback)
        {
            if (callback == null)
                return;

            ModelInfo.OnPanoramaUnIsUsed(scene_id, kvp =>
            {

                if (kvp.Key == true && kvp.Value.body != null)
                {
                    callback.Invoke(!kvp.Value.body.result);
                }
                else
                {
                    callback.Invoke(false);
                }

            });
        }

        public static void OnGeneratePanorama(string name, Action<Texture2D> onScreenshot, Action<float> onProgress, System.Action<PanoramaItemModel> callback)
        {

            ScreenshotUtility.CaptureScreenWithoutUI(screenshot =>
            {
                onScreenshot?.Invoke(screenshot);
                CoroutineManager.Excute(ScreenshotUtility.CubmapGenerator(list =>
                {
                    byte[] frontBytes = list.Find(kvp => kvp.Key.StartsWith("Front")).Value.EncodeToJPG(100);
                    string front = Constants.sBase64Prefix + CryptographyUtility.EncryptBase64(frontBytes);

                    byte[] backBytes = list.Find(kvp => kvp.Key.StartsWith("Back")).Value.EncodeToJPG(100);
                    string back = Constants.sBase64Prefix + CryptographyUtility.EncryptBase64(backBytes);

                    byte[] leftBytes = list.Find(kvp => kvp.Key.StartsWith("Left")).Value.EncodeToJPG(100);
                    string left = Constants.sBase64Prefix + CryptographyUtility.EncryptBase64(leftBytes);

                    byte[] rightBytes = list.Find(kvp => kvp.Key.StartsWith("Right")).Value.EncodeToJPG(100);
                    string right = Constants.sBase64Prefix + CryptographyUtility.EncryptBase64(rightBytes);

                    byte[] upBytes = list.Find(kvp => kvp.Key.StartsWith("Up")).Value.EncodeToJPG(100);
                    string up = Constants.sBase64Prefix + CryptographyUtility.EncryptBase64(upBytes);

                    byte[] downBytes = list.Find(kvp => kvp.Key.StartsWith("Down")).Value.EncodeToJPG(100);
                    string down = Constants.sBase64Prefix + CryptographyUtility.EncryptBase64(downBytes);




                    int height = screenshot.height * 512 / screenshot.width;
                    TextureScale.Bilinear(screenshot, 512, height);
                    byte[] thumbnailBytes = screenshot.EncodeToJPG(100);
                    string thumbnail = Constants.sBase64Prefix + CryptographyUtility.EncryptBase64(thumbnailBytes);

                    string scene_id = AppConfig.CurrentRoomSceneInstance.id;
                    List<string> pidList = new List<string>();
                    RoomSceneInfo infos = RoomSceneInfo.Read();
                    if (infos.List != null)
                    {
                        foreach (FurnitureOperateScheme item in infos.List)
                        {
                            pidList.Add(item.FurnitureItemModel.id);
                        }
                    }

                    ModelInfo.OnPanoramaAdded(pidList.ToArray(), scene_id, name, thumbnail, front, back, left, right, up, down,
                        kvp =>
                        {

                            if (callback != null)
                            {
                                if (kvp.Key == true)
                                {
                                    PanoramaItemModel model = kvp.Value.body;
                                    callback(model);
                                    model.SaveAssetToCache(thumbnailBytes, frontBytes, backBytes, leftBytes, rightBytes, upBytes, downBytes);
                                }
                                else
                                {
                                    callback(null);
                                }

                            }
                        });


                }, progress =>
                {
                    onProgress?.Invoke(progress);
                }, true, 1024));

            }, false);

          


        }


        #endregion




        #region Version

        public static void OnCheckUpdate(Action callback)
        {
            ModelInfo.OnCheckUpdate((kvp) => {

                callback?.Invoke();

                if (kvp.Key == true && kvp.Value.body.status == 1)
                {


                    int lastVersionBuildCode = kvp.Value.body.build_code;
                    int currentVersionBuildCode = 100;

                    #if UNITY_IOS
                    currentVersionBuildCode = AppConfig.kiOSBuildCode;

                    #elif  UNITY_ANDROID
                     currentVersionBuildCode = AppConfig.kAndroidBuildCode;
                    #endif

                    if (lastVersionBuildCode > currentVersionBuildCode)
                    {
                        string content = "更新信息:\n\n      " + kvp.Value.body.desc.Replace("\\n", string.Empty) + "\n\n";
                        string url = kvp.Value.body.url;

                        if (kvp.Value.body.force_update == Constants.kYes)
                        {
                            PopupsManager.ShowAlert("发现新版本", content, NGUIText.Alignment.Left, "立即更新", () =>
                            {
                                ExcuteUpdate(url);

                            });
                        }
                        else
                        {
                            PopupsManager.ShowConfirm("发现新版本", content, NGUIText.Alignment.Left, "立即更新", "下次再说", () =>
                            {
                                ExcuteUpdate(url);
                            }, null);
                        }

                    }

                }


          

            });
        }

        private static void ExcuteUpdate(String url)
        {
            NativeManager.OpenURL(url);
        }

        public static void UpateTime(Action<UpdateTimeItemModel> callback)
        {
            if (callback == null)
                return;


            ModelInfo.UpdateTime((kvp) =>
            {


                if (kvp.Value == null || kvp.Value.body == null)
                {
                    callback(null);
                    return;
                }

                callback(kvp.Value.body);


            });

        }


        #endregion


        #region HotSpot

        public static void GetHotspotsFromRoomScene(RoomSceneItemModel roomScene ,  System.Action<List<HotspotItemModel>> callback)
        {
            if (roomScene == null || callback == null)
                return;
            
            ModelInfo.GetHotspot((kvp) =>
            {
                var list = new List<HotspotItemModel>();

                if (kvp.Key == false || kvp.Value.body == null)
                {
                    callback(list);
                    return;
                }

                HotspotDictItemModel hotspot = kvp.Value.body.Find(item => item.scene_id == roomScene.id);

                if (hotspot != null && hotspot.List != null)
                {
                    list.AddRange(hotspot.List);
                }

                callback(list);
            }, false);

        }

        #endregion


        #region UserMessage

        public static void OnEditUserMessage(String pwd,Action<EditUserMessageItemModel> callback)
        {

            if (string.IsNullOrEmpty(pwd) || callback == null)
                return;

              ModelInfo.EditUserMessage(pwd ,  kvp=> {

                    if (kvp.Key)
                    {
                        LoginInfo info = LoginInfo.Read();
                        info.Password = pwd;
                        LoginInfo.Save(info);
                    }
                    callback(kvp.Value?.body);

            },true);

        }

        #endregion



        #region ModelAttribute


        public static void GetModelGroupModelById(string id, Action<FurnitureGroupItemModel> callback)
        {
            if (string.IsNullOrEmpty(id) || callback == null)
                return;
            


            ModelInfo.GetModelGroupList(kvp =>
            {
                if (kvp.Key == false || kvp.Value.body == null)
                {
                    callback(null);
                    return;
                }

                kvp.Value.body = kvp.Value.body.FindAll(item => id == item.id);
                if (kvp.Value.body.Count > 0)
                {
                    callback(kvp.Value.body[0]);
                }
                else
                {
                    callback(null);
                }
            },false);
        }



        #endregion


        #region MaterialModel


        public static void GetMaterialItemModelListByGroupId(string groupId, Action<List<MaterialItemModel>> callback)
        {
            if (callback == null)
                return;

            if (string.IsNullOrEmpty(groupId))
            {
                callback(null);
                return;
            }

            ModelInfo.GetMaterialGroup(kvp  =>
            {
                if (kvp.Key == false || kvp.Value.body == null)
                {
                    callback(null);
                    return;
                }

                kvp.Value.body = kvp.Value.body.FindAll(item=>groupId == item.id);

                if (kvp.Value.body.Count > 0)
                {
                    MaterialGroupModel model = kvp.Value.body[0];
                    callback(model.effectPicList);
                }
                else
                {
                    callback(null);
                }

            }, false);



        }


        #endregion


    }

}
