/*
 * Static helpers for an NGUI-based Unity scene. They find descendants by name, instantiate or
 * reparent objects under a parent with a reset local transform and the parent's layer, and fill a
 * parent with list items by reusing, creating or hiding its children. Other helpers destroy
 * objects, fit a UITexture inside a square bound while keeping the source aspect ratio, and
 * shorten a label with an ellipsis. The rest pick the lowest- or highest-depth UIPanel under an
 * object and collect direct children or their components. InstantiatePrefabList creates its extra
 * items through CreatItem, and the panel lookup sorts with a private depth comparer.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// 游戏工具类
/// </summary>
public class GameUtility : MonoBehaviour
{
    #region child find  property set

    /// <summary>
    /// child prarent find
    /// </summary>
    public static GameObject FindChild(Transform trans, string childName)
    {
        // Direct children are checked first; Transform.Find also accepts a slash-separated path.
        // Then the search recurses depth-first into each child in index order, so the first match
        // in that order is returned, or null when nothing in the subtree has the name.
        Transform child = trans.Find(childName);
        if (child != null) return child.gameObject;

        int totalNum = trans.childCount;
        for (int i = 0; i < totalNum; i++)
        {
            child = trans.GetChild(i);
            GameObject result = FindChild(child, childName);
            if (result != null) return result;
        }
        return null;
    }

    /// <summary>
    /// Returns null both when no object has the name and when the found object lacks a T; only the
    /// first name match is inspected.
    /// </summary>
    public static T FindChild<T>(Transform trans, string childName) where T : Component
    {
        GameObject obj = FindChild(trans, childName);
        if (obj == null) return null;
        return obj.GetComponent<T>();
    }

    /// <summary>
    /// trans.gameObject  set layer
    /// </summary>
    public static void AddChildToTarget(Transform target, Transform child)
    {
        // The child ends up at the target's origin with unit scale and no rotation, and the
        // target's layer is then spread through the child's whole subtree.
        child.parent = target;
        child.localScale = Vector3.one;
        child.localPosition = Vector3.zero;
        child.localEulerAngles = Vector3.zero;
        ChangeChildLayer(child, target.gameObject.layer);
    }

    public static void ChangeChildLayer(Transform t, int layer)
    {
        t.gameObject.layer = layer;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            child.gameObject.layer = layer;
            ChangeChildLayer(child, layer);
        }
    }

    #endregion

    #region creat item

    public static GameObject CreatItem(GameObject parent, GameObject prefab)
    {
        // The copy keeps the prefab's name, without Unity's "(Clone)" suffix. Only its root takes
        // the parent's layer; its descendants keep their own layers, unlike AddChildToTarget.
        GameObject obj = GameObject.Instantiate(prefab);

        obj.name = prefab.name;
        if (obj != null)
        {
            Transform t = obj.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            obj.layer = parent.layer;
        }
        return obj;
    }
    public static GameObject CreatItem(GameObject parent, GameObject prefab, Vector3 pos, Vector3 scale)
    {
        GameObject obj = GameObject.Instantiate(prefab);

        obj.name = prefab.name;
        if (obj != null)
        {
            Transform t = obj.transform;
            t.parent = parent.transform;
            t.localPosition = pos;
            t.localRotation = Quaternion.identity;
            t.localScale = scale;
            obj.layer = parent.layer;
        }
        return obj;
    }

    public static GameObject CreatItemInWorld(GameObject parent, GameObject prefab, Vector3 pos)
    {
        GameObject obj = GameObject.Instantiate(prefab);

        obj.name = prefab.name;
        if (obj != null)
        {
            Transform t = obj.transform;
            t.parent = parent.transform;
            // Position is set in world space after parenting, so the object lands at pos whatever
            // the parent's transform, while rotation and scale stay local.
            t.position = pos;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            obj.layer = parent.layer;
        }
        return obj;
    }

    #endregion

    /// <summary>
    /// Instantiate the prefab list.
    /// </summary>
    /// <param name="dataCount">Data count.</param>
    /// <param name="parentTrans">Parent transform.</param>
    /// <param name="prefab">Prefab.</param>
    /// <param name="initializePrefab">根据索引初始化预制体.</param>
    /// <param name="complete">全部实例化后回调.</param>
    public static void InstantiatePrefabList(int dataCount, Transform parentTrans, GameObject prefab, Action<GameObject, int> initializePrefab, Action complete = null)
    {
        // The child count is captured before any item is created, so new items are not treated as
        // reusable children. Example: 3 children and dataCount 5 reuse children 0 to 2 and create
        // items 3 and 4. With 5 children and dataCount 2, children 0 and 1 are initialized and 2
        // to 4 are deactivated.
        int tempCount = parentTrans.childCount;
        if (!parentTrans.gameObject.activeSelf)
        {
            // The parent is activated even when dataCount is zero.
            parentTrans.gameObject.SetActive(true);
        }

        if (tempCount <= dataCount)
        {
            for (int i = 0; i < dataCount; i++)
            {
                if (i < tempCount)
                {
                    GameObject item = parentTrans.GetChild(i).gameObject;
                    if (!item.activeSelf)
                    {
                        item.SetActive(true);
                    }

                    if (initializePrefab != null)
                    {
                        initializePrefab(item, i);
                    }
                }
                else
                {
                    // CreatItem appends the new item as the last child, so its sibling index
                    // equals i; its active state is not changed here.
                    GameObject item = GameUtility.CreatItem(parentTrans.gameObject, prefab);
                    if (initializePrefab != null)
                    {
                        initializePrefab(item, i);
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < tempCount; i++)
            {
                GameObject item = parentTrans.GetChild(i).gameObject;
                if (i < dataCount)
                {
                    if (!item.activeSelf)
                    {
                        item.SetActive(true);
                    }

                    if (initializePrefab != null)
                    {
                        initializePrefab(item, i);
                    }
                }
                else
                {
                    // Surplus children are only hidden, not destroyed, so a later call with more
                    // data reuses them.
                    if (item.activeSelf)
                    {
                        item.SetActive(false);
                    }
                }
            }
        }

        if (complete != null)
        {
            // Runs synchronously, after every item has been initialized or hidden.
            complete();
        }
    }

    #region destroy

    public static void DestroyList(List<Transform> list)
    {
        // Null or already destroyed entries are skipped; the list itself is not changed.
        foreach (Transform trans in list)
        {
            if (trans != null)
                NGUITools.Destroy(trans);
        }
    }

    public static void SaveDestory(Transform target)
    {
        if (target != null)
        {
            SaveDestory(target.gameObject);
        }
    }

    public static void SaveDestory(GameObject target)
    {
        if (target != null)
        {
            Destroy(target);
        }
        // Unused assets are unloaded and a garbage collection is forced on every call, even when
        // target is null, so this is costly to call often.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    #endregion

    public static void AdjustImageSize(int standard, Texture2D originTex, UITexture mTex)
    {
        // The longer side is set to standard and the shorter side is scaled to match, multiplying
        // before the integer division. Example: standard 200 with a 400x100 texture gives 200 by
        // 200*100/400 = 50; a square texture gets 200 by 200.
        if (originTex.width > originTex.height)
        {//width>standard
            mTex.width = standard;
            mTex.height = standard * originTex.height / originTex.width;
        }
        else if (originTex.width < originTex.height)
        {
            mTex.width = standard * originTex.width / originTex.height;
            mTex.height = standard;
        }
        else
        {
            mTex.width = standard;
            mTex.height = standard;
        }
        mTex.mainTexture = originTex;
    }

    public static void LabelWarp(UILabel label, string strContent, Action<bool> callback = null)
    {
        string resultStr = string.Empty;
                 
        bool needWrap = label.Wrap(strContent, out resultStr, label.height);
        if (!needWrap)
        {
            // When Wrap returns false, the last character of resultStr is replaced by "..." and
            // shown; Math.Max keeps Substring valid for an empty result. When it returns true, the
            // label text is left as it was.
            resultStr = resultStr.Substring(0, Math.Max(resultStr.Length - 1, 0));
            resultStr += "...";
            label.text = resultStr;
        }

        if (callback != null)
        {
            callback(needWrap);
        }
    }


    /// <summary>
    /// 获取子节点中最大或最小层级的Panel
    /// </summary>
    /// <param name="target"></param>
    /// <param name="maxDepth">true:查找最大</param>
    /// <param name="includeInactive">true:包括未激活的</param>
    /// <returns></returns>
    public static GameObject GetPanelDepthMaxMin(GameObject target,bool maxDepth, bool includeInactive)
    {
        // sorted is null when no panels are found, which avoids indexing an empty list. Otherwise
        // it is ascending by depth: the last entry has the highest depth and the first the lowest.
        // Ties have no fixed winner, since List.Sort is not stable.
        List<UIPanel> sorted = GetPanelSorted(target, includeInactive);
       
        if (sorted == null) 
        {
            return null;
        }

        if (maxDepth)
        {
            return sorted[sorted.Count - 1].gameObject;
        }
        else
        {
            return sorted[0].gameObject;
        }
    }

    private static List<UIPanel> GetPanelSorted(GameObject target,bool includeInactive = false)
    {
        // GetComponentsInChildren also searches target itself, so its own UIPanel can be chosen.
        UIPanel[] list = target.transform.GetComponentsInChildren<UIPanel>(includeInactive);

        if (list.Length > 0)
        {
            List<UIPanel> sortedList = new List<UIPanel>(list);
            sortedList.Sort(new CompareSubPanels());
            return sortedList;
        }
        return null;
    }

    private class CompareSubPanels : IComparer<UIPanel>
    {
        public int Compare(UIPanel left, UIPanel right)
        {
            return left.depth - right.depth;
        }

        public CompareSubPanels()
        {
        }
    }
  
    public static List<Transform> GetChildCollection(Transform obj)
    {
        List<Transform> tempItemCollection = new List<Transform>();
        for (int i = 0; i < obj.childCount; i++)
        {
            tempItemCollection.Add(obj.GetChild(i));
        }
        return tempItemCollection;
    }
    public static List<T> GetChildCollection<T>(Transform obj)
    {
        List<T> tempItemCollection = new List<T>();
        for (int i = 0; i < obj.childCount; i++)
        {
            // Children without a T are skipped, so the result can be shorter than childCount.
            T tempT = obj.GetChild(i).GetComponent<T>();
            if (tempT != null)
            {
                tempItemCollection.Add(tempT);
            }
        }
        return tempItemCollection;
    }
}
