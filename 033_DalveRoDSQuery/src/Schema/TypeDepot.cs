/*
 * Caches DmTypeInfo per object type, both in memory and as one JSON file per type in a folder
 * under cmsPath named by the connection profile. The constructor subscribes to the bus, and the
 * first RepositoryConnected sets the folder from which all file paths are built. Fetched infos are
 * written to disk and announced as SchemaReady; lookups fill the cache from disk on demand.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Query.Events;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using Json = DalveRo.DS.Common.Json;

namespace DalveRo.DS.Query.Schema
{
    internal sealed class TypeDepot : IDisposable
    {
        private IPubSub fPubSub;
        private String fCmsPath;
        private String fFolder;
        private Dictionary<String, DmTypeInfo> fTypes = new Dictionary<String, DmTypeInfo>();

        public TypeDepot(IPubSub pubsub, String cmsPath)
        {
            fPubSub = pubsub;
            fCmsPath = cmsPath;

            _Subscribe();
        }

        public void Dispose()
        {
            if (fPubSub != null)
            {
                fPubSub.Purge();
                fPubSub = null;
            }
        }

        /// <summary>
        /// Returns false without publishing when the type is neither cached nor on disk.
        /// </summary>
        public bool NotifyTypeInfoReady(String objectType)
        {
            var typeInfo = _FindTypeInfo(objectType);
            if (typeInfo != null)
            {
                fPubSub.Publish(new SchemaReady { TypeInfo = typeInfo });
                return true;
            }

            return false;
        }

        private void _Handle(RepositoryConnected e)
        {
            if (!_Initialized)
            {
                _Initialize(e.ProfileName);
            }
        }

        private void _Handle(ResetSchema e)
        {
            // Calls DeleteAll on the folder and empties the cache but keeps fFolder set, so no new
            // RepositoryConnected is needed before saving again.
            fFolder.DeleteAll();
            fTypes.Clear();
        }

        private void _Handle(ResetApp cmd)
        {
            // Clearing the folder makes _Initialized false, so the next RepositoryConnected sets
            // it again, possibly for another profile.
            fFolder = null;
            fTypes.Clear();
        }

        private void _Handle(TypeInfoFetched e)
        {
            DmTypeInfo typeInfo = e.TypeInfo;

            // The info is only saved, not added to fTypes; a later lookup loads it back from the
            // file.
            Language.NoThrow(() => { _Save(typeInfo); });
            fPubSub.Publish(new SchemaReady { TypeInfo = typeInfo });
        }

        private bool _Initialized { get { return fFolder.HasValue(); } }

        /// <summary>
        /// For example, type invoice gives the file invoice.json in fFolder.
        /// </summary>
        private String _Path(String type) { return Path.Combine(fFolder, type + ".json"); }

        private DmTypeInfo _FindTypeInfo(String objectType)
        {
            if (fTypes.SafeGet(objectType) == null)
            {
                _Load(objectType);
            }

            return fTypes.SafeGet(objectType);
        }

        private void _Subscribe()
        {
            fPubSub
                .Subscribe<RepositoryConnected>(_Handle)
                .Subscribe<ResetSchema>(_Handle)
                .Subscribe<ResetApp>(_Handle)

                .Subscribe<TypeInfoFetched>(_Handle);
        }

        private void _Initialize(String profileName)
        {
            fFolder = Path.Combine(fCmsPath, profileName);
            fFolder.EnsureFolder();
        }

        private void _Load(String objectType)
        {
            var path = _Path(objectType);

            if (!path.FileExists())
            {
                return;
            }

            var jObj = Json.Read(path);
            if (jObj != null)
            {
                var typeInfo = Json.ToObject<DmTypeInfo>(jObj);
                typeInfo.Cleanse();
                // Keyed by the Name read from the file, so the second lookup in _FindTypeInfo
                // succeeds only when that name equals the requested type.
                fTypes[typeInfo.Name] = typeInfo;
            }
        }

        private void _Save(DmTypeInfo typeInfo) { Json.Write(_Path(typeInfo.Name), typeInfo); }
    }
}
