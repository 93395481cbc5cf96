/*
 * Tests that CacheRecordManager reads back a cache.data file written by BinaryFormatter, where
 * types from the DalveRo namespace are named with an older assembly identity. It also tests that a
 * file holding a type from outside that namespace yields no records. WriteCache serializes the
 * graph through OldAssemblyBinder into the folder that the manager is then built on.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using DalveRo;
using Xunit;

namespace Foundation.Tests
{
    public class CacheRecordTests
    {
        /// <summary>Names every type as the old adapter assembly did, so the file reads like an old cache.</summary>
        sealed class OldAssemblyBinder : SerializationBinder
        {
            public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
            {
                // Types from the DalveRo namespace get a fixed older assembly name. Null for other
                // types, and null for typeName, leaves the formatter's default naming in place.
                assemblyName = serializedType.Namespace == "DalveRo" ? "DalveRo, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null" : null;
                typeName = null;
            }

            /// <summary>
            /// Only the writing formatter uses this binder, so this method never takes part in
            /// these tests.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName) => null;
        }

        static void WriteCache(string dir, object graph)
        {
            using (var stream = File.Create(Path.Combine(dir, "cache.data")))
                new BinaryFormatter { Binder = new OldAssemblyBinder() }.Serialize(stream, graph);
        }

        [Fact]
        public void OldCacheFile_IsReadBack()
        {
            using (var tmp = new TempDir())
            {
                var store = new CacheRecordStore();
                store.Records.Add(new CacheRecord(true, "L1", "S1", @"C:\edit\a.xml", "2020-01-02", "3.0"));
                // The map entry refers to the same record object as the list, so the written graph
                // holds a shared reference.
                store.LatestIdMap["L1"] = new LatestIdInfo((CacheRecord)store.Records[0], "L1", true);
                WriteCache(tmp.Path, store);

                var records = new CacheRecordManager(tmp.Path + Path.DirectorySeparatorChar).Records;

                var record = (CacheRecord)Assert.Single(records);
                Assert.True(record.IsCheckedOut);
                // The tuple compares four fields at once; the fifth constructor argument is not
                // checked.
                Assert.Equal(("L1", "S1", @"C:\edit\a.xml", "3.0"), (record.LatestId, record.SpecificId, record.FilePath, record.Version));
            }
        }

        [Fact]
        public void CacheFileWithForeignType_LeavesTheStoreEmpty()
        {
            using (var tmp = new TempDir())
            {
                var store = new CacheRecordStore();
                // System.Uri is outside the DalveRo namespace, so it keeps its real assembly name
                // in the file, and the manager must end up with no records rather than throw.
                store.Records.Add(new Uri("http://localhost/"));
                WriteCache(tmp.Path, store);

                Assert.Empty(new CacheRecordManager(tmp.Path + Path.DirectorySeparatorChar).Records);
            }
        }
    }
}
