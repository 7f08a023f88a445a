/*
 * Pins UI hotspot transforms to fixed 3D world points. Each frame, while enabled, it projects
 * every stored world position through the main camera into the UI camera's space. It hides
 * hotspots whose point lies at a wider angle from the camera's forward direction than the field of
 * view. AddToDict registers a transform with a position parsed from the model, and RemoveFromDict
 * and Clear drop entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.quavalia.fenmero
{
    public class HotspotManager : Singleton<HotspotManager>
    {
        /// <summary>
        /// Maps each hotspot UI transform to its world position. The dictionary is created in
        /// Start, so AddToDict, RemoveFromDict and Clear need Start to have run first.
        /// </summary>
        private Dictionary<Transform, Vector3> mDicts;
        private bool mIsEnabled = true;

        // Use this for initialization
        void Start()
        {
            mDicts = new Dictionary<Transform, Vector3>();
        }

        // Update is called once per frame
        void Update()
        {
            if (mIsEnabled) {
                Show();
            }
        }

        public void AddToDict(HotspotItemModel model, Transform obj)
        {
            if (!mDicts.ContainsKey(obj)) {
                // float.Parse throws on text that is not a number in the current culture. A
                // transform that is already registered keeps its first position.
                float x = float.Parse(model.world_position_x);
                float y = float.Parse(model.world_position_y);
                float z = float.Parse(model.world_position_z);
                mDicts.Add(obj, new Vector3(x, y, z));
            }
        }

        public void RemoveFromDict(Transform uiObj)
        {
            if (mDicts.ContainsKey(uiObj)) {
                mDicts.Remove(uiObj);
            }
        }

        public void Clear()
        {
            mDicts.Clear();
        }

        public Vector3 SpawnWorldPosition()
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Returns the point ten world units along the ray from the camera through the mouse
            // cursor.
            return ray.origin + ray.direction * 10;
        }

        void Show()
        {
            if (null == mDicts) return;
            if (mDicts.Count > 0) {
                foreach (var kvp in mDicts) {
                    Vector3 screenPosition = Camera.main.WorldToScreenPoint(kvp.Value);
                    Vector3 nguiPosition = UICamera.currentCamera.ScreenToWorldPoint(screenPosition);
                    Transform obj = kvp.Key;
                    // Z is set to 0 and scale reset on every frame, overriding any change made to
                    // these transforms elsewhere.
                    obj.position = new Vector3(nguiPosition.x, nguiPosition.y, 0);
                    obj.localScale = Vector3.one;
                    // 通过判断场景相机的视角来判断世界坐标点是否超出场景相机视角
                    var angle = Vector3.Angle(Camera.main.transform.forward, kvp.Value - Camera.main.transform.position);
                    var visible = Mathf.Abs(angle) <= Camera.main.fieldOfView;
                    obj.gameObject.SetActive(visible);
                }
            }
        }
    }
}
