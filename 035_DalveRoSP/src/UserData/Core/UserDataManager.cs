/*
 * Loads and saves the per-user settings file for the logged-in user. Nothing is read until a
 * LoginCompletedEvent arrives; the handler then builds the user's folder under the cache base,
 * reads user.json if present or falls back to defaults, marks data as loaded and publishes
 * UserDataLoadedEvent. Save writes the file only after that point and only if the read did not
 * fail, first rotating a backup of the current file.
 */
using System;
using System.IO;
using DalveRo.Library;
using DalveRo.Library.Extension;
using DalveRo.Library.Log;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Domain;
using DalveRo.SP.Event;

namespace DalveRo.SP.UserData.Core
{
    // ReSharper disable once ClassNeverInstantiated.Global
    internal sealed class UserDataManager : IUserDataManager
    {
        /// <summary>
        /// Only the subscription happens here; Data stays null until the first login completes.
        /// </summary>
        public UserDataManager(IXLogger logger, IPubSub pubsub, IDomainFacade domain, SpCacheConfig spCacheConfig)
        {
            fLogger = logger;
            fPubSub = pubsub;
            fDomain = domain;
            fCacheBaseFolderPath = spCacheConfig.CacheBaseFolderPath;

            Memento = new SpMemento();
            _SubscribeEvents();
        }

        public ISpUserData Data { get; private set; }

        public ISpMemento Memento { get; private set; }

        /// <summary>
        /// Does nothing before login or after a failed read, so defaults never overwrite a user's file before it was read.
        /// </summary>
        public void Save()
        {
            if (fLoaded && !fLoadFailed)
                _Save();
        }

        private void _OnLoginCompleted(LoginCompletedEvent evt)
        {
            // Data is loaded before fLoaded is set and the event is published, so subscribers
            // already find the new data.
            _LoadUserData(evt.ConnectionInfo);
            fLoaded = true;
            // ReSharper disable once PossibleNullReferenceException
            fPubSub.Publish(new UserDataLoadedEvent());
        }

        private void _SubscribeEvents()
        {
            fPubSub.Subscribe<LoginCompletedEvent>(_OnLoginCompleted);
        }

        private void _LoadUserData(ConnectionInfo connection)
        {
            var username = connection.UserInfo.UserName;
            _InitializeCurrentUserData(username);
            // A missing or unreadable file both give fresh defaults.
            Data = _LoadManifest() ?? new SpUserData();
        }

        private void _InitializeCurrentUserData(string username)
        {
            var folderForCurrentDataUser = (fCacheBaseFolderPath + username.ToLower()).EnsureEndBackSlash();
            folderForCurrentDataUser.EnsureFolder();
            fCurrentUserDataManifestPath = folderForCurrentDataUser + "user.json";
        }

        private void _Save()
        {
            // The file is ensured and backed up before the write, so the previous contents survive
            // if the write fails.
            _EnsureCurrentUserDataManifest();
            _BackupCurrentUserDataManifest();
            Data.ToJsonFile2(fCurrentUserDataManifestPath);
        }

        private void _EnsureCurrentUserDataManifest()
        {
            fCurrentUserDataManifestPath.EnsureFile();
        }

        private void _BackupCurrentUserDataManifest()
        {
            var bakPath = fCurrentUserDataManifestPath + ".bak";
            // The old .bak is removed before BackupFile is called on the current file.
            bakPath.RemoveFile();
            fCurrentUserDataManifestPath.BackupFile();
        }

        // ReSharper disable once ExceptionNotDocumented
        private ISpUserData _LoadManifest()
        {
            // Reset on each load, so a failure in an earlier session does not block saving after a
            // later good read.
            fLoadFailed = false;
            try
            {
                // ReSharper disable once InvertIf
                if (File.Exists(fCurrentUserDataManifestPath))
                    return fCurrentUserDataManifestPath.FromJsonFile2<SpUserData>(fDomain.JsonConverters);
            }
#pragma warning disable 168
            catch (Exception ex)
#pragma warning restore 168
            {
                // Saving stays off for this session so the unreadable file and its backup are kept.
                fLogger.Error(ex);
                fLoadFailed = true;
            }

            return null;
        }

        private readonly IXLogger fLogger;
        private readonly IPubSub fPubSub;
        private readonly IDomainFacade fDomain;
        private readonly string fCacheBaseFolderPath;
        private string fCurrentUserDataManifestPath;
        private bool fLoaded;
        private bool fLoadFailed;
    }
}
