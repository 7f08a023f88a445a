/*
 * Looks up areas of the room scene under AppConfig.RoomSceneMeshRoot by paving area type or by
 * code and passes the results to callbacks, which run before each method returns. The scans share
 * one filter over the root's direct children: a child must have children of its own, must not be
 * named "ignore" in any letter case, and both it and the root must be active themselves. Slave
 * record schemes are gathered from a furniture object's children, with group furniture searched
 * deeper. A code's type is read from its prefix. Reset resets each PavingAreaScheme on an active
 * object under the root.
 */
namespace com.quavalia.fenmero
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public sealed class PavingAreaUtility
    {
        /// <summary>
        /// Only a direct child named exactly like the enum value is checked. It counts as shown
        /// only when active in the hierarchy, so an inactive root hides it too.
        /// </summary>
        public static bool IsShow(PavingAreaType type)
        {
            Transform planRoomRoot = AppConfig.RoomSceneMeshRoot;
            if (null == planRoomRoot || planRoomRoot.childCount <= 0)
            {
                return false;
            }
            Transform pavingArea = planRoomRoot.Find(type.ToString());

            return (null != pavingArea) && (pavingArea.gameObject.activeInHierarchy);
        }

        public static void GetSceneAreaByPavingAreaType(PavingAreaType type, Action<SceneAreaItemModel> callback)
        {
            Transform planRoomRoot = AppConfig.RoomSceneMeshRoot;

            // A missing or childless root yields null in the callback.
            if (null == planRoomRoot || planRoomRoot.childCount <= 0)
            {
                callback(null);
                return;
            }

            // Each matching child overwrites furnitureItem, so the last match in sibling order
            // wins, and null is passed when none matches. Matching is by name prefix, so a type
            // whose name starts another's, such as GX and GXG, also matches the longer one's
            // children. The model gets no code.
            SceneAreaItemModel furnitureItem = null;
            foreach (Transform transform in planRoomRoot)
            {
                // transform.parent is the root here, so this tests the root's own activeSelf.
                if (transform.childCount > 0
                        && !(transform.name.ToLower() == "ignore")
                        && transform.parent.gameObject.activeSelf
                        && transform.gameObject.activeSelf
                        && transform.name.StartsWith(type.ToString()))
                {
                    DebugLog.Log("=========transform.name = " + transform.name + "  " + type.ToString());
                    furnitureItem = new SceneAreaItemModel(transform.name, null, transform, type);
                }
            }
            callback(furnitureItem);
        }

        public static void GetFurnitureSlaveRecordSchemeByParentFurniture(Transform parentTranform, PavingAreaType pavingAreaType, Action<List<FurnituresSlaveRecordScheme>> callback)
        {
            // Only a null parent yields null; otherwise the callback gets a list, empty when
            // nothing matches.
            if (parentTranform == null)
            {
                callback(null);
                return;
            }
            List<FurnituresSlaveRecordScheme> list = new List<FurnituresSlaveRecordScheme>();
            foreach (Transform tran in parentTranform)
            {
                FurnitureRecordScheme furniture = tran.GetComponent<FurnitureRecordScheme>();
                // For group furniture, each child item and all of its descendants are searched,
                // inactive ones included. Other furniture, and children without a
                // FurnitureRecordScheme, contribute only schemes on their direct children.
                if (furniture != null && furniture.IsGroup)//复合元件
                {
                    foreach (Transform item in tran)
                    {
                        var slaveRecordList = new List<FurnituresSlaveRecordScheme>(item.GetComponentsInChildren<FurnituresSlaveRecordScheme>(true));
                        foreach (var slaveRecord in slaveRecordList)
                        {
                            if (pavingAreaType == slaveRecord.furnituresType)
                            {
                                list.Add(slaveRecord);
                            }
                        }
                    }
                }
                else
                {
                    var slaveRecordList = GameUtility.GetChildCollection<FurnituresSlaveRecordScheme>(tran);
                    foreach (var slaveRecord in slaveRecordList)
                    {
                        if (pavingAreaType == slaveRecord.furnituresType)
                        {
                            list.Add(slaveRecord);
                        }
                    }
                }
            }

            callback(list);
        }


        public static void GetSceneAreaList(PavingAreaType type, Action<List<SceneAreaItemModel>> callback)
        {
            Transform planRoomRoot = AppConfig.RoomSceneMeshRoot;
            if (null == planRoomRoot || planRoomRoot.childCount <= 0)
            {
                callback(null);
                return;
            }

            // Unlike the prefix match above, each FurnitureRecordTypeScheme's type name is
            // compared exactly, and every match is kept in sibling order. Children without that
            // component are skipped. Each model takes the requested type, and the list is empty
            // when nothing matches.
            List<SceneAreaItemModel> list = new List<SceneAreaItemModel>();
            SceneAreaItemModel furnitureItem = null;
            // The requested type's name is compared with each area's type name.
            string typeName = type.ToString();
            foreach (Transform transform in planRoomRoot)
            {
                if (transform.childCount > 0
                        && !(transform.name.ToLower() == "ignore")
                        && transform.parent.gameObject.activeSelf
                        && transform.gameObject.activeSelf)
                {
                    var scheme = transform.GetComponent<FurnitureRecordTypeScheme>();
                    if (scheme != null && scheme.PavingAreaType.ToString().Equals(typeName))
                    {
                        DebugLog.Log("=========transform.name = " + transform.name + "  " + typeName);
                        furnitureItem = new SceneAreaItemModel(transform.name, scheme.FurnitureCode, transform, type);
                        list.Add(furnitureItem);
                    }
                }
            }
            callback(list);
        }

        public static void GetSceneAreaByCode(string code, Action<SceneAreaItemModel> callback)
        {
            Transform planRoomRoot = AppConfig.RoomSceneMeshRoot;
            if (null == planRoomRoot || planRoomRoot.childCount <= 0)
            {
                callback(null);
                return;
            }

            SceneAreaItemModel furnitureItem = null;
            foreach (Transform transform in planRoomRoot)
            {
                if (transform.childCount > 0
                        && !(transform.name.ToLower() == "ignore")
                        && transform.parent.gameObject.activeSelf
                        && transform.gameObject.activeSelf)
                {
                    var scheme = transform.GetComponent<FurnitureRecordTypeScheme>();
                    if (scheme == null)
                    {
                        continue;
                    }
                    // The key is FurnitureCode, or the type name when the code is null or empty,
                    // so code may be either. Example: a scheme with no FurnitureCode and type GYG
                    // matches code "GYG". The last match wins, and the model takes the scheme's
                    // type.
                    var matchKey = scheme.FurnitureCode;
                    if (string.IsNullOrEmpty(scheme.FurnitureCode))
                    {
                        matchKey = scheme.PavingAreaType.ToString();
                    }
                    if (scheme != null && matchKey == code)
                    {
                        DebugLog.Log("=========transform.name = " + transform.name + "  " + code);
                        furnitureItem = new SceneAreaItemModel(transform.name, scheme.FurnitureCode, transform, scheme.PavingAreaType);
                    }
                }
            }
            callback(furnitureItem);
        }

        /// <summary>
        /// Maps a code to a type by the prefix "NAME-", testing in the order below and returning
        /// the first hit. The trailing dash keeps short names from claiming longer ones: "MGM-1"
        /// fails the earlier M test because its second character is not a dash, and reaches MGM.
        /// code must not be null, since StartsWith is called on it.
        /// </summary>
        public static PavingAreaType GetPavingAreaType(string code)
        {
            if (code.StartsWith(PavingAreaType.DDZ.ToString() + "-"))
            {
                return PavingAreaType.DDZ;
            }
            if (code.StartsWith(PavingAreaType.QQZ.ToString() + "-"))
            {
                return PavingAreaType.QQZ;
            }
            if (code.StartsWith(PavingAreaType.LMZ.ToString() + "-"))
            {
                return PavingAreaType.LMZ;
            }
            if (code.StartsWith(PavingAreaType.TDD.ToString() + "-"))
            {
                return PavingAreaType.TDD;
            }
            if (code.StartsWith(PavingAreaType.GYG.ToString() + "-"))
            {
                return PavingAreaType.GYG;
            }
            if (code.StartsWith(PavingAreaType.GXGG.ToString() + "-"))
            {
                return PavingAreaType.GXGG;
            }
            if (code.StartsWith(PavingAreaType.GJG.ToString() + "-"))
            {
                return PavingAreaType.GJG;
            }
            if (code.StartsWith(PavingAreaType.GDSG.ToString() + "-"))
            {
                return PavingAreaType.GDSG;
            }
            if (code.StartsWith(PavingAreaType.GXG.ToString() + "-"))
            {
                return PavingAreaType.GXG;
            }
            if (code.StartsWith(PavingAreaType.GDG.ToString() + "-"))
            {
                return PavingAreaType.GDG;
            }
            if (code.StartsWith(PavingAreaType.GCBG.ToString() + "-"))
            {
                return PavingAreaType.GCBG;
            }
            if (code.StartsWith(PavingAreaType.M.ToString() + "-"))
            {
                return PavingAreaType.M;
            }
            if (code.StartsWith(PavingAreaType.MGM.ToString() + "-"))
            {
                return PavingAreaType.MGM;
            }
            if (code.StartsWith(PavingAreaType.QQX.ToString() + "-"))
            {
                return PavingAreaType.QQX;
            }
            if (code.StartsWith(PavingAreaType.TDX.ToString() + "-"))
            {
                return PavingAreaType.TDX;
            }
            //柔包
            if (code.Replace('-', '_').StartsWith(PavingAreaType.SOFT_OUTFIT.ToString()))
            {
                // Reached when the code, with dashes turned into underscores, starts with
                // SOFT_OUTFIT; no separator has to follow, so "SOFT-OUTFIT-2" and "SOFT_OUTFIT2"
                // both map here.
                return PavingAreaType.SOFT_OUTFIT;
            }
            if (code.StartsWith(PavingAreaType.GLASS.ToString() + "-"))
            {
                return PavingAreaType.GLASS;
            }
            //拉手
            if (code.Replace('-','_').StartsWith(PavingAreaType.HANDLE_KNOB.ToString()))
            {
                // Same underscore-normalized prefix test as SOFT_OUTFIT.
                return PavingAreaType.HANDLE_KNOB;
            }
            if (code.StartsWith(PavingAreaType.GM.ToString() + "-"))
            {
                return PavingAreaType.GM;
            }
            //柜体-围挡
            if (code.StartsWith(PavingAreaType.GYH.ToString() + "-"))
            {
                return PavingAreaType.GYH;
            }
            //归属柜
            if (code.StartsWith(PavingAreaType.GSG.ToString() +"-"))
            {
                return PavingAreaType.GSG;
            }
            //柜边板
            if (code.StartsWith(PavingAreaType.GCG.ToString() + "-"))
            {
                return PavingAreaType.GCG;
            }
            //抽屉芯
            if (code.StartsWith(PavingAreaType.DDX.ToString() + "-"))
            {
                return PavingAreaType.DDX;
            }
            //侧板芯
            if (code.StartsWith(PavingAreaType.QYX.ToString() + "-"))
            {
                return PavingAreaType.QYX;
            }
            if (code.StartsWith(PavingAreaType.GXT.ToString() + "-"))
            {
                return PavingAreaType.GXT;
            }            
            //模块框间
            if (code.StartsWith(PavingAreaType.GMK.ToString() + "-"))
            {
                return PavingAreaType.GMK;
            }
            if (code.StartsWith(PavingAreaType.GMB.ToString() + "-"))
            {
                return PavingAreaType.GMB;
            }
            if (code.StartsWith(PavingAreaType.GX.ToString() + "-"))
            {
                return PavingAreaType.GX;
            }
            //两模之间装饰柱
            if (code.StartsWith(PavingAreaType.LMZZT.ToString() + "-"))
            {
                return PavingAreaType.LMZZT;
            }
            //抽屉吊顶巡封边 
            if (code.StartsWith(PavingAreaType.QDDX.ToString() + "-"))
            {
                return PavingAreaType.QDDX;
            }
            //柜体条基
            if (code.StartsWith(PavingAreaType.GTJ.ToString() + "-"))
            {
                return PavingAreaType.GTJ;
            }
            //2米高柜体平
            if (code.StartsWith(PavingAreaType.D2_GYG.ToString() + "-"))
            {
                return PavingAreaType.D2_GYG;
            }
            //3米高柜体平
            if (code.StartsWith(PavingAreaType.D3_GYG.ToString() + "-"))
            {
                return PavingAreaType.D3_GYG;
            }
            //2米高归属柜
            if (code.StartsWith(PavingAreaType.D2_GSG.ToString() + "-"))
            {
                return PavingAreaType.D2_GSG;
            }
            // Codes with no known prefix fall through to NONE.
            return PavingAreaType.NONE;
        }

        public static void Reset()
        {
            Transform planRoomRoot = AppConfig.RoomSceneMeshRoot;
            if (null == planRoomRoot || planRoomRoot.childCount <= 0)
            {
                return;
            }

            // Without includeInactive, only schemes on active objects, the root included, are
            // found and reset.
            var children = planRoomRoot.GetComponentsInChildren<PavingAreaScheme>();
            if (children != null)
            {
                foreach (var child in children)
                {
                    child.Reset();
                }
            }
        }
    } 
}
