/*
 * Holds a document cache index, a list of CacheRecord entries plus a LatestIdMap Hashtable, with
 * LatestIdInfo pairing a viewed and a checked-out record. CacheRecordManager builds an empty
 * CacheRecordStore first and swaps it for the one read with BinaryFormatter from 'cache.data'
 * under a base path. A nested SerializationBinder limits the types the formatter may create to the
 * three cache classes, ArrayList and Hashtable, and any other type name aborts the load.
 */
using System;
using System.Collections;
using System.Diagnostics;

namespace DalveRo
{
    /// <summary>
    /// Marked Serializable because BinaryFormatter reads and writes the private fields directly, so
    /// renaming fCacheRecords or fLatestIdMap changes the member names a stored file must contain.
    /// </summary>
    [Serializable]
    internal sealed class CacheRecordStore
    {
        private readonly ArrayList fCacheRecords;
        private readonly Hashtable fLatestIdMap;

        public CacheRecordStore() {
            fCacheRecords = new ArrayList();
            fLatestIdMap = new Hashtable();
        }

        /// <summary>
        /// Returns the live collections rather than copies, so callers adding or removing entries
        /// change the store itself.
        /// </summary>
        public ArrayList Records { get { return fCacheRecords; } }
        public Hashtable LatestIdMap { get { return fLatestIdMap; } }
    }

    [Serializable]
    internal sealed class LatestIdInfo
    {
        private string fLatestId;
        private readonly Hashtable fAliases;
        private CacheRecord fViewedCacheRecord;
        private CacheRecord fCheckedOutCacheRecord;

        /// <summary>
        /// Puts cacheRecord in exactly one of the two slots chosen by isCheckedOut and leaves the
        /// other null until set through its property; Aliases always starts empty.
        /// </summary>
        public LatestIdInfo(CacheRecord cacheRecord, string latestId, bool isCheckedOut) {
            if (isCheckedOut)
                fCheckedOutCacheRecord = cacheRecord;
            else
                fViewedCacheRecord = cacheRecord;

            fLatestId = latestId;
            fAliases = new Hashtable();
        }

        public Hashtable Aliases { get { return fAliases; } }
        public CacheRecord CheckedOutRecord { get { return fCheckedOutCacheRecord; } set { fCheckedOutCacheRecord = value; } }
        public CacheRecord ViewedRecord { get { return fViewedCacheRecord; } set { fViewedCacheRecord = value; } }
    }

    [Serializable]
    internal sealed class CacheRecord
    {
        private bool fIsCheckedOut;
        private string fLatestId;
        private string fSpecificId;
        private string fFilePath;
        private string fLastAccessedDate;

        public CacheRecord(bool isCheckedOut, string latestId, string specificId, string filePath,
            string lastAccessedDate, string version) {
            fIsCheckedOut = isCheckedOut;
            fLatestId = latestId;
            fSpecificId = specificId;
            fFilePath = filePath;
            fLastAccessedDate = lastAccessedDate;

            Version = version;
        }

        public string Version { get; set; }
        public bool IsCheckedOut { get { return fIsCheckedOut; } set { fIsCheckedOut = value; } }
        public string LatestId { get { return fLatestId; } set { fLatestId = value; } }
        public string SpecificId { get { return fSpecificId; } set { fSpecificId = value; } }
        public string FilePath { get { return fFilePath; } set { fFilePath = value; } }
    }

    internal sealed class CacheRecordManager
    {
        private readonly string fCacheRecordFileName = "cache.data";
        private string fBasePath;
        private string fCacheRecordFilePath;
        private CacheRecordStore fCacheRecordStore;

        /////////////////////////////////////////////////////////////////////////
        //  Constructors
        /////////////////////////////////////////////////////////////////////////

        public CacheRecordManager(string basePath) {
            // Created before loading so that a missing or unreadable cache file leaves an empty
            // store in place instead of null.
            fCacheRecordStore = new CacheRecordStore();

            fBasePath = basePath;
            // Joined with no separator inserted, so a basePath of 'C:\cache\' gives
            // 'C:\cache\cache.data'.
            fCacheRecordFilePath = fBasePath + fCacheRecordFileName;

            initialiseFromPath(fCacheRecordFilePath);
        }

        /////////////////////////////////////////////////////////////////////////
        //  Interface
        /////////////////////////////////////////////////////////////////////////

        public ArrayList Records { get { return fCacheRecordStore.Records; } }

        /////////////////////////////////////////////////////////////////////////
        //  Implementation
        /////////////////////////////////////////////////////////////////////////

        private void initialiseFromPath(string cacheFilePath)
        {
            // A missing file is not an error; the empty store from the constructor is kept.
            if (!System.IO.File.Exists(cacheFilePath))
                return;

            try
            {
                using (System.IO.FileStream reader = new System.IO.FileStream(cacheFilePath, System.IO.FileMode.Open,
                    System.IO.FileAccess.Read))
                {
                    // The binder is set before Deserialize so every type name in the stream passes
                    // through CacheRecordBinder.
                    var deserializer = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    deserializer.Binder = new CacheRecordBinder();
                    fCacheRecordStore = (CacheRecordStore) deserializer.Deserialize(reader);
                }
            }
            catch
            {
                // Any failure, such as the binder's SerializationException or a failed cast of the
                // root object, asserts in Debug builds only and is otherwise swallowed, keeping
                // the earlier empty store because the assignment never ran.
                Debug.Assert(false, "Failed to deserialize CacheRecords");
            }
        }

        private sealed class CacheRecordBinder : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// Matches on the full type name alone and ignores assemblyName, so
            /// 'DalveRo.CacheRecord' resolves to CacheRecord whichever assembly the stream names.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(CacheRecordStore).FullName)
                    return typeof(CacheRecordStore);
                if (typeName == typeof(LatestIdInfo).FullName)
                    return typeof(LatestIdInfo);
                if (typeName == typeof(CacheRecord).FullName)
                    return typeof(CacheRecord);
                if (typeName == typeof(ArrayList).FullName)
                    return typeof(ArrayList);
                if (typeName == typeof(Hashtable).FullName)
                    return typeof(Hashtable);

                // Throwing stops deserialization at the first unlisted type, so a file containing,
                // say, a List<string> is rejected whole.
                throw new System.Runtime.Serialization.SerializationException("Unexpected type in cache file: " + typeName);
            }
        }
    }
}
