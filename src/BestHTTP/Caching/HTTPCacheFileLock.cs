using System;
using System.Collections.Generic;

namespace BestHTTP.Caching
{
    /// <summary>
    /// Locking object to prevent delete a file while we are downloading a file
    /// or to prevent to start downloading the same resource multiple times.
    /// </summary>
    internal sealed class HTTPCacheFileLock
    {
        #region Static Implementation

        /// <summary>
        /// In this dictionary we store every locked resourece.
        /// </summary>
        static Dictionary<Uri, object> FileLocks = new Dictionary<Uri, object>();

        /// <summary>
        /// One shared sync object guards the dictionary for all threads.
        /// </summary>
        static object SyncRoot = new object();

        /// <summary>
        /// Will return back a locking object.
        /// </summary>
        internal static object Acquire(Uri uri)
        {
            // The same Uri always gets back the same object until Remove or Clear runs, so callers
            // that lock on it handle that resource one at a time.
            lock(SyncRoot)
            {
                object fileLock;
                if (FileLocks.TryGetValue(uri, out fileLock) == false)
		            FileLocks.Add(uri, fileLock = new object());
	
	            return fileLock;
            }
        }

        /// <summary>
        /// Will remove the lock object from the dictionary
        /// </summary>
        internal static void Remove(Uri uri)
        {
            lock(SyncRoot)
            {
                // Removing a Uri that has no lock does nothing.
                if (FileLocks.ContainsKey(uri))
                    FileLocks.Remove(uri);
            }
        }

        /// <summary>
        /// Clear the dictionary.
        /// </summary>
        internal static void Clear()
        {
            lock(SyncRoot)
            {
                // Holders of earlier objects keep them, but the next Acquire hands out a new
                // object, so the two groups do not block each other.
                FileLocks.Clear();
            }
        }

        #endregion
    }
}
