/*
 * Applies paving choices to furniture in a Unity room scene. It swaps furniture models for loaded
 * variants, puts texture info on their renderers' shared materials, and reports back through
 * callbacks as each asynchronous load ends. OnPavingFurnitureList sends each
 * FurnitureOperateScheme, by its type string, to ExcuteWhole, ExcuteLocal, ExcuteFurnituresSlave,
 * ExcuteLMZ or ExcuteUnit, and OnPavingGMFurnitureList sends GM schemes to ExcuteGM. The swap
 * paths share FurnitureModeDic, a registry of original scene parts looked up by codes with
 * parenthesised text stripped: a registered original is hidden rather than removed, copies from
 * earlier swaps are cleared by name prefix, and the original is shown again when a load yields no
 * model. SortFurniture separately lines up a piece's unit parts side by side along an axis taken
 * from the parent item.
 */
namespace com.quavalia.fenmero
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using System.Text.RegularExpressions;
    using UnityEngine.UI;

    /// <summary>
    /// 铺装管理类
    /// </summary>
    public class PavingManager : Singleton<PavingManager>
    {
        private Dictionary<PavingAreaType, string> table = new Dictionary<PavingAreaType, string>();

        public List<string> FurnitureTypeList = new List<string>();

        private Transform _lastHightlightMesh;

        private Material _lastMat;

        private float _lastGlobalLightIntensity;

        private Vector3 _lastMousePos;

        /// <summary>
        /// 当前选中的铺装模型
        /// </summary>
        private PavingTypeItemModel _lastPavingType;

        private Transform _lastPavingMesh;

        private Dictionary<string, Transform> mFurnitureModeDic;

        /// <summary>
        /// 获取当前选中铺装材质模型
        /// </summary>
        public static PavingTypeItemModel PavingTypeItem { get; set; }

        /// <summary>
        /// Registry of original scene parts shared by every swap path in this class; it is created
        /// on first read, so callers never see null. Keys used here are item codes with
        /// parenthesised text stripped, transform names, names starting with "LMZ-", and the parent
        /// name, "&amp;", code form. Entries are the parts shown again when a load yields nothing,
        /// which is why swap paths hide registered parts instead of passing them to SaveDestory.
        /// </summary>
        public Dictionary<string, Transform> FurnitureModeDic
        {
            get
            {
                if (mFurnitureModeDic == null)
                {
                    mFurnitureModeDic = new Dictionary<string, Transform>();
                }

                return mFurnitureModeDic;
            }

        }

        #region function

        private void Update()
        {

        }

        /// <summary>
        /// 加载单元家具
        /// </summary>
        public void OnLoadUnitFurnitureToParentFurniture(Transform parentTransform, GameObject furnitureRecordScheme)
        {
            // Passes parentTransform's GameObject and furnitureRecordScheme to
            // GameUtility.CreatItem; nothing else is set up and there is no callback.
            GameUtility.CreatItem(parentTransform.gameObject, furnitureRecordScheme);
        }

        /// <summary>
        /// 对家具下面的铺装进行操作
        /// </summary>
        /// <param name="parentTransform">父节点</param>
        public void OnPavingFurnitureList(Transform parentTransform, List<FurnitureOperateScheme> list, Action<bool> callback)
        {
            //添加家具数据为空的判断
            if (list == null || list.Count == 0)
            {
                // A null or empty list reports false once and returns before camera rotation is
                // touched.
                callback(false);
                return;
            }

            //停止摄像机
            if (AppConfig.IsAutoRotateCamera)
            {
                // Auto rotation is switched off before any scheme runs and is not switched back on
                // here.
                AppConfig.IsAutoRotateCamera = false;
            }

            // Each scheme reports to callback on its own, so one call can produce several reports,
            // arriving in the order their loads finish rather than list order. A part that fails
            // inside a scheme still reports true; false comes only from an empty list or from a
            // unit scheme with no FurnitureItemModel.
            foreach (FurnitureOperateScheme scheme in list)
            {
                // A null scheme, or one without a type model, counts as done: true is reported and
                // the loop moves on.
                if (scheme == null || scheme.FurnitureTypeItemModel == null)
                {
                    if (callback != null)
                    {
                        callback(true);
                    }

                    continue;
                }

                //整体家具
                if (scheme.FurnitureTypeItemModel.type.Equals(FurnitureType.WHOLE.ToString().ToLower()))
                {
                    // Type strings are compared case-sensitively with the lowercased enum names,
                    // so this branch takes exactly "whole"; a value such as "Whole" matches none
                    // of the three branches, and the loop goes on with no call for that scheme.
                    PavingAreaType pavingAreaType = scheme.FurnitureTypeItemModel.GetPavingAreaType();

                    // ExcuteWhole calls back on each of its exits, including a missing model or
                    // texture, so the scheme is recorded in RoomSceneInfo and reported true in
                    // those cases too.
                    ExcuteWhole(scheme, parentTransform, () =>
                    {
                        //记录配置方案
                        RoomSceneInfo.RecordAreaScheme(scheme);
                        if (callback != null)
                        {
                            callback(true);
                        }
                    });
                }
                //局部家具
                else if (scheme.FurnitureTypeItemModel.type.Equals(FurnitureType.LOCAL.ToString().ToLower()))
                {
                    // For local pieces the area type picks how the part is found: handles through
                    // slave records under the parent, the nine listed types through the registry
                    // entry for the scheme's code, LMZ through registry keys; any other type is
                    // reported without changes.
                    PavingAreaType pavingAreaType = scheme.FurnitureTypeItemModel.GetPavingAreaType();

                    //拉手
                    if (pavingAreaType == PavingAreaType.HANDLE_KNOB)
                    {
                        // PavingAreaUtility hands back the slave records of this area type under
                        // parentTransform. Each non-null record is swapped and retextured on its
                        // own, and the scheme is recorded once, after the last of them completes.
                        PavingAreaUtility.GetFurnitureSlaveRecordSchemeByParentFurniture(parentTransform, pavingAreaType, (furniturnSlaveRecordList) =>
                        {
                            if (furniturnSlaveRecordList != null)
                            {
                                if (furniturnSlaveRecordList.Count != 0)
                                {
                                    // finishedCount is captured by every completion lambda below,
                                    // so all handles add to the same count.
                                    int finishedCount = 0;
                                    foreach (var furniturnSlaveRecord in furniturnSlaveRecordList)
                                    {
                                        if (furniturnSlaveRecord != null)
                                        {
                                            ExcuteFurnituresSlave(pavingAreaType, scheme, furniturnSlaveRecord, () =>
                                            {
                                                finishedCount++;
                                                // Fires once, after the last handle finishes. For
                                                // example, with 3 handles the third completion makes
                                                // finishedCount 3, and 3 + 1 > 3 is true. A null entry
                                                // in the list never completes, so with one null
                                                // among 3 entries the count stops at 2 and nothing
                                                // is reported.
                                                if (finishedCount + 1 > furniturnSlaveRecordList.Count)
                                                {
                                                    //记录配置方案
                                                    RoomSceneInfo.RecordAreaScheme(scheme);

                                                    if (callback != null)
                                                    {
                                                        callback(true);
                                                    }
                                                }
                                            });
                                        }
                                    }
                                }
                                else
                                {
                                    // No handles under this parent: true is reported at once and
                                    // the scheme is not recorded.
                                    if (callback != null)
                                    {
                                        callback(true);
                                    }
                                }
                            }
                        });
                    }
                    //缓冲垫、靠枕
                    else if (pavingAreaType == PavingAreaType.QQX || pavingAreaType == PavingAreaType.DDZ || pavingAreaType == PavingAreaType.QQZ ||
                        pavingAreaType == PavingAreaType.QYX || pavingAreaType == PavingAreaType.GYH || pavingAreaType == PavingAreaType.GX ||
                        pavingAreaType == PavingAreaType.GXT || pavingAreaType == PavingAreaType.QDDX || pavingAreaType == PavingAreaType.TDX)
                    {
                        // ExcuteLocal swaps the part registered under the scheme's stripped code
                        // and textures it; recording waits for its callback.
                        ExcuteLocal(pavingAreaType, scheme, parentTransform, () =>
                        {
                            //记录配置方案
                            RoomSceneInfo.RecordAreaScheme(scheme);
                            if (callback != null)
                            {
                                callback(true);
                            }
                        });
                    }

                    //轮毛皮
                    else if (pavingAreaType == PavingAreaType.LMZ)
                    {
                        // LMZ parts are not reloaded: each registered entry whose key starts with
                        // "LMZ-" keeps its model and only gets the scheme's texture. For keys
                        // "LMZ-1", "LMZ-2" and "GMB-1", tfList holds two transforms.
                        int finishedCount = 0;
                        List<Transform> tfList = new List<Transform>();

                        foreach (var item in PavingManager.Instance.FurnitureModeDic)
                        {
                            if (item.Key.StartsWith("LMZ-"))
                            {
                                tfList.Add(item.Value);
                            }
                        }

                        foreach (var lmzTf in tfList)
                        {
                            ExcuteLMZ(lmzTf.gameObject, scheme, () =>
                            {
                                finishedCount++;
                                // Same rule as for handles: with 2 LMZ entries, the callback fires
                                // when finishedCount reaches 2.
                                if (finishedCount + 1 > tfList.Count)
                                {
                                    //记录配置方案
                                    RoomSceneInfo.RecordAreaScheme(scheme);
                                    if (callback != null)
                                    {
                                        callback(true);
                                    }
                                }

                            });
                        }
                    }
                    else
                    {
                        // Other local area types change nothing and report true without being
                        // recorded.
                        if (callback != null)
                        {
                            callback(true);
                        }
                    }
                }
                //单元家具
                else if (scheme.FurnitureTypeItemModel.type.Equals(FurnitureType.UNIT.ToString().ToLower()))
                {
                    // Unit schemes need FurnitureItemModel. Unlike the whole and local branches,
                    // their result is not recorded through RoomSceneInfo here.
                    if (scheme.FurnitureItemModel != null)
                    {
                        ExcuteUnit(scheme, parentTransform, () =>
                        {
                            if (callback != null)
                            {
                                callback(true);
                            }
                        });
                    }
                    else
                    {
                        callback(false);
                    }

                }
            }
        }

        private void ExcuteLocal(PavingAreaType pavingAreaType, FurnitureOperateScheme scheme, Transform parentTransform, Action callback)
        {
            string code = scheme.FurnitureItemModel.code;
            // Parenthesised text is removed before the registry lookup: "A12(Clone)" becomes "A12"
            // and "B3(1)(2)" becomes "B3", so codes with such suffixes reach the same entry as the
            // bare code.
            code = Regex.Replace(code, @"\([^\(]*\)", string.Empty);

            // Only a part registered under that code can be swapped; otherwise callback runs with
            // nothing changed.
            if (PavingManager.Instance.FurnitureModeDic.ContainsKey(code))
            {
                Transform originTransform = PavingManager.Instance.FurnitureModeDic[code];
                {
                    //非整体家具
                    GetLocalFurniturnModel(pavingAreaType, scheme, originTransform, (tempGo) =>
                    {
                        // tempGo is null when the loaded model had no child named by the code, and
                        // then visibility and texture are left alone.
                        if (tempGo == null)
                        {
                            callback();
                            return;
                        }
                        // Visibility is applied before the texture loads, so a part hidden here
                        // still gets its texture below.
                        tempGo.SetActive(scheme.IsVisiable);

                        scheme.GetTextureInfo((mainTexInfo) =>
                        {
                            if (mainTexInfo == null)
                            {
                                callback();
                                return;
                            }
                            //绘实体家具
                            Renderer renderer = tempGo.GetComponent<Renderer>();
                            if (renderer != null)
                            {
                                FurnituresSlaveRecordScheme furnituresSlaveRecordScheme = renderer.GetComponent<FurnituresSlaveRecordScheme>();
                                // sharedMaterial is the material asset itself, so the shader and
                                // texture set below show on every renderer that shares it.
                                Material material = renderer.sharedMaterial;

                                // Shaders are switched only when the texture colour is not pure
                                // black; with Color.black the current shader stays and only the
                                // texture changes.
                                if (mainTexInfo.Color != Color.black)
                                {
                                    if (furnituresSlaveRecordScheme != null && furnituresSlaveRecordScheme.furnitureMaterialType == FurnitureMaterialType.GLASS)
                                    {
                                        // A part marked GLASS gets the transparent shader, and the
                                        // colour handed to PavingFactory is replaced by black at
                                        // alpha 0.4, whatever the scheme chose.
                                        material.shader = Shader.Find("AC/Transparent/Diffuse");
                                        mainTexInfo.Color = new Color(0, 0, 0, 0.4f);
                                    }
                                    else
                                    {
                                        material.shader = Shader.Find("AC/Lightmapped/Diffuse");
                                    }

                                    // SetLightIntensity runs after the shader swap, on the same
                                    // material.
                                    AppConfig.CurrentRoomSceneInstance.SetLightIntensity(material);
                                }



                                // The texture goes on whether or not the shader changed.
                                PavingFactory.ChangedSingleTexutre(material, mainTexInfo);
                            }

                            callback();
                        });


                    });
                }
            }
            else
            {
                callback();
            }
        }

        /// <summary>
        /// Puts a whole-piece variant in place of furnitureMesh, shows or hides its lowercase-named
        /// skybox part by IsShowSoft, then textures the new piece's children. Callback runs on each
        /// exit, textured or not.
        /// </summary>
        private void ExcuteWhole(FurnitureOperateScheme scheme, Transform furnitureMesh, Action callback)
        {
            GetWholeFurniturnModel(scheme, furnitureMesh, (go) =>
            {
                if (go == null)
                {
                    callback();
                    return;
                }

                if (furnitureMesh == null)
                {
                    callback();
                    return;
                }

                // The skybox part is looked up by the lowercased code: code "SF01" finds "sf01"
                // under SkyboxRoot.
                GameObject skyboxObj = GameUtility.FindChild(AppConfig.SkyboxRoot, scheme.FurnitureItemModel.code.ToLower());
                if (skyboxObj != null)
                {
                    NGUITools.SetActive(skyboxObj, scheme.IsShowSoft);
                }


                scheme.GetTextureInfo((mainTexInfo) =>
                {
                    if (mainTexInfo == null)
                    {
                        callback();
                        return;
                    }

                    // go is the loaded child named by the code. Its children get the texture, not
                    // go itself, so a go with no children is left untextured.
                    Transform furnitureRoot = go.transform;
                    if (furnitureRoot == null || furnitureRoot.childCount <= 0)
                    {
                        callback();
                        return;
                    }

                    foreach (Transform t in furnitureRoot)
                    {
                        // Children named "ignore" in any letter case, such as "Ignore", keep their
                        // material.
                        if (t.name.ToLower() == "ignore")
                        {
                            continue;
                        }

                        Renderer renderer = t.GetComponent<Renderer>();
                        if (renderer != null)
                        {
                            PavingFurnitureRenderer(t, renderer, scheme, mainTexInfo);
                        }
                        else
                        {
                            // A child with no renderer but with a FurnitureRecordScheme is treated
                            // as a container, and its children with renderers are textured one
                            // level down; other children without renderers are passed over.
                            FurnitureRecordScheme rs = t.GetComponent<FurnitureRecordScheme>();
                            if (rs != null)
                            {
                                foreach (Transform grandchild in t)
                                {
                                    Renderer grandchildRenderer = grandchild.GetComponent<Renderer>();
                                    if (grandchildRenderer != null)
                                    {
                                        PavingFurnitureRenderer(grandchild, grandchildRenderer, scheme, mainTexInfo);
                                    }

                                }
                            }
                        }

                    }

                    callback();
                });

            });
        }

        /// <summary>
        /// 铺装家具材质处理
        /// </summary>
        private void PavingFurnitureRenderer(Transform baseTransform, Renderer r, FurnitureOperateScheme scheme, TextureInfo mainTexInfo)
        {
            // Textures r's material and the active renderers under baseTransform, leaving out
            // nodes whose names start with HandleKnob-, Softoutfit-, GMB, GMK, GYH or YH-, and
            // shows or hides soft-outfit records by IsShowSoft. A null material on r skips all of
            // it.
            Material material = r.sharedMaterial;
            if (material != null)
            {
                // GetComponentsInChildren returns baseTransform itself plus its active descendants
                // in one flat array, so skipping a node skips only that node's material; a child
                // of a "HandleKnob-" node is still textured unless its own name matches.
                Transform[] transformList = baseTransform.GetComponentsInChildren<Transform>();
                foreach (var tf in transformList)
                {
                    //排除部分铺装网
                    if (tf.name.StartsWith("HandleKnob-"))
                    {
                        continue;
                    }

                    if (tf.name.StartsWith("Softoutfit-"))
                    {
                        continue;
                    }

                    // PavingAreaType.GMB.ToString() is "GMB", so any name starting with those
                    // letters, such as "GMB-2", is skipped; GMK below works the same way.
                    if (tf.name.StartsWith(PavingAreaType.GMB.ToString()))
                    {
                        continue;
                    }

                    if (tf.name.StartsWith(PavingAreaType.GMK.ToString()))
                    {
                        continue;
                    }

                    //排除夹芯板
                    if (tf.name.StartsWith(PavingAreaType.GYH.ToString()) || tf.name.StartsWith("YH-") || tf.name.StartsWith("GYH-"))
                    {
                        continue;
                    }

                    Renderer ren = tf.GetComponent<Renderer>();
                    if (ren != null)
                    {
                        Material mat = ren.sharedMaterial;
                        // Each remaining node with a renderer gets the texture on its shared
                        // material, with no shader change.
                        PavingFactory.ChangedSingleTexutre(mat, mainTexInfo);
                    }

                    // Soft-outfit records under each visited node follow IsShowSoft. A record
                    // below several visited nodes is found from each of them and set to the same
                    // value each time.
                    List<FurnituresSlaveRecordScheme> recordList = new List<FurnituresSlaveRecordScheme>(tf.GetComponentsInChildren<FurnituresSlaveRecordScheme>());
                    if (recordList != null)
                    {
                        foreach (var record in recordList)
                        {
                            if (record.furnituresType == PavingAreaType.SOFT_OUTFIT)
                            {
                                record.gameObject.SetActive(scheme.IsShowSoft);
                            }
                        }
                    }
                }

                // baseTransform is in the list above, so its material is usually already set; this
                // call sets it even when baseTransform's own name matches a skip prefix.
                PavingFactory.ChangedSingleTexutre(material, mainTexInfo);
            }
        }

        /// <summary>
        /// Retextures an LMZ part in place, with no model swap and no shader change; callback runs
        /// on each exit.
        /// </summary>
        private void ExcuteLMZ(GameObject go, FurnitureOperateScheme scheme, Action callback)
        {
            if (go == null)
            {
                callback();
                return;
            }

            scheme.GetTextureInfo((mainTexInfo) =>
            {
                if (mainTexInfo == null)
                {
                    callback();
                    return;
                }

                Renderer renderer = go.GetComponent<Renderer>();
                if (renderer != null)
                {
                    Material material = renderer.sharedMaterial;
                    PavingFactory.ChangedSingleTexutre(material, mainTexInfo);
                }

                callback();
            });
        }

        /// <summary>
        /// 重构铺装--家具拉手
        /// </summary>
        private void ExcuteFurnituresSlave(PavingAreaType pavingAreaType, FurnitureOperateScheme scheme, FurnituresSlaveRecordScheme furnituresSlaveRecordScheme, Action callback)
        {
            // The part to replace is the slave record's transform, so each handle is swapped where
            // it sits. The texture then goes straight onto the new part, with no shader change and
            // no GLASS handling, unlike ExcuteLocal.
            GetLocalHandleKnobModel(pavingAreaType, scheme, furnituresSlaveRecordScheme.transform, (tempGo) =>
            {
                if (tempGo == null)
                {
                    callback();
                    return;
                }

                scheme.GetTextureInfo((mainTexInfo) =>
                {
                    if (mainTexInfo == null)
                    {
                        callback();
                        return;
                    }

                    //绘实体家具
                    Renderer renderer = tempGo.GetComponent<Renderer>();
                    if (renderer != null)
                    {
                        Material material = renderer.sharedMaterial;
                        PavingFactory.ChangedSingleTexutre(material, mainTexInfo);
                    }

                    callback();
                });
            });


        }

        /// <summary>
        /// 单元家具
        /// </summary>
        private void ExcuteUnit(FurnitureOperateScheme scheme, Transform parentTransform, Action callback)
        {
            // Unit swaps apply their texture inside GetUnitFurniturnModel, so this only passes the
            // completion on.
            GetUnitFurniturnModel(scheme, parentTransform, () =>
            {
                callback();
            });
        }

        /// <summary>
        /// 排序单元家具
        /// </summary>
        public void SortFurniture(FurnitureItemModel parentFurnitureItemModel, Transform parentTran, List<FurnitureItemModel> furnitureList, Action callback)
        {
            // An empty furnitureList leaves layout and visibility as they are and calls back at
            // once.
            if (furnitureList.Count == 0)
            {
                callback();
                return;
            }

            GetFurnitureAllUnitFurniture(parentTran, (schemeList) =>
            {
                // GetFurnitureAllUnitFurniture lists only active units, so units hidden by an
                // earlier call are not in schemeList. With none active there is nothing to lay
                // out.
                if (schemeList.Count == 0)
                {
                    callback();
                    return;
                }

                // Matched units are collected in furnitureList order, and that order sets their
                // order along the axis below. A unit matches when it allows moving and its
                // transform name equals the item code; the first match wins and takes the item's
                // UnitNumber. For items "U1", "U3" and active units U3, U2, U1, the list becomes
                // U1, U3.
                List<FurnitureRecordScheme> allUnitFurnitureRecordList = new List<FurnitureRecordScheme>();
                foreach (var newItem in furnitureList)
                {
                    foreach (var item in schemeList)
                    {
                        if (item.IsAllowMove)
                        {
                            if (item.transform.name == newItem.code)
                            {
                                item.UnitNumber = newItem.UnitNumber;
                                allUnitFurnitureRecordList.Add(item);
                                break;
                            }
                        }
                    }
                }


                // Every listed unit that was not matched is hidden, except ATTACHED ones. In the
                // example above U2 is hidden, and so is any unit that does not allow moving,
                // unless it is ATTACHED.
                foreach (var item in schemeList)
                {
                    // 挂接类型直接跳过
                    if (item.FurnitureComposeType == FurnitureComposeType.ATTACHED)
                    {
                        continue;
                    }

                    bool isExist = false;
                    foreach (var jtem in allUnitFurnitureRecordList)
                    {
                        if (jtem.transform.name == item.transform.name)
                        {
                            isExist = true;
                            break;
                        }
                    }

                    if (!isExist)
                    {
                        item.gameObject.SetActive(false);
                    }
                }

                // The parent's code is passed to ViewFurnitureSettingSelect before any unit moves.
                ViewFurnitureSettingSelect.Instance.AddUnitFurnitureSortStatusDict(parentFurnitureItemModel.code);

                float halfWidth = 0f;
                // move_direction "+" lays units out toward larger values and any other value
                // toward smaller ones. move_position names the axis units move along, and
                // furniture_width_position names the axis a unit's width is read from, with Z used
                // unless it is "X" or "Y".
                string moveDirection = parentFurnitureItemModel.move_direction;
                string movePosition = parentFurnitureItemModel.move_position;
                string widthPosition = parentFurnitureItemModel.furniture_width_position;

                float parentPosition = 0f;
                // The start is the parent's unit begin position on the move axis. A move_position
                // other than "X", "Y" or "Z" leaves it 0 and, further down, leaves every
                // coordinate unchanged.
                if (movePosition == "X")
                {
                    parentPosition = parentFurnitureItemModel.GetUnitBeginPosition().x;
                }
                else if (movePosition == "Y")
                {
                    parentPosition = parentFurnitureItemModel.GetUnitBeginPosition().y;
                }
                else if (movePosition == "Z")
                {
                    parentPosition = parentFurnitureItemModel.GetUnitBeginPosition().z;
                }

                // Each unit's centre is the start, plus the widths of all earlier units, plus half
                // its own width. With start 1.0, direction "+" and widths 0.6, 0.4, 0.8 the
                // centres are 1.3, 1.8 and 2.4, so the units fill 1.0 to 2.8 with no gaps; with
                // "-" the centres are 0.7, 0.2 and -0.4.
                List<Vector3> vectorList = new List<Vector3>();
                float addx = 0;
                for (int i = 0; i < allUnitFurnitureRecordList.Count; i++)
                {
                    FurnitureRecordScheme record = allUnitFurnitureRecordList[i];
                    // A group's width is the largest width among its FurnitureRecordScheme
                    // children on the width axis, not their sum: children of 0.3 and 0.5 give 0.5.
                    if (record.IsGroup)
                    {
                        List<FurnitureRecordScheme> recordList = GameUtility.GetChildCollection<FurnitureRecordScheme>(record.transform);
                        float max = 0;
                        foreach (FurnitureRecordScheme item in recordList)
                        {
                            // Renderer.bounds is a world-space axis-aligned box, so widths are
                            // measured in world units.
                            Vector3 v = item.transform.GetComponent<Renderer>().bounds.size;
                            DebugLog.Log(item.transform.name + " ***** " + string.Format("{0:F5}  {1:F5}  {2:F5}", v.x, v.y, v.z));
                            float m = v.z;
                            if (widthPosition == "X")
                            { m = v.x; }
                            else if (widthPosition == "Y")
                            { m = v.y; }

                            if (max < m) { max = m; }
                        }
                        DebugLog.Log("max ***** " + string.Format("{0:F5}", max));

                        Vector3 vector = record.transform.localPosition;
                        float f;
                        // For the first unit addx is still 0, so this gives the same value as the
                        // general formula; halfWidth only keeps that half width.
                        if (i == 0)
                        { halfWidth = max / 2f; if (moveDirection == "+") { f = parentPosition + halfWidth; } else { f = parentPosition - halfWidth; } }
                        else
                        {
                            if (moveDirection == "+") { f = parentPosition + (max / 2f + addx); } else { f = parentPosition - (max / 2f + addx); }
                        }
                        // addx grows by the full width, so the next unit starts where this one
                        // ends.
                        addx += max;

                        // Only the move-axis coordinate changes; the other two keep the unit's
                        // current localPosition.
                        if (movePosition == "X")
                        {
                            vector.x = f;
                        }
                        else if (movePosition == "Y")
                        {
                            vector.y = f;
                        }
                        else if (movePosition == "Z")
                        {
                            vector.z = f;
                        }


                        vectorList.Add(vector);
                    }
                    else
                    {
                        Vector3 v = record.transform.GetComponent<Renderer>().bounds.size;
                        float max = v.z;
                        if (widthPosition == "X")
                        { max = v.x; }
                        else if (widthPosition == "Y")
                        { max = v.y; }

                        DebugLog.Log(record.transform.name + " ***** " + string.Format("{0:F5}  {1:F5}  {2:F5}", v.x, v.y, v.z));


                        Vector3 vector = record.transform.localPosition;
                        float f;
                        if (i == 0)
                        { halfWidth = max / 2f; if (moveDirection == "+") { f = parentPosition + halfWidth; } else { f = parentPosition - halfWidth; } }
                        else
                        {
                            if (moveDirection == "+") { f = parentPosition + (max / 2f + addx); } else { f = parentPosition - (max / 2f + addx); }
                        }
                        addx += max;

                        if (movePosition == "X")
                        {
                            vector.x = f;
                        }
                        else if (movePosition == "Y")
                        {
                            vector.y = f;
                        }
                        else if (movePosition == "Z")
                        {
                            vector.z = f;
                        }

                        vectorList.Add(vector);



                        DebugLog.Log("max ***** " + string.Format("{0:F5}", max));
                    }
                }

                // vectorList and allUnitFurnitureRecordList are filled in the same loop, so index
                // i pairs each unit with its position.
                for (int i = 0; i < allUnitFurnitureRecordList.Count; i++)
                {
                    Vector3 position = vectorList[i];
                    DebugLog.Log("v ***** " + string.Format("{0:F5}", position.x));
                    ExchangeFurnitureModel(allUnitFurnitureRecordList[i], position, null);
                }

                // callback follows the moves, which are synchronous; nothing here waits on a load.
                callback();
            });
        }

        /// <summary>
        /// 设置单元家具位置
        /// </summary>
        private void ExchangeFurnitureModel(FurnitureRecordScheme srcModel, Vector3 vector, Action callback)
        {
            // A null record is skipped; otherwise only localPosition changes.
            if (srcModel == null)
            {
                return;
            }

            srcModel.transform.localPosition = vector;
            srcModel.transform.localScale = srcModel.transform.localScale;
        }


        /// <summary>
        /// 获取整件家具的所有单元家具
        /// </summary>
        private void GetFurnitureAllUnitFurniture(Transform tf, Action<List<FurnitureRecordScheme>> callback)
        {
            // Units are read from tf through GameUtility.GetChildCollection and kept only when
            // active in the hierarchy, so a unit hidden by SortFurniture is left out of later
            // sorts.
            if (tf != null)
            {
                List<FurnitureRecordScheme> recordList = GameUtility.GetChildCollection<FurnitureRecordScheme>(tf);

                recordList = recordList.FindAll((item) =>
                {
                    return item.gameObject.activeInHierarchy;
                });

                if (callback != null)
                {
                    callback(recordList);
                }
            }


        }


        /// <summary>
        /// 加载空间内不存在的家具
        /// </summary>
        private void CheckedFurnitureListExistAndLoadToParentTranform(Transform parentTransform, List<FurnitureItemModel> furnitureList, Action callback)
        {
            List<FurnitureItemModel> newFurnitureItemModelList = new List<FurnitureItemModel>();

            //筛选空间内不存在的家具
            foreach (var furnitureItem in furnitureList)
            {
                // A piece counts as present when FurnitureModeDic has its parent name, "&", code
                // key: with parent "Cab1" and code "D2" the key is "Cab1&D2".
                string key = parentTransform.name + "&" + furnitureItem.code;

                bool isExist = FurnitureModeDic.ContainsKey(key);
                if (!isExist)
                {
                    newFurnitureItemModelList.Add(furnitureItem);
                }
            }
        }

        /// <summary>
        /// Loads the whole-piece variant and moves its parts into the scene. It calls back with the
        /// child named exactly as the item code, or null when there is no such child. When the load
        /// yields nothing, it restores the registered original instead, or calls back null when the
        /// code is not registered.
        /// </summary>
        private void GetWholeFurniturnModel(FurnitureOperateScheme scheme, Transform mesh, Action<GameObject> callback)
        {
            // A null mesh or a missing FurnitureItemModel gives null at once, without loading
            // anything.
            if (mesh == null)
            {
                callback(null);
                return;

            }
            if (scheme.FurnitureItemModel == null)
            {
                callback(null);
                return;

            }

            scheme.FurnitureItemModel.GetFurnitureModel(go =>
            {
                if (go != null)
                {
                    // The old piece is hidden, not handed to SaveDestory. With a related-furniture
                    // recorder, the recorder's object, its related furniture and its related
                    // skybox parts are hidden; otherwise only mesh is. The fallback below shows
                    // them again.
                    FurnitureRelatedOtherFurnitureRecorderScheme recorderScheme = mesh.GetComponent<FurnitureRelatedOtherFurnitureRecorderScheme>();
                    if (recorderScheme != null)
                    {
                        NGUITools.SetActive(recorderScheme.gameObject, false);
                        foreach (var item in recorderScheme.RelatedFurnitureList)
                        {
                            NGUITools.SetActive(item.gameObject, false);
                        }

                        foreach (var item in recorderScheme.RelatedSkyboxList)
                        {
                            NGUITools.SetActive(item.gameObject, false);
                        }

                    }
                    else
                    {
                        NGUITools.SetActive(mesh.gameObject, false);
                    }

                    GameObject tempFurnitureGo = null;
                    // The loaded children are gathered into a List first, so moving them to a new
                    // parent does not change what the loop visits.
                    List<Transform> furnitureChildList = GameUtility.GetChildCollection<Transform>(go.transform);
                    foreach (Transform child in furnitureChildList)
                    {
                        if (child.name == "Skybox")
                        {
                            // The "Skybox" node's children go to GameUtility.CreatItem under
                            // SkyboxRoot; the node itself stays in go and goes with it to
                            // SaveDestory.
                            List<Transform> childList = GameUtility.GetChildCollection<Transform>(child);
                            foreach (Transform childItem in childList)
                            {
                                GameUtility.CreatItem(AppConfig.SkyboxRoot.gameObject, childItem.gameObject);
                            }
                        }
                        else
                        {
                            // Only an exact name match becomes the callback result, but the child
                            // is moved into the scene either way.
                            if (child.name == scheme.FurnitureItemModel.code)
                            {
                                tempFurnitureGo = child.gameObject;
                            }

                            // Every other child, matched or not, moves under RoomSceneMeshRoot and
                            // takes mesh's layer; assigning parent keeps its world position.
                            child.parent = AppConfig.RoomSceneMeshRoot;
                            GameUtility.ChangeChildLayer(child, mesh.gameObject.layer);
                            AppConfig.CurrentRoomSceneInstance.ConfigChildTransform(child);
                        }
                    }

                    // By now go holds only its emptied root and its Skybox branch.
                    GameUtility.SaveDestory(go);

                    if (callback != null)
                    {
                        callback(tempFurnitureGo);
                    }
                }
                else
                {
                    string code = scheme.FurnitureItemModel.code;
                    // The load gave nothing, so the registered original under the stripped code is
                    // shown again; for code "A1(2)" the key is "A1".
                    code = Regex.Replace(code, @"\([^\(]*\)", string.Empty);

                    if (PavingManager.Instance.FurnitureModeDic.ContainsKey(code))
                    {
                        GameObject changedGo = PavingManager.Instance.FurnitureModeDic[code].gameObject;
                        NGUITools.SetActive(changedGo, true);
                        // The caller gets the original before the clean-up below runs.
                        callback(changedGo);

                        // Related furniture and skybox parts are shown again, and other objects in
                        // the same root whose names start with theirs are passed to SaveDestory.
                        FurnitureRelatedOtherFurnitureRecorderScheme recorderScheme = changedGo.GetComponent<FurnitureRelatedOtherFurnitureRecorderScheme>();
                        if (recorderScheme != null)
                        {
                            foreach (var item in recorderScheme.RelatedFurnitureList)
                            {
                                NGUITools.SetActive(item.gameObject, true);
                                List<Transform> childList = GameUtility.GetChildCollection<Transform>(AppConfig.RoomSceneMeshRoot);

                                foreach (Transform childItem in childList)
                                {
                                    if (childItem.name.StartsWith(item.name) && childItem != item)
                                    {
                                        GameUtility.SaveDestory(childItem);
                                    }
                                }
                            }

                            foreach (var item in recorderScheme.RelatedSkyboxList)
                            {
                                NGUITools.SetActive(item.gameObject, true);
                                List<Transform> childList = GameUtility.GetChildCollection<Transform>(AppConfig.SkyboxRoot);

                                foreach (Transform childItem in childList)
                                {
                                    if (childItem.name.StartsWith(item.name) && childItem != item)
                                    {
                                        GameUtility.SaveDestory(childItem);
                                    }
                                }
                            }

                        }

                        // Mesh-root children whose names start with the code are removed, apart
                        // from the original itself: with original "A1", a leftover "A1(Clone)"
                        // goes.
                        List<Transform> meshRootChildList = GameUtility.GetChildCollection<Transform>(AppConfig.RoomSceneMeshRoot);

                        foreach (Transform childItem in meshRootChildList)
                        {
                            if (childItem.name.StartsWith(code) && childItem != changedGo.transform)
                            {
                                GameUtility.SaveDestory(childItem);
                            }
                        }
                    }
                    else
                    {
                        callback(null);
                    }
                }
            });
        }

        /// <summary>
        /// 获取局部家具拉手
        /// </summary>
        private void GetLocalHandleKnobModel(PavingAreaType pavingAreaType, FurnitureOperateScheme scheme, Transform originTransform, Action<GameObject> callback)
        {
            // Nothing is loaded when originTransform or FurnitureItemModel is missing; callback
            // gets null.
            if (originTransform == null)
            {
                callback(null);
                return;

            }
            if (scheme.FurnitureItemModel == null)
            {
                callback(null);
                return;

            }

            scheme.FurnitureItemModel.GetFurnitureModel(go =>
            {
                // originTransform is checked again because a Unity object destroyed during the
                // load compares equal to null.
                if (go != null && originTransform != null)
                {

                    // The replacement is the loaded child whose name is exactly the item code,
                    // found through GameUtility.FindChild.
                    GameObject tempGo = GameUtility.FindChild(go.transform, scheme.FurnitureItemModel.code);

                    if (tempGo != null && tempGo != originTransform.gameObject)
                    {
                        // The new knob takes the old one's parent, local position and rotation, so
                        // it lands in the same spot; scale is not copied.
                        tempGo.transform.parent = originTransform.transform.parent;
                        tempGo.transform.localPosition = originTransform.localPosition;
                        tempGo.transform.localEulerAngles = originTransform.localEulerAngles;
                        GameUtility.ChangeChildLayer(tempGo.transform, originTransform.gameObject.layer);

                        // In this branch the new knob ends up with a FurnituresSlaveRecordScheme
                        // typed HANDLE_KNOB; one is added when the model has none.
                        if (tempGo.GetComponent<FurnituresSlaveRecordScheme>() == null)
                        {
                            tempGo.AddComponent<FurnituresSlaveRecordScheme>();
                        }

                        FurnituresSlaveRecordScheme furnituresSlaveRecordScheme = tempGo.GetComponent<FurnituresSlaveRecordScheme>();

                        furnituresSlaveRecordScheme.furnituresType = PavingAreaType.HANDLE_KNOB;
                        AppConfig.CurrentRoomSceneInstance.ConfigTransform(tempGo.transform);

                        // A registered original is only hidden, so the fallback can show it again;
                        // an unregistered knob is passed to SaveDestory.
                        if (!PavingManager.Instance.FurnitureModeDic.ContainsKey(originTransform.name))
                        {
                            GameUtility.SaveDestory(originTransform);
                        }
                        else
                        {
                            NGUITools.SetActive(originTransform.gameObject, false);
                        }
                    }

                    // The loaded root goes after tempGo has been moved out of it. When no child
                    // matched, tempGo is null and callback gets null.
                    GameUtility.SaveDestory(go);

                    if (callback != null)
                    {
                        callback(tempGo);
                    }
                }
                else
                {
                    // The load gave nothing: a registered original is shown again and handed to
                    // callback, then its siblings whose names start with its name are removed.
                    if (PavingManager.Instance.FurnitureModeDic.ContainsKey(originTransform.name))
                    {
                        GameObject changedGo = PavingManager.Instance.FurnitureModeDic[originTransform.name].gameObject;
                        NGUITools.SetActive(changedGo, true);
                        callback(changedGo);

                        List<Transform> childList = GameUtility.GetChildCollection<Transform>(changedGo.transform.parent);

                        foreach (Transform childItem in childList)
                        {
                            if (childItem.name.StartsWith(originTransform.name) && childItem != changedGo.transform)
                            {
                                GameUtility.SaveDestory(childItem);
                            }
                        }
                    }
                    else
                    {
                        // An unregistered knob has no original to restore: inactive "HandleKnob-"
                        // siblings are shown again, callback gets null, and originTransform is
                        // passed to SaveDestory afterward.
                        Transform parentTransform = originTransform.parent;
                        List<Transform> childList = GameUtility.GetChildCollection<Transform>(parentTransform);

                        foreach (Transform childItem in childList)
                        {
                            if (childItem.gameObject.activeInHierarchy == false && childItem.name.StartsWith("HandleKnob-"))
                            {
                                NGUITools.SetActive(childItem.gameObject, true);
                            }
                        }

                        callback(null);

                        GameUtility.SaveDestory(originTransform);
                    }
                }
            });
        }

        /// <summary>
        /// Swaps a local part for the loaded child named by the item code, hides the original's
        /// related furniture, clears earlier copies of the part, and calls back with the new part
        /// or null. When the load yields nothing, it shows the registered original under the
        /// stripped code again instead.
        /// </summary>
        private void GetLocalFurniturnModel(PavingAreaType pavingAreaType, FurnitureOperateScheme scheme, Transform originTransform, Action<GameObject> callback)
        {
            if (originTransform == null)
            {
                callback(null);
                return;

            }
            if (scheme.FurnitureItemModel == null)
            {
                callback(null);
                return;

            }

            scheme.FurnitureItemModel.GetFurnitureModel(go =>
            {
                if (go != null)
                {

                    // GameUtility.FindChild looks under the loaded root for the child named
                    // exactly by the code.
                    GameObject tempGo = GameUtility.FindChild(go.transform, scheme.FurnitureItemModel.code);

                    // Without a child named by the code nothing is replaced, and the callback gets
                    // null.
                    if (tempGo != null && tempGo != originTransform.gameObject)
                    {
                        // Furniture listed as related to the original is hidden along with it.
                        FurnitureRelatedOtherFurnitureRecorderScheme recorderScheme = originTransform.GetComponent<FurnitureRelatedOtherFurnitureRecorderScheme>();
                        if (recorderScheme != null)
                        {
                            foreach (var item in recorderScheme.RelatedFurnitureList)
                            {
                                NGUITools.SetActive(item.gameObject, false);
                            }
                        }

                        // The copy placed by an earlier swap of this part goes, so only the new one shows.
                        foreach (Transform childItem in GameUtility.GetChildCollection<Transform>(originTransform.parent))
                        {
                            if (Regex.Replace(childItem.name, @"\([^\(]*\)", string.Empty) == originTransform.name && childItem != originTransform)
                            {
                                GameUtility.SaveDestory(childItem);
                            }
                        }

                        tempGo.transform.parent = originTransform.transform.parent;
                        // Only handles take the original's local position. Assigning parent keeps
                        // world position, so other parts stay where the loaded model placed them,
                        // while all of them copy the original's rotation.
                        if (pavingAreaType == PavingAreaType.HANDLE_KNOB)
                        {
                            tempGo.transform.localPosition = originTransform.localPosition;
                        }
                        tempGo.transform.localEulerAngles = originTransform.localEulerAngles;
                        // The new part takes the original's layer through
                        // GameUtility.ChangeChildLayer.
                        GameUtility.ChangeChildLayer(tempGo.transform, originTransform.gameObject.layer);

                        AppConfig.CurrentRoomSceneInstance.ConfigTransform(tempGo.transform);

                        // Registered originals are hidden for the fallback path; an unregistered
                        // one is passed to SaveDestory.
                        if (!PavingManager.Instance.FurnitureModeDic.ContainsKey(originTransform.name))
                        {
                            GameUtility.SaveDestory(originTransform);
                        }
                        else
                        {
                            NGUITools.SetActive(originTransform.gameObject, false);
                        }
                    }

                    // The loaded root goes only after tempGo has been moved out of it.
                    GameUtility.SaveDestory(go);

                    if (callback != null)
                    {
                        callback(tempGo);
                    }
                }
                else
                {
                    string parentFurnitureName = scheme.FurnitureItemModel.code;
                    // The fallback looks up the stripped code ("C4(1)" becomes "C4") and shows
                    // that original again.
                    parentFurnitureName = Regex.Replace(parentFurnitureName, @"\([^\(]*\)", string.Empty);
                    if (PavingManager.Instance.FurnitureModeDic.ContainsKey(parentFurnitureName))
                    {
                        GameObject changedGo = PavingManager.Instance.FurnitureModeDic[parentFurnitureName].gameObject;
                        NGUITools.SetActive(changedGo, true);
                        // callback gets the original before related parts are shown and leftovers
                        // are removed.
                        callback(changedGo);

                        FurnitureRelatedOtherFurnitureRecorderScheme recorderScheme = changedGo.GetComponent<FurnitureRelatedOtherFurnitureRecorderScheme>();
                        if (recorderScheme != null)
                        {
                            foreach (var item in recorderScheme.RelatedFurnitureList)
                            {
                                NGUITools.SetActive(item.gameObject, true);
                                List<Transform> childList = GameUtility.GetChildCollection<Transform>(AppConfig.RoomSceneMeshRoot);

                                foreach (Transform childItem in childList)
                                {
                                    if (childItem.name.StartsWith(item.name) && childItem != item)
                                    {
                                        GameUtility.SaveDestory(childItem);
                                    }
                                }
                            }
                        }

                        // Siblings whose names start with the stripped code are removed, apart
                        // from the original itself.
                        List<Transform> siblingList = GameUtility.GetChildCollection<Transform>(changedGo.transform.parent);

                        foreach (Transform childItem in siblingList)
                        {
                            if (childItem.name.StartsWith(parentFurnitureName) && childItem != changedGo.transform)
                            {
                                GameUtility.SaveDestory(childItem);
                            }
                        }
                    }
                }
            });
        }


        /// <summary>
        /// Swaps or restores a unit part registered under the stripped item code. A non-default
        /// item loads its model, puts the named unit beside the original, hides the original and
        /// clears earlier copies, both in the room and under the room's sky parent. A default item
        /// shows the original again, clears the copies and textures the original. An unregistered
        /// code or a null parentTransform calls back at once.
        /// </summary>
        private void GetUnitFurniturnModel(FurnitureOperateScheme scheme, Transform parentTransform, Action callback)
        {
            if (parentTransform == null)
            {
                callback();
                return;
            }

            FurnitureItemModel furnitureItemModel = scheme.FurnitureItemModel;

            string furnitureItemModelCode = furnitureItemModel.code;
            furnitureItemModelCode = Regex.Replace(furnitureItemModelCode, @"\([^\(]*\)", string.Empty);

            if (!PavingManager.Instance.FurnitureModeDic.ContainsKey(furnitureItemModelCode))
            {
                callback();
                return;
            }

            Transform originTransform = PavingManager.Instance.FurnitureModeDic[furnitureItemModelCode];

            // The room's sky parent is found under SkyboxRoot by the lowercased parent name. It
            // can be null, and then sky parts are left alone.
            GameObject skyParent = GameUtility.FindChild(AppConfig.SkyboxRoot, parentTransform.name.ToLower());

            // Constants.kNo marks a non-default item, which needs its model loaded; any other
            // value restores the scene's own part.
            if (furnitureItemModel.is_scene_default == Constants.kNo)
            {
                furnitureItemModel.GetFurnitureModel(go =>
                {
                    // A failed load changes nothing and calls back.
                    if (go == null)
                    {
                        callback();
                        return;
                    }

                    GameObject newGo = null;
                    // The new unit's texture step and the clean-up below each take one off steps;
                    // the callback runs once, when the later of them is done.
                    int steps = 1;
                    Action report = () => { if (--steps == 0) callback(); };
                    if (PavingManager.Instance.FurnitureModeDic.ContainsKey(furnitureItemModelCode))
                    {
                        List<Transform> childList = GameUtility.GetChildCollection<Transform>(go.transform);

                        foreach (Transform child in childList)
                        {
                            // The loaded "Skybox" children are copied under skyParent, when the
                            // room has one. The item named by the code is taken from the
                            // "Furniture" branch, and it is textured after it joins the original's
                            // parent.
                            if (child.name == "Skybox" && skyParent != null)
                            {
                                List<Transform> skyboxChildTransformList = GameUtility.GetChildCollection<Transform>(child);
                                foreach (Transform skyboxChildTransform in skyboxChildTransformList)
                                {
                                    GameUtility.CreatItem(skyParent, skyboxChildTransform.gameObject);
                                }
                            }
                            else if (child.name == "Furniture")
                            {
                                // newGo is searched from the loaded root by the exact item code,
                                // not from the "Furniture" node.
                                newGo = GameUtility.FindChild(go.transform, furnitureItemModel.code);

                                // Assigning parent keeps world position, so newGo stays where the
                                // loaded model placed it; its layer follows the original.
                                newGo.transform.parent = originTransform.transform.parent;

                                GameUtility.ChangeChildLayer(newGo.transform, originTransform.gameObject.layer);
                                AppConfig.CurrentRoomSceneInstance.ConfigTransform(newGo.transform);


                                // The count goes up before the texture request, so report cannot
                                // reach 0 while that request is pending.
                                steps++;
                                scheme.GetTextureInfo((mainTexInfo) =>
                                {
                                    if (mainTexInfo == null)
                                    {
                                        report();
                                        return;
                                    }

                                    SetTexture(newGo.transform, mainTexInfo);

                                    report();
                                });


                            }
                        }

                        // In the original's parent, the child named exactly by the code is the
                        // original and is hidden; others starting with the code are removed unless
                        // named as newGo. For code "U3" and newGo "U3_b", a leftover "U3_a" goes.
                        List<Transform> siblingList = GameUtility.GetChildCollection<Transform>(originTransform.parent);

                        foreach (Transform childItem in siblingList)
                        {
                            if (childItem.name == furnitureItemModelCode)
                            {
                                NGUITools.SetActive(childItem.gameObject, false);
                            }
                            else if (childItem.name.StartsWith(furnitureItemModelCode) && childItem.name != newGo.name)
                            {
                                GameUtility.SaveDestory(childItem);
                            }
                        }

                        if (skyParent != null)
                        {
                            List<Transform> skyChilTransform = GameUtility.GetChildCollection<Transform>(skyParent.transform);

                            // Sky parts are named in lowercase, so both names are compared lowercased.
                            foreach (Transform childItem in skyChilTransform)
                            {
                                if (childItem.name == furnitureItemModelCode.ToLower())
                                {
                                    NGUITools.SetActive(childItem.gameObject, false);
                                }
                                else if (childItem.name.StartsWith(furnitureItemModelCode.ToLower()) && childItem.name != newGo.name.ToLower())
                                {
                                    GameUtility.SaveDestory(childItem);
                                }
                            }
                        }

                        // The loaded root goes after newGo and the sky parts have been taken out
                        // of it.
                        GameUtility.SaveDestory(go);

                        if (callback != null)
                        {
                            report();
                        }
                    }
                });
            }
            else
            {
                // Default item: the original is shown again and every other sibling starting with
                // the code is removed, first in the room and then under the sky parent with
                // lowercased names.
                List<Transform> siblingList = GameUtility.GetChildCollection<Transform>(originTransform.parent);

                foreach (Transform childItem in siblingList)
                {
                    if (childItem.name == furnitureItemModelCode)
                    {
                        NGUITools.SetActive(childItem.gameObject, true);
                    }
                    else if (childItem.name.StartsWith(furnitureItemModelCode) && childItem.name != furnitureItemModelCode)
                    {
                        GameUtility.SaveDestory(childItem);
                    }
                }
                if (skyParent != null)
                {
                    List<Transform> skyChilTransform = GameUtility.GetChildCollection<Transform>(skyParent.transform);

                    foreach (Transform childItem in skyChilTransform)
                    {
                        if (childItem.name == furnitureItemModelCode.ToLower())
                        {
                            NGUITools.SetActive(childItem.gameObject, true);
                        }
                        else if (childItem.name.StartsWith(furnitureItemModelCode.ToLower()) && childItem.name != furnitureItemModelCode.ToLower())
                        {
                            GameUtility.SaveDestory(childItem);
                        }
                    }
                }

                // The original is textured only when it has a FurnitureRecordScheme. A group gets
                // the texture on each of its children, a single unit on itself; callback runs
                // either way.
                scheme.GetTextureInfo((mainTexInfo) =>
                {
                    if (mainTexInfo == null)
                    {
                        callback();
                        return;
                    }

                    FurnitureRecordScheme record = originTransform.GetComponent<FurnitureRecordScheme>();
                    if (record != null)
                    {
                        if (record.IsGroup)
                        {

                            List<Transform> childList = GameUtility.GetChildCollection<Transform>(originTransform);


                            foreach (Transform child in childList)
                            {
                                SetTexture(child, mainTexInfo);
                            }
                        }
                        else
                        {
                            SetTexture(originTransform, mainTexInfo);
                        }
                    }

                    callback();
                });
            }


        }

        /// <summary>
        /// Applies door panel and frame (GM) schemes. errorCallback maps to false and
        /// finishCallback to true. Each scheme reports once, after its parts are done.
        /// </summary>
        public void OnPavingGMFurnitureList(Transform parentTransform, List<GMFurnitureOperateScheme> list, Action<bool> callback)
        {
            //添加家具数据为空的判断
            if (list == null || list.Count == 0)
            {
                // A null or empty list reports false once.
                callback(false);
                return;
            }

            // As in OnPavingFurnitureList, each scheme reports on its own, so one call normally
            // gives one report per scheme.
            foreach (GMFurnitureOperateScheme scheme in list)
            {
                if (scheme == null)
                {
                    if (callback != null)
                    {
                        callback(true);
                    }

                    continue;
                }

                if (scheme != null)
                {
                    ExcuteGM(scheme, parentTransform, () =>
                    {
                        callback(false);
                    }, () =>
                    {
                        if (callback != null)
                        {
                            callback(true);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Applies one GM scheme's GMB and GMK parts. A scene-default GM item keeps the registered
        /// parts, clears their leftover copies, sets visibility and textures them. Otherwise the GM
        /// model is loaded, and its GMB and GMK transforms replace the registered originals under
        /// the current GM parent and are textured.
        /// </summary>
        private void ExcuteGM(GMFurnitureOperateScheme scheme, Transform parentTransform, Action errorCallback, Action finishCallback)
        {
            // The scheme reports once: each texture step under way adds one to steps and this run
            // holds one more; the last of them to end reports, as an error when any part failed.
            int steps = 1;
            bool isFailed = false;
            Action<bool> report = (isFinished) =>
            {
                isFailed = isFailed || !isFinished;
                if (--steps == 0)
                {
                    if (isFailed) { errorCallback(); } else { finishCallback(); }
                }
            };

            string gmbOriginCode = string.Empty;
            string gmkOriginCode = string.Empty;
            // Only one origin code is filled: GMB's when it has an item, else GMK's; the other
            // stays empty.
            if (scheme.GMBFurnitureOperateScheme != null && scheme.GMBFurnitureOperateScheme.FurnitureItemModel != null)
            {
                gmbOriginCode = Regex.Replace(scheme.GMBFurnitureOperateScheme.FurnitureItemModel.code, @"\([^\(]*\)", string.Empty);
            }
            else if (scheme.GMKFurnitureOperateScheme != null && scheme.GMKFurnitureOperateScheme.FurnitureItemModel != null)
            {
                gmkOriginCode = Regex.Replace(scheme.GMKFurnitureOperateScheme.FurnitureItemModel.code, @"\([^\(]*\)", string.Empty);
            }

            Transform gmParentTranform = null;   //当前gm的父节点

            // A registered part that has since been destroyed reads as null and gives no parent.
            if (PavingManager.Instance.FurnitureModeDic.ContainsKey(gmbOriginCode) && PavingManager.Instance.FurnitureModeDic[gmbOriginCode] != null)
            {
                // The current GM parent is the parent of the registered GMB part, else of the GMK
                // part; with neither it stays null.
                gmParentTranform = PavingManager.Instance.FurnitureModeDic[gmbOriginCode].parent;
            }
            else if (PavingManager.Instance.FurnitureModeDic.ContainsKey(gmkOriginCode) && PavingManager.Instance.FurnitureModeDic[gmkOriginCode] != null)
            {
                gmParentTranform = PavingManager.Instance.FurnitureModeDic[gmkOriginCode].parent;
            }


            FurnitureItemModel furnitureItemModel = scheme.GMFurnitureItemModel;
            // Constants.kYes keeps the scene's own GMB and GMK parts; any other value loads the GM
            // model.
            if (furnitureItemModel.is_scene_default == Constants.kYes)
            {
                if (scheme.GMBFurnitureOperateScheme != null && scheme.GMBFurnitureOperateScheme.FurnitureItemModel != null)
                {
                    // This branch looks parts up by the full code, parenthesised text included,
                    // unlike the stripped code used for the GM parent above.
                    string key = scheme.GMBFurnitureOperateScheme.FurnitureItemModel.code;
                    if (PavingManager.Instance.FurnitureModeDic.ContainsKey(key))
                    {
                        Transform tf = PavingManager.Instance.FurnitureModeDic[key];

                        if (tf == null)
                        {
                            // A registered GMB part that has been destroyed reads as null.
                            // report(false) then takes the run's own count, so the scheme ends
                            // here as an error and GMK is not touched.
                            report(false);
                            return;
                        }

                        // Siblings whose names start with the code are removed, apart from the
                        // part itself: with part "GMB-1", a leftover "GMB-1(Clone)" goes.
                        List<Transform> childTransformList = GameUtility.GetChildCollection<Transform>(tf.parent);

                        foreach (Transform childItem in childTransformList)
                        {
                            if (childItem.name.StartsWith(key) && childItem != tf)
                            {
                                GameUtility.SaveDestory(childItem);
                            }
                        }

                        tf.gameObject.SetActive(scheme.IsVisiable);

                        // With both parts present, steps is 2 while their textures load; whichever
                        // finishes second brings it to 0 and reports, as an error if either got no
                        // texture info.
                        steps++;
                        scheme.GMBFurnitureOperateScheme.GetTextureInfo((mainTexInfo) =>
                        {
                            if (mainTexInfo == null)
                            {
                                report(false);
                                return;
                            }

                            //绘实体家具
                            Renderer renderer = tf.gameObject.GetComponent<Renderer>();
                            if (renderer != null)
                            {
                                FurnituresSlaveRecordScheme furnituresSlaveRecordScheme = renderer.GetComponent<FurnituresSlaveRecordScheme>();
                                Material material = renderer.sharedMaterial;

                                if (mainTexInfo.Color != Color.black)
                                {
                                    // As in ExcuteLocal, a GLASS-marked panel gets the transparent
                                    // shader and black at alpha 0.4.
                                    if (furnituresSlaveRecordScheme != null && furnituresSlaveRecordScheme.furnitureMaterialType == FurnitureMaterialType.GLASS)
                                    {
                                        material.shader = Shader.Find("AC/Transparent/Diffuse");
                                        mainTexInfo.Color = new Color(0, 0, 0, 0.4f);

                                    }
                                    else
                                    {
                                        material.shader = Shader.Find("AC/Lightmapped/Diffuse");
                                    }

                                    AppConfig.CurrentRoomSceneInstance.SetLightIntensity(material);
                                }
                                PavingFactory.ChangedSingleTexutre(material, mainTexInfo);
                            }

                            report(true);
                        });

                    }
                    else
                    {
                        // An unregistered GMB code marks the run failed without reporting; the
                        // report comes from the GMK step below.
                        isFailed = true;
                    }
                }

                // The frame part, or its absence, ends this run, so its texture step takes the
                // run's own count instead of adding one.
                if (scheme.GMKFurnitureOperateScheme != null && scheme.GMKFurnitureOperateScheme.FurnitureItemModel != null)
                {
                    string key = scheme.GMKFurnitureOperateScheme.FurnitureItemModel.code;
                    if (PavingManager.Instance.FurnitureModeDic.ContainsKey(key))
                    {
                        Transform tf = PavingManager.Instance.FurnitureModeDic[key];

                        if (tf == null)
                        {
                            // A destroyed GMK part ends the run as failed through the run's own
                            // count.
                            report(false);
                            return;
                        }

                        tf.gameObject.SetActive(scheme.IsVisiable);
                        List<Transform> childTransformList = GameUtility.GetChildCollection<Transform>(tf.parent);

                        foreach (Transform childItem in childTransformList)
                        {
                            if (childItem.name.StartsWith(key) && childItem != tf)
                            {
                                GameUtility.SaveDestory(childItem);
                            }
                        }

                        scheme.GMKFurnitureOperateScheme.GetTextureInfo((mainTexInfo) =>
                        {
                            if (mainTexInfo == null)
                            {
                                report(false);
                                return;
                            }

                            //绘实体家具
                            Renderer renderer = tf.gameObject.GetComponent<Renderer>();
                            if (renderer != null)
                            {
                                FurnituresSlaveRecordScheme furnituresSlaveRecordScheme = renderer.GetComponent<FurnituresSlaveRecordScheme>();
                                Material material = renderer.sharedMaterial;
                                // Frame parts get the lightmapped shader even when marked GLASS;
                                // only a black colour leaves the shader alone.
                                if (mainTexInfo.Color != Color.black)
                                {
                                    material.shader = Shader.Find("AC/Lightmapped/Diffuse");

                                    AppConfig.CurrentRoomSceneInstance.SetLightIntensity(material);
                                }
                                PavingFactory.ChangedSingleTexutre(material, mainTexInfo);
                            }
                            report(true);
                        });

                    }
                    else
                    {
                        // An unregistered GMK code fails the run.
                        report(false);
                    }
                }
                else
                {
                    // With no GMK item the run ends as a success, unless the GMB step marked it
                    // failed.
                    report(true);
                }
            }
            else
            {
                // The loaded GM model carries a GMSelectFurnitureRecorderScheme naming its GMB and
                // GMK transforms; those are moved into the room, and the loaded root is passed to
                // SaveDestory afterward.
                scheme.GMFurnitureItemModel.GetFurnitureModel((go) =>
                {
                    if (go != null)
                    {
                        GMSelectFurnitureRecorderScheme recorderScheme = go.GetComponent<GMSelectFurnitureRecorderScheme>();

                        if (recorderScheme != null)
                        {
                            if (recorderScheme.GMBTransform != null)
                            {
                                // The registered original is found by the loaded part's name with
                                // parenthesised text stripped ("GMB-3(Clone)" gives "GMB-3"); it
                                // is hidden, not removed.
                                string tempCode = Regex.Replace(recorderScheme.GMBTransform.name, @"\([^\(]*\)", string.Empty);
                                Transform changeTransform = null;

                                if (PavingManager.Instance.FurnitureModeDic.ContainsKey(tempCode))
                                {
                                    changeTransform = PavingManager.Instance.FurnitureModeDic[tempCode];
                                }

                                GameObject tempGo = recorderScheme.GMBTransform.gameObject;
                                if (changeTransform != null)
                                {
                                    NGUITools.SetActive(changeTransform.gameObject, false);
                                }
                                // The part moves under the current GM parent; when that is null,
                                // setting parent to null puts it at the scene root.
                                tempGo.transform.parent = gmParentTranform;

                                AppConfig.CurrentRoomSceneInstance.ConfigTransform(tempGo.transform);

                                // Texture is requested only when the scheme carries a GMB part
                                // scheme; without one the moved part keeps its loaded material.
                                if (scheme.GMBFurnitureOperateScheme != null)
                                {
                                    steps++;
                                    scheme.GMBFurnitureOperateScheme.GetTextureInfo((mainTexInfo) =>
                                    {
                                        if (mainTexInfo == null)
                                        {
                                            report(false);
                                            return;
                                        }

                                        //绘实体家具
                                        Renderer renderer = tempGo.GetComponent<Renderer>();
                                        if (renderer != null)
                                        {
                                            FurnituresSlaveRecordScheme furnituresSlaveRecordScheme = renderer.GetComponent<FurnituresSlaveRecordScheme>();

                                            Material material = renderer.sharedMaterial;

                                            if (mainTexInfo.Color != Color.black)
                                            {
                                                if (furnituresSlaveRecordScheme != null && furnituresSlaveRecordScheme.furnitureMaterialType == FurnitureMaterialType.GLASS)
                                                {
                                                    material.shader = Shader.Find("AC/Transparent/Diffuse");
                                                    mainTexInfo.Color = new Color(0, 0, 0, 0.4f);

                                                }
                                                else
                                                {
                                                    material.shader = Shader.Find("AC/Lightmapped/Diffuse");
                                                }

                                                AppConfig.CurrentRoomSceneInstance.SetLightIntensity(material);
                                            }
                                            PavingFactory.ChangedSingleTexutre(material, mainTexInfo);
                                        }

                                        report(true);
                                    });
                                }


                            }


                            if (recorderScheme.GMKTransform != null)
                            {
                                // The GMK part is swapped the same way, again under the current GM
                                // parent.
                                string tempCode = Regex.Replace(recorderScheme.GMKTransform.name, @"\([^\(]*\)", string.Empty);
                                Transform changeTransform = null;

                                if (PavingManager.Instance.FurnitureModeDic.ContainsKey(tempCode))
                                {
                                    changeTransform = PavingManager.Instance.FurnitureModeDic[tempCode];
                                }

                                GameObject tempGo = recorderScheme.GMKTransform.gameObject;
                                if (changeTransform != null)
                                {
                                    NGUITools.SetActive(changeTransform.gameObject, false);
                                }
                                tempGo.transform.parent = gmParentTranform;

                                AppConfig.CurrentRoomSceneInstance.ConfigTransform(tempGo.transform);

                                if (scheme.GMKFurnitureOperateScheme != null)
                                {
                                    steps++;
                                    scheme.GMKFurnitureOperateScheme.GetTextureInfo((mainTexInfo) =>
                                    {
                                        if (mainTexInfo == null)
                                        {
                                            report(false);
                                            return;
                                        }

                                        //绘实体家具
                                        Renderer renderer = tempGo.GetComponent<Renderer>();
                                        if (renderer != null)
                                        {
                                            FurnituresSlaveRecordScheme furnituresSlaveRecordScheme = renderer.GetComponent<FurnituresSlaveRecordScheme>();

                                            Material material = renderer.sharedMaterial;

                                            if (mainTexInfo.Color != Color.black)
                                            {
                                                // As in the default branch, the frame part gets the
                                                // lightmapped shader without a GLASS check.
                                                material.shader = Shader.Find("AC/Lightmapped/Diffuse");

                                                AppConfig.CurrentRoomSceneInstance.SetLightIntensity(material);
                                            }
                                            PavingFactory.ChangedSingleTexutre(material, mainTexInfo);
                                        }

                                        report(true);
                                    });
                                }

                                

                            }
                        }

                        // This run ends here whether or not a recorder was found; the scheme reports
                        // when its texture steps have ended too.
                        GameUtility.SaveDestory(go);
                        report(true);
                    }
                    else
                    {
                        // No texture step has started in this branch, so a failed GM load reports
                        // the error at once.
                        report(false);
                    }
                });
            }
        }
        #region 设置家具贴图

        /// <summary>
        /// 设置贴图
        /// </summary>
        private void SetTexture(Transform originTransform, TextureInfo mainTexInfo)
        {
            // Textures a unit part's own renderer, switching to the lightmapped shader unless the
            // colour is black; there is no GLASS case here. A transform with no renderer is left
            // alone.
            Renderer renderer = originTransform.GetComponent<Renderer>();
            if (renderer != null)
            {
                Material material = renderer.sharedMaterial;

                if (mainTexInfo.Color != Color.black)
                {
                    material.shader = Shader.Find("AC/Lightmapped/Diffuse");
                    AppConfig.CurrentRoomSceneInstance.SetLightIntensity(material);
                }

                PavingFactory.ChangedSingleTexutre(material, mainTexInfo);
            }

        }
        #endregion

        #endregion
    }
}
