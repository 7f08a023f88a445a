/*
 * Keeps seven capped in-memory caches of textures keyed by string, for room scene, house type,
 * furniture, furniture type and furniture texture thumbnails, plus product thumbnails and product
 * images. Awake sets each cap from the device's system memory. Each Add...ToCache method skips
 * keys already present and, once its cap is reached, evicts the three oldest entries before
 * appending. Entries only ever get appended, so the front of each list holds the oldest entries.
 * Clear destroys every cached texture and empties all lists, while eviction only drops entries and
 * then calls _GcCollect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.quavalia.fenmero
{
    public class CacheManager : Singleton<CacheManager>
    {
        /// <summary>
        /// Per-list caps, filled by Awake; an Add method evicts once its list's Count reaches the
        /// matching cap.
        /// </summary>
        private int mRoomSceneThumbnailCount;
        private int mHouseStyleThumbnailCount;
        private int mFurnitureThumbnailCount;
        private int mFurnitureTypeThumbnailCount;
        private int mFurnitureTextureThumbnailCount;
        private int mProductThumbnailCount;
        private int mProductImageCount;
        /// <summary>
        /// Each list holds key/texture pairs in insertion order; key lookups are linear scans with
        /// Exists.
        /// </summary>
        private List<KeyValuePair<string, Texture2D>> mRoomSceneThumbnailList
            = new List<KeyValuePair<string, Texture2D>>();

        /// <summary>
        /// Backs HouseTypeThumbnailList and is capped by mHouseStyleThumbnailCount.
        /// </summary>
        private List<KeyValuePair<string, Texture2D>> mHouseSceneThumbnailList
            = new List<KeyValuePair<string, Texture2D>>();

        private List<KeyValuePair<string, Texture2D>> mFurnitureThumbnailList
            = new List<KeyValuePair<string, Texture2D>>();

        private List<KeyValuePair<string, Texture2D>> mFurnitureTypeThumbnailList
            = new List<KeyValuePair<string, Texture2D>>();

        private List<KeyValuePair<string, Texture2D>> mFurnitureTextureThumbnailList
            = new List<KeyValuePair<string, Texture2D>>();

        private List<KeyValuePair<string, Texture2D>> mProductThumbnailList
            = new List<KeyValuePair<string, Texture2D>>();

        private List<KeyValuePair<string, Texture2D>> mProductImageList
            = new List<KeyValuePair<string, Texture2D>>();

        /// <summary>
        /// The properties return the live lists, not copies, so callers that add or remove directly
        /// skip the caps and the duplicate-key check.
        /// </summary>
        public List<KeyValuePair<string, Texture2D>> RoomSceneThumbnailList
        {
            get {
                return mRoomSceneThumbnailList;
            }
        }

        public List<KeyValuePair<string, Texture2D>> HouseTypeThumbnailList
        {
            get {
                return mHouseSceneThumbnailList;
            }
        }

        public List<KeyValuePair<string, Texture2D>> FurnitureThumbnailList
        {
            get {
                return mFurnitureThumbnailList;
            }
        }

        public List<KeyValuePair<string, Texture2D>> FurnitureTypeThumbnailList
        {
            get {
                return mFurnitureTypeThumbnailList;
            }
        }

        public List<KeyValuePair<string, Texture2D>> FurnitureTextureThumbnailList
        {
            get {
                return mFurnitureTextureThumbnailList;
            }
        }

        public List<KeyValuePair<string, Texture2D>> ProductThumbnailList
        {
            get {
                return mProductThumbnailList;
            }
        }

        public List<KeyValuePair<string, Texture2D>> ProductImageList
        {
            get {
                return mProductImageList;
            }
        }

        /// <summary>
        /// Picks caps from SystemInfo.systemMemorySize in megabytes: up to 512 gives 6 per
        /// thumbnail list, up to 1024 gives 12, up to 2048 gives 24, above that 36. Product
        /// thumbnails get three times and product images one and a half times that value, for
        /// example 18 and 9 at the lowest tier.
        /// </summary>
        void Awake()
        {
            if (SystemInfo.systemMemorySize <= 512) {
                mRoomSceneThumbnailCount = 6;
                mHouseStyleThumbnailCount = 6;
                mFurnitureThumbnailCount = 6;
                mFurnitureTypeThumbnailCount = 6;
                mFurnitureTextureThumbnailCount = 6;
                mProductThumbnailCount = 18;
                mProductImageCount = 9;
            }
            else if (SystemInfo.systemMemorySize <= 1024) {
                mRoomSceneThumbnailCount = 12;
                mHouseStyleThumbnailCount = 12;
                mFurnitureThumbnailCount = 12;
                mFurnitureTypeThumbnailCount = 12;
                mFurnitureTextureThumbnailCount = 12;
                mProductThumbnailCount = 36;
                mProductImageCount = 18;
            }
            else if (SystemInfo.systemMemorySize <= 2048) {
                mRoomSceneThumbnailCount = 24;
                mHouseStyleThumbnailCount = 24;
                mFurnitureThumbnailCount = 24;
                mFurnitureTypeThumbnailCount = 24;
                mFurnitureTextureThumbnailCount = 24;
                mProductThumbnailCount = 72;
                mProductImageCount = 36;
            }
            else {
                mRoomSceneThumbnailCount = 36;
                mHouseStyleThumbnailCount = 36;
                mFurnitureThumbnailCount = 36;
                mFurnitureTypeThumbnailCount = 36;
                mFurnitureTextureThumbnailCount = 36;
                mProductThumbnailCount = 108;
                mProductImageCount = 54;
            }
        }

        /// <summary>
        /// Each texture is destroyed before its list is emptied, because clearing first would leave
        /// nothing to destroy. After this call, textures previously taken from the cache are
        /// destroyed Unity objects and can no longer be used.
        /// </summary>
        public void Clear()
        {
            RoomSceneThumbnailList.ForEach(kvp => {
                Destroy(kvp.Value);
            });
            RoomSceneThumbnailList.Clear();

            HouseTypeThumbnailList.ForEach(kvp => {
                Destroy(kvp.Value);
            });
            HouseTypeThumbnailList.Clear();

            FurnitureThumbnailList.ForEach(kvp => {
                Destroy(kvp.Value);
            });
            FurnitureThumbnailList.Clear();

            FurnitureTypeThumbnailList.ForEach(kvp => {
                Destroy(kvp.Value);
            });
            FurnitureTypeThumbnailList.Clear();

            FurnitureTextureThumbnailList.ForEach(kvp => {
                Destroy(kvp.Value);
            });
            FurnitureTextureThumbnailList.Clear();

            ProductThumbnailList.ForEach(kvp => {
                Destroy(kvp.Value);
            });
            ProductThumbnailList.Clear();

            ProductImageList.ForEach(kvp => {
                Destroy(kvp.Value);
            });
            ProductImageList.Clear();
        }

        /// <summary>
        /// Returns at once if keyName is already cached, keeping the existing texture and ignoring
        /// tex2D. When Count has reached the cap, the three oldest entries are removed before the
        /// add: with a cap of 6 and six entries, the list drops to three and then holds four.
        /// </summary>
        public void AddRoomSceneThumbnailToCache(string keyName, Texture2D tex2D)
        {
            if (RoomSceneThumbnailList.Exists(kvp => kvp.Key == keyName)) {
                return;
            }
            if (RoomSceneThumbnailList.Count >= mRoomSceneThumbnailCount) {
                // Every cap set in Awake is at least 6, so a full list always has three entries to
                // remove here. The removed textures are not destroyed; they are only no longer
                // referenced by the cache.
                RoomSceneThumbnailList.RemoveRange(0, 3);
                // Runs after the removal so the dropped textures are no longer held by the cache
                // when Unity unloads unused assets.
                _GcCollect();
            }
            RoomSceneThumbnailList.Add(new KeyValuePair<string, Texture2D>(keyName, tex2D));
        }

        /// <summary>
        /// Same skip-duplicate, evict-three, then append scheme as AddRoomSceneThumbnailToCache,
        /// capped by mHouseStyleThumbnailCount.
        /// </summary>
        public void AddHouseTypeThumbnailToCache(string keyName, Texture2D tex2D)
        {
            if (HouseTypeThumbnailList.Exists(kvp => kvp.Key == keyName)) {
                return;
            }
            if (HouseTypeThumbnailList.Count >= mHouseStyleThumbnailCount) {
                HouseTypeThumbnailList.RemoveRange(0, 3);
                _GcCollect();
            }
            HouseTypeThumbnailList.Add(new KeyValuePair<string, Texture2D>(keyName, tex2D));
        }

        /// <summary>
        /// Same scheme, capped by mFurnitureThumbnailCount.
        /// </summary>
        public void AddFurnitureThumbnailToCache(string keyName, Texture2D tex2D)
        {
            if (FurnitureThumbnailList.Exists(kvp => kvp.Key == keyName)) {
                return;
            }
            if (FurnitureThumbnailList.Count >= mFurnitureThumbnailCount) {
                FurnitureThumbnailList.RemoveRange(0, 3);
                _GcCollect();
            }
            FurnitureThumbnailList.Add(new KeyValuePair<string, Texture2D>(keyName, tex2D));
        }

        /// <summary>
        /// Same scheme, capped by mFurnitureTypeThumbnailCount.
        /// </summary>
        public void AddFurnitureTypeThumbnailToCache(string keyName, Texture2D tex2D)
        {
            if (FurnitureTypeThumbnailList.Exists(kvp => kvp.Key == keyName)) {
                return;
            }
            if (FurnitureTypeThumbnailList.Count >= mFurnitureTypeThumbnailCount) {
                FurnitureTypeThumbnailList.RemoveRange(0, 3);
                _GcCollect();
            }
            FurnitureTypeThumbnailList.Add(new KeyValuePair<string, Texture2D>(keyName, tex2D));
        }

        /// <summary>
        /// Same scheme, capped by mFurnitureTextureThumbnailCount.
        /// </summary>
        public void AddFurnitureTextureThumbnailToCache(string keyName, Texture2D tex2D)
        {
            if (FurnitureTextureThumbnailList.Exists(kvp => kvp.Key == keyName)) {
                return;
            }
            if (FurnitureTextureThumbnailList.Count >= mFurnitureTextureThumbnailCount) {
                FurnitureTextureThumbnailList.RemoveRange(0, 3);
                _GcCollect();
            }
            FurnitureTextureThumbnailList.Add(new KeyValuePair<string, Texture2D>(keyName, tex2D));
        }

        /// <summary>
        /// Same scheme with a cap three times the thumbnail cap: at the 1024 MB tier the list fills
        /// to 36, and the 37th distinct key first evicts three, leaving 34 entries.
        /// </summary>
        public void AddProductThumbnailToCache(string keyName, Texture2D tex2D)
        {
            if (ProductThumbnailList.Exists(kvp => kvp.Key == keyName)) {
                return;
            }
            if (ProductThumbnailList.Count >= mProductThumbnailCount) {
                ProductThumbnailList.RemoveRange(0, 3);
                _GcCollect();
            }
            ProductThumbnailList.Add(new KeyValuePair<string, Texture2D>(keyName, tex2D));
        }

        /// <summary>
        /// Same scheme with the product image cap, one and a half times the thumbnail cap.
        /// </summary>
        public void AddProductImageToCache(string keyName, Texture2D tex2D)
        {
            if (ProductImageList.Exists(kvp => kvp.Key == keyName)) {
                return;
            }
            if (ProductImageList.Count >= mProductImageCount) {
                ProductImageList.RemoveRange(0, 3);
                _GcCollect();
            }
            ProductImageList.Add(new KeyValuePair<string, Texture2D>(keyName, tex2D));
        }

        /// <summary>
        /// Asks Unity to unload assets nothing references, then forces a full managed collection.
        /// It is called only when an entry is evicted, not on every add.
        /// </summary>
        private void _GcCollect()
        {
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }
    }
}
