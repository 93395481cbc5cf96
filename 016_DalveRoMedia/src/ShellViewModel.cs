/*
 * Drives a media tab that lists play list entries and plays them through one of two players, the
 * web player or the WPF player. The host first passes global actions and a source (id, names,
 * document and an actions object with a resolve callback), then the play list JSON. An entry whose
 * path is neither an existing file nor an absolute URI is resolved through that callback, and the
 * resulting path decides which player is shown. Status holds the current path, the resolve
 * progress or an error. Reset clears the state only for the matching id.
 */
using System;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Linq;

using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Commands;

namespace DalveRo.Media
{
    sealed class ShellViewModel : BindableBase, IPurgeable
    {
        // Constructors
        public ShellViewModel(Settings settings, IPlayer webPlayer, IPlayer wpfPlayer)
        {
            fSettings = settings;
            fWebPlayer = webPlayer;
            fWpfPlayer = wpfPlayer;
        }


        // Operations
        public void Purge()
        {
            fWebPlayer?.Purge();
            fWpfPlayer?.Purge();

            this.Nullify();
        }

        public void SetActions(object gActions)
        {
            fGlobalActions = gActions;
        }

        public void SetSource(string id, object ksName, object drpdoc, object actions)
        {
            // Reads CRLocator through dynamic binding; when it is non-null, fFromCms later stops
            // SetPlayList from selecting and loading an item.
            bool dc = drpdoc != null && ((dynamic)drpdoc).CRLocator != null;

            fId = id;
            fKsName = ksName;
            fDrpDoc = drpdoc;
            fActions = actions;
            fFromCms = dc;
        }

        public void SetPlayList(string json)
        {
            SelectedItem = null;
            Status = string.Empty;

            // Initialize must follow reading, so items get IsSelected from current and track
            // sources are normalized before the UI and the web player see them.
            fPlayList = Json.ReadText<PlayList>(json);
            fPlayList.Initialize();

            MediaItems.ReplaceRange(fPlayList.Items);

            _SetupTracks();

            // For a source whose document has a CRLocator, selection and loading are left to the
            // user; otherwise the item marked current is chosen, then the first item, and it is
            // loaded.
            if (!fFromCms)
            {
                SelectedItem = MediaItems.FirstOrDefault(item => item.Current);
                
                if (SelectedItem == null)
                {
                    // trigger property-changed
                    SelectedItem = MediaItems.FirstOrDefault();
                }

                _LoadMedia(SelectedItem);
            }
        }

        public void Reset(string id)
        {
            // Returns early unless id matches the current source id, so a reset meant for another
            // source leaves this one intact; fFromCms and fPlayList keep their values.
            if (!fId.MatchIgnoreCase(id))
                return;

            fWebPlayer.Reset();
            fWpfPlayer.Reset();

            fId = null;
            fKsName = null;
            fDrpDoc = null;
            fActions = null;

            MediaItems.Clear();

            SelectedItem = null;
            Status = string.Empty;
        }


        // Properties
        public ObservableCollection<MediaItem> MediaItems
        { get; private set; } = new ObservableCollection<MediaItem>();

        public bool Closable
        {
            get { return fSettings.Closable; }
        }

        public object Nls
        {
            get
            {
                return new
                {
                    lnCloseMediaTab = "Close Media Tab"
                };
            }
        }

        public MediaItem SelectedItem
        {
            get { return fSelectedItem; }
            set
            {
                if (SetProperty(ref fSelectedItem, value))
                {
                    OnPropertyChanged(() => SelectedItem);
                }
            }
        }

        public string Status
        {
            get { return fStatus; }
            set
            {
                if (SetProperty(ref fStatus, value))
                {
                    OnPropertyChanged(() => Status);
                }
            }
        }

        public object WebPlayer
        {
            get { return fWebPlayer; }
        }

        public object WpfPlayer
        {
            get { return fWpfPlayer; }
        }


        // Commands
        public ICommand PlayMediaCommand
        {
            get { return new DelegateCommand(_PlayMedia); }
        }

        public ICommand CloseCommand
        {
            get { return new DelegateCommand(_Close); }
        }


        // Implementations
        private void _LoadMedia(MediaItem item)
        {
            // Both players are reset first, so a null or unresolved item leaves nothing loaded.
            fWebPlayer.Reset();
            fWpfPlayer.Reset();

            if (item == null)
                return;

            if (!_Resolve(item))
                return;

            var fp = item.Path;

            // A path starting with http always goes to the web player. A local file goes there too
            // unless that player is Broken or the extension is legacy; for example, a .avi listed
            // in legacy_videos goes to the WPF player.
            if (fp.StartsWith("http") || (!fWebPlayer.Broken && !fSettings.IsLegacy(fp)))
            {
                fWpfPlayer.Hide();
                fWebPlayer.Show();
                fWebPlayer.Load(fp);
                return;
            }

            fWebPlayer.Hide();
            fWpfPlayer.Show();
            fWpfPlayer.Load(fp);
        }

        /// <summary>
        /// Same routing as _LoadMedia, but it takes the current SelectedItem and calls Play instead
        /// of Load.
        /// </summary>
        private void _PlayMedia()
        {
            fWebPlayer.Reset();
            fWpfPlayer.Reset();

            var media = SelectedItem;

            if (media == null)
                return;

            if (!_Resolve(media))
                return;

            var fp = media.Path;

            if (fp.StartsWith("http") || (!fWebPlayer.Broken && !fSettings.IsLegacy(fp)))
            {
                fWpfPlayer.Hide();
                fWebPlayer.Show();
                fWebPlayer.Play(fp);
            }
            else
            {
                fWebPlayer.Hide();
                fWpfPlayer.Show();
                fWpfPlayer.Play(fp);
            }
        }

        private bool _Resolve(MediaItem item)
        {
            // An existing file or an absolute URI needs no resolving; its path becomes the status.
            if (System.IO.File.Exists(item.Path)
                || Uri.IsWellFormedUriString(item.Path, UriKind.Absolute))
            {
                Status = item.Path;
                return true;
            }

            if (fActions == null)
            {
                return false;
            }

            // Reading resolve from a dynamic object that lacks that member throws, so any failure
            // here counts as unresolved.
            try
            {
                if (fActions.resolve == null)
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

            Status = string.Format(STATUS_RESOLVE, item.Name);

            // The callback gets the source details plus the item's keyref and href, and returns
            // Location JSON or an empty value when nothing was found.
            string loc = fActions.resolve(fId, fKsName, fDrpDoc, item.Keyref, item.Href);

            if (!loc.HasValue())
            {
                Status = string.Empty;

                return false;
            }

            var info = Json.ReadText<Location>(loc);

            // A non-empty path is written back to the item, so a later load finds it directly when
            // it is an existing file or absolute URI; otherwise the error text becomes the status.
            if (info.Path.HasValue())
            {
                item.Path = info.Path;
                Status = info.Path;

                return true;
            }

            Status = info.Error;
            return false;
        }

        private void _Close()
        {
            // Calls close on the actions given through SetActions; nothing happens when none were
            // set.
            fGlobalActions?.close(null);
        }

        private void _SetupTracks()
        {
            // Only the web player receives the tracks.
            fWebPlayer.SetTracks(fPlayList.Tracks);
        }

    
        // Fields
        private Settings fSettings;
        private IPlayer fWebPlayer;
        private IPlayer fWpfPlayer;

        /// <summary>
        /// Host-supplied objects whose members are bound at run time, so a missing member fails
        /// only when it is used.
        /// </summary>
        private dynamic fGlobalActions;
        private string fId;
        private object fKsName;
        private object fDrpDoc;
        private dynamic fActions;
        private bool fFromCms;

        private PlayList fPlayList;
    

        // @Status
        const string STATUS_RESOLVE = "Resolving {0} ...";
        private string fStatus;
        private MediaItem fSelectedItem;
    }
}
