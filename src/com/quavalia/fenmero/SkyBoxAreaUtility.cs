/*
 * Gathers the room scene's reflection areas and reads or sets their transparency. One path locates
 * the sky box root under the parent of the scene mesh root and sorts its child transforms into
 * area types by name prefix. Other paths take the current scene instance's area list from
 * AppConfig and wrap each recognized type in an item with a fixed display label, in one case with
 * the alpha of the area's UITexture. Results go to caller-supplied callbacks, invoked
 * synchronously before each method returns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.quavalia.fenmero
{
    public sealed class SkyBoxAreaUtility
    {
        public SkyBoxAreaUtility()
        {
        }

        /// <summary>
        /// 场景反射区域深色、浅色程度分布计算
        /// </summary>
        /// <param name="transform">反射区域根节点</param>
        /// <param name="value">透明度</param>
        public static void ChangeReflectionAreaColorAlpha(Transform transform, float value)
        {
            if (transform != null)
            {
                // Only direct children are visited. A child named ignore, in any letter case, is
                // skipped, and children without a UITexture are left alone.
                foreach (Transform areaTrasform in transform)
                {
                    if (areaTrasform.name.ToLower () == "ignore") {
                        continue;
                    }

                    var skyBoxArea = areaTrasform.GetComponent<UITexture>();
                    if (skyBoxArea != null)
                    {
                        skyBoxArea.alpha = value;
                    }
                }
            }
        }

        /// <summary>
        /// The alpha comes from the first UITexture that GetComponentInChildren finds, which may be
        /// on the root itself. It is taken as representative of the whole area. The callback is
        /// invoked synchronously, and not at all when the area has no UITexture.
        /// </summary>
        public static void GetReflectionAreaColorAlpha(Transform transform, Action<float> callback)
        {
            // A transform with no children yields no callback even if it carries a UITexture
            // itself, while one that has children may still report the root's own UITexture.
            if (transform!=null && transform.childCount > 0)
            {
                var texture=transform.GetComponentInChildren<UITexture>();
                if (texture != null && callback != null)
                {
                    callback.Invoke( texture.alpha);
                }
            }
        }

        public static void GetSkyBoxReflectItemModelList(Action<List<RoomSceneReflectionItemModel>> callback)
        {
            // With no current scene the callback receives null instead of a list; callback must be
            // non-null on this path, since it is invoked without a check.
            if (AppConfig.CurrentRoomSceneInstance == null)
            {
                callback.Invoke( null);
                return;
            }

            //1.从AppConfig当前场景实例信息中获取反射区域信息
            var sceneAreaTypeList = AppConfig.CurrentRoomSceneInstance.GetSceneAreaTypeList();
            // A count is never negative, so an empty area list passes this check and results in an
            // empty list rather than null.
            if (sceneAreaTypeList == null || sceneAreaTypeList.Count < 0)
            {
                callback.Invoke(null);
                return;
            }

            //2.遍历筛选合法反射区域的Transform
            var areaList = new List<RoomSceneReflectionItemModel>();
            foreach (var type in sceneAreaTypeList)
            {
                // The alpha lookup calls back synchronously, so areaList is filled before the
                // final callback below. Areas with no children or no UITexture are left out, as
                // are area types outside the six handled here, such as BOX.
                GetReflectionAreaColorAlpha(type.Value, value =>
                {
                    if (type.Key == SceneReflectionAreaType.FLOOR)
                    {
                        // The enum name serves as the item's identifier and is paired with a fixed
                        // display label and the area's alpha.
                        areaList.Add(new RoomSceneReflectionItemModel(SceneReflectionAreaType.FLOOR.ToString(), "地面", value));
                    }
                    else if (type.Key == SceneReflectionAreaType.WALL)
                    {
                        areaList.Add(new RoomSceneReflectionItemModel(SceneReflectionAreaType.WALL.ToString(), "墙面", value));
                    }
                    else if (type.Key == SceneReflectionAreaType.BJQ)
                    {
                        areaList.Add(new RoomSceneReflectionItemModel(SceneReflectionAreaType.BJQ.ToString(), "背景墙", value));
                    }
                    else if (type.Key == SceneReflectionAreaType.DX)
                    {
                        areaList.Add(new RoomSceneReflectionItemModel(SceneReflectionAreaType.DX.ToString(), "地线", value));
                    }
                    else if (type.Key == SceneReflectionAreaType.GLASS)
                    {
                        areaList.Add(new RoomSceneReflectionItemModel(SceneReflectionAreaType.GLASS.ToString(), "玻璃面", value));
                    }
                    else if (type.Key == SceneReflectionAreaType.LMZ)
                    {
                        areaList.Add(new RoomSceneReflectionItemModel(SceneReflectionAreaType.LMZ.ToString(), "罗马柱", value));
                    }
                });
            }

            //3.返回值
            if (callback != null)
            {
                callback.Invoke(areaList);
            }
        }

        public static void GetSkyBoxReflectAreaList(Action<List<RoomSceneReflectionAreaItem>> callback)
        {
            if (AppConfig.CurrentRoomSceneInstance == null)
            {
                callback.Invoke(null);
                return;
            }

            //1.从AppConfig当前场景实例信息中获取反射区域信息
            var sceneAreaTypeList = AppConfig.CurrentRoomSceneInstance.GetSceneAreaTypeList();
            if (sceneAreaTypeList == null || sceneAreaTypeList.Count < 0)
            {
                callback.Invoke(null);
                return;
            }

            //2.遍历筛选合法反射区域的Transform
            var areaList = new List<RoomSceneReflectionAreaItem>();
            foreach (var type in sceneAreaTypeList)
            {
                // Unlike the model list above, this keeps each area's transform and does no alpha
                // lookup, so areas without a UITexture are still included; BOX and any other
                // unhandled type are dropped.
                if (type.Key == SceneReflectionAreaType.FLOOR)
                {
                    areaList.Add(new RoomSceneReflectionAreaItem(SceneReflectionAreaType.FLOOR, "地面", type.Value));
                }
                else if (type.Key == SceneReflectionAreaType.WALL)
                {
                    areaList.Add(new RoomSceneReflectionAreaItem(SceneReflectionAreaType.WALL, "墙面", type.Value));
                }
                else if (type.Key == SceneReflectionAreaType.BJQ)
                {
                    areaList.Add(new RoomSceneReflectionAreaItem(SceneReflectionAreaType.BJQ, "背景墙",type.Value));
                }
                else if (type.Key == SceneReflectionAreaType.DX)
                {
                    areaList.Add(new RoomSceneReflectionAreaItem(SceneReflectionAreaType.DX, "地线", type.Value));
                }
                else if (type.Key == SceneReflectionAreaType.GLASS)
                {
                    areaList.Add(new RoomSceneReflectionAreaItem(SceneReflectionAreaType.GLASS, "玻璃面", type.Value));
                }
                else if (type.Key == SceneReflectionAreaType.LMZ)
                {
                    areaList.Add(new RoomSceneReflectionAreaItem( SceneReflectionAreaType.LMZ, "罗马柱", type.Value));
                }
            }

            //3.返回值
            if (callback != null)
            {
                callback.Invoke(areaList);
            }
        }

        public static void GetSkyBoxAreaTranformList(Action<List<KeyValuePair<SceneReflectionAreaType, Transform>>> callback)
        {
            //1.判断父级非空
            var meshRootParent = AppConfig.RoomSceneMeshRoot.parent;
            if (meshRootParent == null || meshRootParent.childCount <= 0)
            {
                callback.Invoke(null);
                return;
            }

            //2.查询反射区域
            var areaRoot = GameUtility.FindChild(meshRootParent, Constants.sSkybox);
            if (areaRoot == null)
            {
                callback.Invoke(null);
                return;
            }

            //3.遍历筛选合法反射区域的Transform
            var areaList = new List<KeyValuePair<SceneReflectionAreaType, Transform>>();
            foreach (Transform areaTrasform in areaRoot.transform)
            {
                // Only area transforms that have children are kept; empty ones are dropped without
                // notice.
                if (areaTrasform.childCount > 0)
                {
                    //反射区域名称
                    if (areaTrasform.name.ToLower() == "ignore") continue;

                    // Names are matched by prefix against the lowercased enum name, and the
                    // comparison is case-sensitive, so floor_1 maps to FLOOR while Floor_1 matches
                    // nothing. The first matching branch wins, with BOX tested first, and a name
                    // that matches no prefix is dropped.
                    if (areaTrasform.name.StartsWith(SceneReflectionAreaType.BOX.ToString().ToLower()))
                    {
                        areaList.Add(new KeyValuePair<SceneReflectionAreaType, Transform>(SceneReflectionAreaType.BOX, areaTrasform));
                    }
                    else if (areaTrasform.name.StartsWith(SceneReflectionAreaType.WALL.ToString().ToLower()))
                    {
                        areaList.Add(new KeyValuePair<SceneReflectionAreaType, Transform>(SceneReflectionAreaType.WALL, areaTrasform));
                    }
                    else if (areaTrasform.name.StartsWith(SceneReflectionAreaType.FLOOR.ToString().ToLower()))
                    {
                        areaList.Add(new KeyValuePair<SceneReflectionAreaType, Transform>(SceneReflectionAreaType.FLOOR, areaTrasform));
                    }
                    else if (areaTrasform.name.StartsWith(SceneReflectionAreaType.BJQ.ToString().ToLower()))
                    {
                        areaList.Add(new KeyValuePair<SceneReflectionAreaType, Transform>(SceneReflectionAreaType.BJQ, areaTrasform));
                    }
                    else if (areaTrasform.name.StartsWith(SceneReflectionAreaType.DX.ToString().ToLower()))
                    {
                        areaList.Add(new KeyValuePair<SceneReflectionAreaType, Transform>(SceneReflectionAreaType.DX, areaTrasform));
                    }
                    else if (areaTrasform.name.StartsWith(SceneReflectionAreaType.GLASS.ToString().ToLower()))
                    {
                        areaList.Add(new KeyValuePair<SceneReflectionAreaType, Transform>(SceneReflectionAreaType.GLASS, areaTrasform));
                    }
                    else if (areaTrasform.name.StartsWith(SceneReflectionAreaType.LMZ.ToString().ToLower()))
                    {
                        areaList.Add(new KeyValuePair<SceneReflectionAreaType, Transform>(SceneReflectionAreaType.LMZ, areaTrasform));
                    }
                }
            }

            //4.返回值
            if (callback != null)
            {
                callback.Invoke(areaList);
            }
        }
    }
}
