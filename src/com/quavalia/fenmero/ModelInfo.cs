/*
 * Fetches server data through a two-step chain and keeps the latest reply of most calls in static
 * fields. GetInterfaces first loads the endpoint list, whose fields give the URLs for every other
 * request. _Post waits for that list and, when asked, logs in through GetToken before it runs its
 * request delegate. Each public method then builds a request model and calls _Request, which reads
 * a saved JSON copy, sends the request, or reports (false, null) when the URL is empty. Callers
 * get a KeyValuePair<bool, R> whose Key is success; many methods return their cached pair unless
 * isUpdate is true.
 */
using System;
using System.Collections.Generic;

namespace com.quavalia.fenmero
{
	public sealed class ModelInfo
	{
		/// <summary>
		/// Each of these holds the latest reply of one request. Key is true only if that request
		/// succeeded, and the default pair (false, null) means nothing usable is stored, so methods
		/// that check the cache ask again.
		/// </summary>
		private static KeyValuePair<bool, InterfacesResponseModel> _interfaces;
		private static KeyValuePair<bool, TokenResponseModel> _token;
		private static KeyValuePair<bool, RegisterResponseModel> _register;
		private static KeyValuePair<bool, IdentifyingCodeResponseModel> _identifyingCode;
		private static KeyValuePair<bool, EditUserPasswordResponseModel> _editUserPassword;
		private static KeyValuePair<bool, ProductTypeResponseModel> _productType;
		private static KeyValuePair<bool, FurnitureModelResponseModel> _furniture;
		private static KeyValuePair<bool, OfficialResourceDirResponseModel> _officialResourceDir;
		private static KeyValuePair<bool, RoomSceneResponseModel> _roomScene;
		private static KeyValuePair<bool, StyleTypeResponseModel> _styleType;
		private static KeyValuePair<bool, FurnitureTypeResponseModel> _furnitureType;
		private static KeyValuePair<bool, RoomTypeResponseModel> _roomType;
		private static KeyValuePair<bool, HotspotResponseModel> _hotspot;
		private static KeyValuePair<bool, PanoramaResponseModel> _panorama;

		private static bool _isRefreshingToken = true;

		/// <summary>
		/// Resets these caches to their default pair, so the matching Get methods go through
		/// _Request again. This includes the endpoint list. _token, _furniture, _furnitureType and
		/// _panorama keep their values.
		/// </summary>
		public static void Clear()
		{
			_interfaces = new KeyValuePair<bool, InterfacesResponseModel>();
			_register = new KeyValuePair<bool, RegisterResponseModel>();
			_identifyingCode = new KeyValuePair<bool, IdentifyingCodeResponseModel>();
			_editUserPassword = new KeyValuePair<bool, EditUserPasswordResponseModel>();
			_officialResourceDir = new KeyValuePair<bool, OfficialResourceDirResponseModel>();
			_roomScene = new KeyValuePair<bool, RoomSceneResponseModel>();
			_styleType = new KeyValuePair<bool, StyleTypeResponseModel>();
			_roomType = new KeyValuePair<bool, RoomTypeResponseModel>();
			_productType = new KeyValuePair<bool, ProductTypeResponseModel>();
			_hotspot = new KeyValuePair<bool, HotspotResponseModel>();
		}

		/// <summary>
		/// Every other request in this class gets its URL from the list fetched here. With isUpdate
		/// false, a stored successful list is returned at once. Otherwise _Request may still answer
		/// from InterfacesResponseModel.json, unless isUpdate is true.
		/// </summary>
		public static void GetInterfaces(Action<KeyValuePair<bool, InterfacesResponseModel>> callback, bool isUpdate = false)
		{
			if (_interfaces.Key && !isUpdate)
			{
				if (callback != null)
				{
					callback(_interfaces);
				}

				return;
			}

			// kIsEnableTest chooses between the two configured endpoint-list addresses.
			string url = !AppConfig.kIsEnableTest ? AppConfig.kInterfaceURL : AppConfig.kInterfaceURLTest;

			InterfacesRequestModel request = new InterfacesRequestModel();
			_Request<InterfacesRequestModel, InterfacesResponseModel>(url, request, delegate(KeyValuePair<bool, InterfacesResponseModel> kvp)
			{
				// The pair is stored even when it failed. Its false Key then makes the next call
				// fetch again.
				_interfaces = kvp;

				if (callback != null)
				{
					callback(_interfaces);
				}
			}, isUpdate);
		}

		/// <summary>
		/// Logs in with the account and password that LoginInfo has saved.
		/// </summary>
		public static void GetToken(Action<KeyValuePair<bool, TokenResponseModel>> callback)
		{
			LoginInfo login = LoginInfo.Read();
			GetToken(login.Account, login.Password, callback);
		}
		/// <summary>
		/// Without a network connection, this shows an alert whose button logs out through
		/// ModelManager.OnLogout and reports (false, null) at once. Otherwise it loads the endpoint
		/// list, from the cache if present, and posts the login to the list's login URL.
		/// </summary>
		public static void GetToken(string mobile, string password, Action<KeyValuePair<bool, TokenResponseModel>> callback, bool isUpdate = false)
		{
			if (!NetworkUtility.HasNetworkConnection)
			{
				PopupsManager.ShowAlert("需要联网使用，请先连接网络！", "知道了", delegate
				{
					ModelManager.OnLogout(null);
				});
				if (callback != null)
				{
					callback(new KeyValuePair<bool, TokenResponseModel>(false, null));
				}
				return;
			}

			_isRefreshingToken = false;

			GetInterfaces(delegate(KeyValuePair<bool, InterfacesResponseModel> kvpInterfaces)
			{
				// If the endpoint list can't be loaded, the callback gets (false, null).
				if (!kvpInterfaces.Key)
				{
					if (callback != null)
					{
						callback(new KeyValuePair<bool, TokenResponseModel>(false, null));
					}
					return;
				}

				//请求Token
				TokenRequestModel request = new TokenRequestModel(mobile, password);
				// isUpdate is true, so the login always goes to the server and never comes from a
				// JSON copy on disk. The reply, success or not, replaces _token before the
				// callback runs.
				_Request<TokenRequestModel, TokenResponseModel>(kvpInterfaces.Value.body.login, request, delegate(KeyValuePair<bool, TokenResponseModel> token)
				{
					_token = token;
					if (callback != null)
					{
						callback(_token);
					}

					_isRefreshingToken = true;
				}, true);
			}, false);
		}

		/// <summary>
		/// Fetches a visitor token without logging in first. The method does nothing when callback
		/// is null, and the reply is not cached.
		/// </summary>
		public static void Visitor(Action<KeyValuePair<bool, TokenResponseModel>> callback, bool isUpdate = false)
		{
			if (callback == null)
			{
				return;
			}
			_Post(
			    delegate (InterfacesResponseModel interfaces, TokenResponseModel token) 
				{
					TokenRequestModel request = new TokenRequestModel();
					_Request<TokenRequestModel, TokenResponseModel>(interfaces.body.get_visitor, request, delegate(KeyValuePair<bool, TokenResponseModel> kvp) {
						if (callback != null) {
							callback(kvp);
						}
					}, isUpdate);
				}, false);
		}

		/// <summary>
		/// Posts to the register URL without logging in first. After one successful reply, later
		/// calls get that cached pair back unless isUpdate is true.
		/// </summary>
		public static void Register(string mobile, string password, string vcode, string visitorSign, Action<KeyValuePair<bool, RegisterResponseModel>> callback, bool isUpdate = false)
		{
			if (_register.Key && !isUpdate)
			{
				if (callback != null)
				{
					callback(_register);
				}
				return;
			}

			_Post(
				delegate (InterfacesResponseModel interfaces, TokenResponseModel token) {
					RegisterRequestModel request = new RegisterRequestModel(mobile, password, vcode, visitorSign);
					_Request<RegisterRequestModel, RegisterResponseModel>(interfaces.body.register, request, delegate(KeyValuePair<bool, RegisterResponseModel> kvp)
					{
						_register = kvp;

						if (callback != null)
						{
							callback(_register);
						}
						}, isUpdate);
				}, false);

		}

		/// <summary>
		/// Sends mobile and type to the get_identifying_code URL without logging in. A successful
		/// reply is cached and reused the same way as Register's.
		/// </summary>
		public static void GetIdentifyingCode(string mobile, string type, Action<KeyValuePair<bool, IdentifyingCodeResponseModel>> callback, bool isUpdate = false)
		{
			if (_identifyingCode.Key && !isUpdate)
			{
				if (callback != null)
				{
					callback(_identifyingCode);
				}
				return;
			}

			_Post(
				delegate (InterfacesResponseModel interfaces, TokenResponseModel token) {
					IdentifyingCodeRequestModel request = new IdentifyingCodeRequestModel(mobile, type);
					_Request<IdentifyingCodeRequestModel, IdentifyingCodeResponseModel>(interfaces.body.get_identifying_code, request, delegate(KeyValuePair<bool, IdentifyingCodeResponseModel> kvp)
						{
							_identifyingCode = kvp;

							if (callback != null)
							{
								callback(_identifyingCode);
							}
						}, isUpdate);
				}, false);
		}
		/// <summary>
		/// Sends mobile, the new password and vcode without logging in. A successful reply is
		/// cached and reused the same way as Register's.
		/// </summary>
		public static void EditUserPassword(string mobile, string password, string vcode, Action<KeyValuePair<bool, EditUserPasswordResponseModel>> callback, bool isUpdate = false)
		{
			if (_editUserPassword.Key && !isUpdate)
			{
				if (callback != null)
				{
					callback(_editUserPassword);
				}
				return;
			}

			_Post(
				delegate (InterfacesResponseModel interfaces, TokenResponseModel token) {
					EditUserPasswordRequestModel request = new EditUserPasswordRequestModel(mobile, password, vcode);
					_Request<EditUserPasswordRequestModel, EditUserPasswordResponseModel>(interfaces.body.edit_user_password, request, delegate(KeyValuePair<bool, EditUserPasswordResponseModel> kvp)
						{
							_editUserPassword = kvp;

							if (callback != null)
							{
								callback(_editUserPassword);
							}
						}, isUpdate);
				}, false);
		}

        

        /// <summary>
        /// The reply is cached after a success. With isUpdate false and a saved
        /// OfficialResourceDirResponseModel.json, _Request answers from that file instead of the
        /// server.
        /// </summary>
        public static void GetOfficialResourceDir (Action<KeyValuePair<bool, OfficialResourceDirResponseModel>> callback, bool isUpdate = false)
        {
            if (_officialResourceDir.Key && !isUpdate)
            {
                if (callback != null)
                {
                    callback(_officialResourceDir);
                }
                return;
            }

            _Post(
                delegate (InterfacesResponseModel interfaces, TokenResponseModel token) {
                    OfficialResourceDirRequestModel request = new OfficialResourceDirRequestModel();
                    _Request<OfficialResourceDirRequestModel, OfficialResourceDirResponseModel>(interfaces.body.offcial_resource_dir, request, delegate (KeyValuePair<bool, OfficialResourceDirResponseModel> kvp)
                    {
                        _officialResourceDir = kvp;

                        if (callback != null)
                        {
                            callback(_officialResourceDir);
                        }
                    }, isUpdate);
                }, false);
        }

		/// <summary>
		/// Loads the style list without logging in. The list is trimmed to visible items and
		/// ordered before it is cached and handed on.
		/// </summary>
		public static void GetStyleType(Action<KeyValuePair<bool, StyleTypeResponseModel>> callback, bool isUpdate = false)
        {
            if (_styleType.Key && !isUpdate)
            {
                if (callback != null)
                {
                    callback(_styleType);
                }
                return;
            }

            _Post(
                delegate (InterfacesResponseModel interfaces, TokenResponseModel token) {
                    StyleTypeRequestModel request = new StyleTypeRequestModel();
					_Request<StyleTypeRequestModel, StyleTypeResponseModel>(interfaces.body.scene_style_List, request, delegate (KeyValuePair<bool, StyleTypeResponseModel> kvp)
					{
						// Filtering and sorting run only on success. They change the response
						// object itself, so the cached copy is the trimmed, ordered one. They also
						// apply to a reply read from disk.
						if (kvp.Key) {
							// Keeps only the items whose visible field equals Constants.kYes.
							kvp.Value.body = kvp.Value.body.FindAll(delegate(StyleTypeItemModel item) {
								return item.visible == Constants.kYes;
							});

							kvp.Value.body.Sort(delegate (StyleTypeItemModel leftItem, StyleTypeItemModel rightItem) {
								// order is a string compared as an integer, so "2" sorts before
								// "10", where a string comparison would put "10" first. A null or
								// non-numeric order makes Int32.Parse throw inside this callback.
								return Int32.Parse(leftItem.order).CompareTo(Int32.Parse(rightItem.order));
							});
						}

                        _styleType = kvp;

                        if (callback != null)
                        {
                            callback(_styleType);
                        }
                    }, isUpdate);
                }, false);
        }

		/// <summary>
		/// There is no memory-cache check, so every call reaches _Request. That can still answer
		/// from FurnitureTypeResponseModel.json when isUpdate is false. The request sent is a
		/// FurnitureModelRequestModel.
		/// </summary>
		public static void GetFurnitureType(Action<KeyValuePair<bool, FurnitureTypeResponseModel>> callback, bool isUpdate = false)
        {
            _Post(
                delegate (InterfacesResponseModel interfaces, TokenResponseModel token) {
                    FurnitureModelRequestModel request = new FurnitureModelRequestModel();
					_Request<FurnitureModelRequestModel, FurnitureTypeResponseModel>(interfaces.body.model_type_list, request, delegate (KeyValuePair<bool, FurnitureTypeResponseModel> kvp)
                    {
						_furnitureType = kvp;

						if (callback != null)
						{
							callback(_furnitureType);
						}
                    }, isUpdate);
                }, false);
        }

		/// <summary>
		/// Loads the model list from the get_new_model_list URL, with no login and no memory-cache
		/// check. The reply replaces _furniture.
		/// </summary>
		public static void GetFurnitureUnitList(Action<KeyValuePair<bool, FurnitureModelResponseModel>> callback, bool isUpdate = false)
        {
            _Post(
                delegate (InterfacesResponseModel interfaces, TokenResponseModel token) {
                    FurnitureModelRequestModel request = new FurnitureModelRequestModel();
                    _Request<FurnitureModelRequestModel, FurnitureModelResponseModel>(interfaces.body.get_new_model_list, request, delegate (KeyValuePair<bool, FurnitureModelResponseModel> kvp)
                    {
                        _furniture = kvp;

                        if (callback != null)
                        {
                            callback(_furniture);
                        }
                    }, isUpdate);
                }, false);
        }

		/// <summary>
		/// Uses the same URL, request type and response type as GetFurnitureUnitList and also
		/// writes _furniture. Both methods share the disk copy FurnitureModelResponseModel.json.
		/// </summary>
		public static void GetFurniture(Action<KeyValuePair<bool, FurnitureModelResponseModel>> callback, bool isUpdate = false)
		{
			_Post(
			    delegate (InterfacesResponseModel interfaces, TokenResponseModel token) {
			        FurnitureModelRequestModel request = new FurnitureModelRequestModel();
			        _Request<FurnitureModelRequestModel, FurnitureModelResponseModel>(interfaces.body.get_new_model_list, request, delegate (KeyValuePair<bool, FurnitureModelResponseModel> kvp)
					{
						_furniture = kvp;

						if (callback != null)
						{
							callback(_furniture);
						}
			        }, isUpdate);
			    }, false);
		}

        /// <summary>
        /// Logs in first, because requestToken is true, and passes the token into the request. A
        /// successful reply is cached and reused unless isUpdate is true.
        /// </summary>
        public static void GetRoomScene(Action<KeyValuePair<bool, RoomSceneResponseModel>> callback, bool isUpdate = false)
        {
            if (_roomScene.Key && !isUpdate)
            {
                if (callback != null)
                {
                    callback(_roomScene);
                }
                return;
            }

            _Post(
                delegate (InterfacesResponseModel interfaces, TokenResponseModel token) {
                    RoomSceneRequestModel request = new RoomSceneRequestModel(token);
                    _Request<RoomSceneRequestModel, RoomSceneResponseModel>(interfaces.body.scene_list, request, delegate (KeyValuePair<bool, RoomSceneResponseModel> kvp)
                    {
                        _roomScene = kvp;

						if (_roomScene.Key && _roomScene.Value.body != null) {
							// Sorts ascending by order, breaking ties by update_time. Example:
							// items (order 1), (order 3, update_time a) and (order 3, update_time
							// b), with a before b, sort to 1, 3a, 3b.
							_roomScene.Value.body.Sort(
								delegate (RoomSceneItemModel x, RoomSceneItemModel y) {
									int value = x.order.CompareTo(y.order);
									value = value == 0 ? x.update_time.CompareTo(y.update_time) : value;
									return value;
								});
							// Reversing gives descending order, with the later update_time first
							// among ties. The example becomes 3b, 3a, 1.
							_roomScene.Value.body.Reverse();
						}

						if (callback != null)
						{
							callback(_roomScene);
						}
					}, isUpdate);
                }, true);
        }


        /// <summary>
        /// Loads the room-space list without logging in. It filters by visible and sorts by integer
        /// order exactly as GetStyleType does.
        /// </summary>
        public static void GetRoomType(Action<KeyValuePair<bool, RoomTypeResponseModel>> callback, bool isUpdate = false)
		{
			if (_roomType.Key && !isUpdate)
			{
				if (callback != null)
				{
					callback(_roomType);
				}
				return;
			}

			_Post(
			    delegate (InterfacesResponseModel interfaces, TokenResponseModel token) {
			        RoomTypeRequestModel request = new RoomTypeRequestModel();
					_Request<RoomTypeRequestModel, RoomTypeResponseModel>(interfaces.body.scene_space_list, request, delegate (KeyValuePair<bool, RoomTypeResponseModel> kvp)
					{
						if (kvp.Key) {
							kvp.Value.body = kvp.Value.body.FindAll(delegate(RoomTypeItemModel item) {
								return item.visible == Constants.kYes;
							});

							kvp.Value.body.Sort(delegate (RoomTypeItemModel leftItem, RoomTypeItemModel rightItem) {
								return Int32.Parse(leftItem.order).CompareTo(Int32.Parse(rightItem.order));
							});
						}

						_roomType = kvp;

						if (callback != null)
						{
							callback(_roomType);
						}
			        }, isUpdate);
			    }, false);
		}

        #region --Panorama

        /// <summary>
        /// Logs in first and sends the token together with sceneId. A successful reply is cached in
        /// _panorama and returned unless isUpdate is true.
        /// </summary>
        public static void GetPanorama(string sceneId, Action<KeyValuePair<bool, PanoramaResponseModel>> callback, bool isUpdate = false)
        {
			if (_panorama.Key && !isUpdate)
			{
				if (callback != null)
				{
					callback(_panorama);
				}
				return;
			}

            _Post(
                delegate (InterfacesResponseModel interfaces, TokenResponseModel token) {
                    PanoramaRequestModel request = new PanoramaRequestModel(token, sceneId);
                    _Request<PanoramaRequestModel, PanoramaResponseModel>(interfaces.body.panorama, request, delegate (KeyValuePair<bool, PanoramaResponseModel> kvp)
                    {
						_panorama = kvp;

						if (callback != null)
						{
							callback(_panorama);
						}
					}, isUpdate);
                }, true);
        }

		/// <summary>
		/// Uploads a new panorama: a thumbnail plus the six cube faces as Base64 strings. Only a
		/// reply with a non-empty url counts as created; without a login (none saved, or it
		/// failed) nothing is sent and it fails as any other failure does.
		/// </summary>
		public static void OnPanoramaAdded(string[] productIDs, string sceneId, string name, string thumbnailBase64, string frontBase64, string backBase64, string leftBase64, string rightBase64, string upBase64, string downBase64, Action<KeyValuePair<bool, PanoramaAddResponseModel>> callback)
        {
            _Post(
                delegate (InterfacesResponseModel interfaces, TokenResponseModel token) {
                    if (token == null || token.body == null)
                    {
                        PopupsManager.ShowToastShortTime("全景创建失败！");
                        if (callback != null)
                        {
                            callback(new KeyValuePair<bool, PanoramaAddResponseModel>(false, null));
                        }
                        return;
                    }
                    PanoramaAddRequestModel request = new PanoramaAddRequestModel(token, productIDs, sceneId, name, thumbnailBase64, frontBase64, backBase64, leftBase64, rightBase64, upBase64, downBase64);
					_Request<PanoramaAddRequestModel, PanoramaAddResponseModel>(interfaces.body.panorama_add, request, delegate (KeyValuePair<bool, PanoramaAddResponseModel> kvp)
                    {
						if (kvp.Key && kvp.Value != null && kvp.Value.body != null && !String.IsNullOrEmpty(kvp.Value.body.url))
                        {
                            // After a successful upload, this reloads the scene's panorama with
                            // isUpdate true. That bypasses both the memory cache and any disk
                            // copy, and it replaces _panorama.
                            GetPanorama(sceneId, delegate (KeyValuePair<bool, PanoramaResponseModel> kvpPano) {
								if (kvpPano.Key)
								{
									if (kvpPano.Value.body == null)
									{
										// An empty item replaces a missing body, so the saved JSON
										// always has one.
										kvpPano.Value.body = new PanoramaItemModel();
									}

									// For sceneId "42", this is ServerPanoramaDataDirectory +
									// "PanoramaResponseModel_42.json".
									string filePath = AppConfig.ServerPanoramaDataDirectory + typeof(PanoramaResponseModel).Name + "_" + sceneId + ".json";
									FileUtility.SaveObjectToJsonFile(filePath, kvpPano.Value);
								}

								// The callback gets the upload reply, not the reloaded panorama.
								// It runs whether or not the reload succeeded.
								if (callback != null)
								{
									callback(kvp);
								}
							}, true);
                        }
                        else
                        {
                            PopupsManager.ShowToastShortTime("全景创建失败！");
							// Here Key can still be true when url is empty, so callers must check
							// the body and not only Key.
							if (callback != null)
							{
								callback(kvp);
							}
                        }
                    }, true);
                }, true);
        }

  		/// <summary>
  		/// Sends token.body.id. Without a login (none saved, or it failed) the callback gets
  		/// (false, null).
  		/// </summary>
  		public static void OnPanoramaUnIsUsed(string scene_id, Action<KeyValuePair<bool, PanoramaIsUsedResponseModel>> callback)
        {
            _Post(
                delegate (InterfacesResponseModel interfaces, TokenResponseModel token) {
                    if (token == null || token.body == null)
                    {
                        if (callback != null)
                        {
                            callback(new KeyValuePair<bool, PanoramaIsUsedResponseModel>(false, null));
                        }
                        return;
                    }
                    PanoramaIsUsedRequestModel request = new PanoramaIsUsedRequestModel(token.body.id, scene_id);
                    // The caller's callback is passed straight through. isUpdate true means the
                    // request always goes to the server.
                    _Request<PanoramaIsUsedRequestModel, PanoramaIsUsedResponseModel>(interfaces.body.is_use_panorama, request, callback, true);
                }, true);
        }

		/// <summary>
		/// Asks the update_client URL without logging in. The request always goes to the server,
		/// and the reply is not cached.
		/// </summary>
		public static void OnCheckUpdate(Action<KeyValuePair<bool, CheckUpdateResponseModel>> callback)
		{
			_Post(
				delegate (InterfacesResponseModel interfaces, TokenResponseModel token) {
					CheckUpdateRequestModel request = new CheckUpdateRequestModel();
					_Request<CheckUpdateRequestModel, CheckUpdateResponseModel>(interfaces.body.update_client, request, callback, true);
				}, false);

		}

		/// <summary>
		/// Logs in first and does nothing when callback is null. The reply is not kept in memory.
		/// With isUpdate false, a saved FurnitureGroupModelResponseModel.json answers instead of
		/// the server.
		/// </summary>
		public static void GetModelGroupList(Action<KeyValuePair<bool, FurnitureGroupModelResponseModel>> callback, bool isUpdate = false)
		{
			if (callback == null)
			{
				return;
			}

			_Post(
				delegate (InterfacesResponseModel interfaces, TokenResponseModel token) {
					FurnitureGroupModelRequestModel request = new FurnitureGroupModelRequestModel();
					_Request<FurnitureGroupModelRequestModel, FurnitureGroupModelResponseModel>(interfaces.body.get_model_group, request, delegate (KeyValuePair<bool, FurnitureGroupModelResponseModel> kvp)
					{
						if (callback != null)
						{
							callback(kvp);
						}
					}, isUpdate);
			}, true);
		}

		/// <summary>
		/// Logs in first and does nothing when callback is null. The reply is not kept in memory.
		/// With isUpdate false, a saved MaterialGroupModelResponseModel.json answers instead of the
		/// server.
		/// </summary>
		public static void GetMaterialGroup(Action<KeyValuePair<bool, MaterialGroupModelResponseModel>> callback, bool isUpdate = false)
		{
			if (callback == null)
			{
				return;
			}

			_Post(
				delegate (InterfacesResponseModel interfaces, TokenResponseModel token) {
					MaterialGroupModelRequestModel request = new MaterialGroupModelRequestModel();
					_Request<MaterialGroupModelRequestModel, MaterialGroupModelResponseModel>(interfaces.body.get_material_group, request, delegate (KeyValuePair<bool, MaterialGroupModelResponseModel> kvp)
					{
						if (callback != null)
						{
							callback(kvp);
						}
					}, isUpdate);
				}, true);
		}

        #endregion
        #region 请求数据
        /// <summary>
        /// Single exit point for every request except the endpoint-list fetch inside GetInterfaces,
        /// which also goes through here. The result reaches callback as a pair whose Key reports
        /// success.
        /// </summary>
        private static void _Request<T, R>(string url, T request, Action<KeyValuePair<bool, R>> callback, bool isUpdate = false) where T : RequestModel where R : ResponseModel, new()
        {
			// An empty URL means the endpoint list has no entry for this request. The list is
			// fetched again with isUpdate true so later calls can find it, and this call then
			// reports (false, null) once that fetch ends.
			if (String.IsNullOrEmpty(url))
			{
				GetInterfaces(delegate(KeyValuePair<bool, InterfacesResponseModel> kvp) {
					if (kvp.Key && request != null) {
						if (callback != null) {
							callback(new KeyValuePair<bool, R>(false, null));
						}
					}
					else {
						if (callback != null) {
							callback(new KeyValuePair<bool, R>(false, null));
						}
					}
				}, true);
				return;
			}

            // The disk copy is named only after the response type, for example
            // RoomTypeResponseModel.json under ServerDataDirectory. Requests that share R share
            // one file, whatever their arguments.
            string filePath = AppConfig.ServerDataDirectory + typeof(R).Name + ".json";
            // When that file exists and isUpdate is false, its contents count as a success and the
            // server is not contacted.
            if (System.IO.File.Exists(filePath) && !isUpdate)
            {
                R response = FileUtility.LoadObjectFromJsonFile<R>(filePath);
                KeyValuePair<bool, R> kvp = new KeyValuePair<bool, R>(true, response);
                
                if (callback != null)
                {
                    callback(kvp);
                }
            }
            else
            {
                if (request != null)
                {
                    // Send receives the callback directly and is what reports the server's reply.
                    request.Send<T, R>(url, request, callback);
                }
            }
        }
		/// <summary>
		/// Runs onRequest once the endpoint list is known. With requestToken true and a saved
		/// login, it first logs in and passes the token reply. Otherwise it passes an empty
		/// TokenResponseModel.
		/// </summary>
		private static void _Post(Action<InterfacesResponseModel, TokenResponseModel> onRequest, bool requestToken = true)
		{
			if (onRequest == null)
			{
				return;
			}

			GetInterfaces(delegate(KeyValuePair<bool, InterfacesResponseModel> kvpInterfaces) {
				if (kvpInterfaces.Key)
				{
					LoginInfo login = LoginInfo.Read();
					if (requestToken)
					{
						// Login is tried only when both the account and the password are saved and
						// non-empty.
						if (!String.IsNullOrEmpty(login.Account) && !String.IsNullOrEmpty(login.Password))
						{
							//请求Token
							GetToken(login.Account, login.Password, delegate(KeyValuePair<bool, TokenResponseModel> kvpToken)
								{
									// kvpToken.Value is passed even when the login failed, so it
									// can be null here.
									onRequest(kvpInterfaces.Value, kvpToken.Value);
								});
							return;
						}
					}
					onRequest(kvpInterfaces.Value, new TokenResponseModel());
				}
				else
				{
					// When the endpoint list fails to load, onRequest still runs, with an empty
					// list: every call then finds no URL, and _Request reports (false, null).
					onRequest(new InterfacesResponseModel { body = new InterfacesItemModel() }, new TokenResponseModel());
				}
			});
		}

		/// <summary>
		/// Asks the update_time URL without logging in. The request always goes to the server, and
		/// the reply is not cached.
		/// </summary>
		public static void UpdateTime(Action<KeyValuePair<bool, UpdateTimeResponseModel>> callback)
        {
			_Post(
				delegate (InterfacesResponseModel interfaces, TokenResponseModel token) {
					UpdateTimeRequestModel request = new UpdateTimeRequestModel();
					_Request<UpdateTimeRequestModel, UpdateTimeResponseModel>(interfaces.body.update_time, request, callback, true);
				}, false);
        }
        #endregion

		/// <summary>
		/// Logs in first. A successful reply is cached in _hotspot and reused unless isUpdate is
		/// true.
		/// </summary>
		public static void GetHotspot(Action<KeyValuePair<bool, HotspotResponseModel>> callback, bool isUpdate = false)
		{
			if (_hotspot.Key && !isUpdate)
			{
				if (callback != null)
				{
					callback(_hotspot);
				}
				return;
			}

			_Post(
				delegate (InterfacesResponseModel interfaces, TokenResponseModel token) {
					HotspotRequestModel request = new HotspotRequestModel();
					_Request<HotspotRequestModel, HotspotResponseModel>(interfaces.body.get_hotspot_scene, request, delegate (KeyValuePair<bool, HotspotResponseModel> kvp)
					{
						_hotspot = kvp;

						if (callback != null)
						{
							callback(_hotspot);
						}
					}, isUpdate);
				}, true);
		}

		/// <summary>
		/// Sends the token string taken from the login response along with the new value. The
		/// result is not cached. Without a login (none saved, or it failed) the callback gets
		/// (false, null).
		/// </summary>
		public static void EditUserMessage(string pwd, Action<KeyValuePair<bool, EditUserMessageResponseModel>> callback, bool isUpdate = false) {
			if (callback == null)
			{
				return;
			}

			_Post(
				delegate (InterfacesResponseModel interfaces, TokenResponseModel token) {
					if (token == null || token.body == null)
					{
						callback(new KeyValuePair<bool, EditUserMessageResponseModel>(false, null));
						return;
					}
					EditUserMessageRequestModel request = new EditUserMessageRequestModel(token.body.token, pwd);
					_Request<EditUserMessageRequestModel, EditUserMessageResponseModel>(interfaces.body.edit_user_message, request, delegate (KeyValuePair<bool, EditUserMessageResponseModel> kvp) {
						if (callback != null)
						{
						    callback(kvp);
						}
					}, isUpdate);
				}, true);
		}
	}
}
