/*
 * View model for a page that creates a file from a template. It keeps recent, local and remote
 * template lists, the file name, a content type choice and an edit flag. Picking a template from
 * any list sets CurrentTemplate, which also picks the content type remembered for it. On create,
 * the choices are written back to the input object and the scheme, copied into the package, and
 * handed to the create callback with a reordered recent list. Initialize(pkg, ...) must run before
 * ApplyUserData or the create command, because both use fInput and fPackage.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using DalveRo.Asset;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Create;
using DalveRo.SPO.Domain.Template;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Models;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.SPO.App.View.Create {
    internal sealed class CreateFilePageModel : BindableBase, IPurgeable {
        #region .ctor
        /// <summary>
        /// The two collection views wrap the backing collections, which stay empty until the
        /// Initialize overloads fill them.
        /// </summary>
        public CreateFilePageModel(IImages images, ICreationScheme scheme, TemplateGroupPageModel localTemplates, TemplateGroupPageModel remoteTemplates, INls nls) {
            fImages    = images;
            fScheme    = scheme;
            this.Nls   = nls.Create("Create");

            this.LocalTemplates  = localTemplates;
            this.RemoteTemplates = remoteTemplates;

            this.RecentTemplates = new ListCollectionViewEx(fRecentTemplates);
            this.ContentTypes    = new ListCollectionViewEx(fContentTypes);
        }
        #endregion

        #region public
        /// <summary>
        /// Purges both template group models while their references are still set, then calls
        /// Nullify on this model.
        /// </summary>
        public void Purge() {
            this.LocalTemplates?.Purge();
            this.RemoteTemplates?.Purge();
            this.Nullify();
        }
        #endregion

        #region properties
        public dynamic Nls {
            get;
        }

        /// <summary>
        /// Choosing a recent entry also makes it the current template, which refreshes CanCreate
        /// and the content type selection.
        /// </summary>
        public TemplateItem RecentTemplate {
            get => fRecentTemplate;
            set {
                if (this.SetProperty(ref fRecentTemplate, value)) {
                    OnPropertyChanged();
                    this.CurrentTemplate = this.RecentTemplate;
                }
            }
        }

        public Boolean IsRemoteActive {
            get => fRemoteActive;
            set {
                if (this.SetProperty(ref fRemoteActive, value)) {
                    OnPropertyChanged();
                }
            }
        }
        
        public ICollectionView RecentTemplates {
            get;
        }

        public TemplateGroupPageModel LocalTemplates {
            get;
        }

        public TemplateGroupPageModel RemoteTemplates {
            get;
        }

        public String Location {
            get => fPackage?.ServerRelativeUrl;
        }

        /// <summary>
        /// CanCreate depends on this value, so it is notified too. The content type remembered for
        /// the new template's id is then selected.
        /// </summary>
        public TemplateItem CurrentTemplate {
            get => fCurrentTemplate;
            set {
                if (this.SetProperty(ref fCurrentTemplate, value)) {
                    OnPropertyChanged();
                    OnPropertyChanged(nameof(this.CanCreate));

                    this._SelectContentType();
                }
            }
        }

        public String FileName {
            get => fFileName;
            set {
                if (this.SetProperty(ref fFileName, value)) {
                    OnPropertyChanged();
                    OnPropertyChanged(nameof(this.CanCreate));
                }
            }
        }

        public ICollectionView ContentTypes{
            get;
        }

        public ContentTypeItem SelectedType {
            get => fSelectedType;
            set {
                if (this.SetProperty(ref fSelectedType, value)) {
                    OnPropertyChanged();
                }
            }
        }

        public Boolean EditAfterCreate {
            get => fEditAfterCreate;
            set {
                if (this.SetProperty(ref fEditAfterCreate, value)) {
                    OnPropertyChanged();
                }
            }
        }

        public Boolean CanCreate {
            // True only when a template is chosen and the file name passes HasValue.
            get => (fCurrentTemplate is not null && fFileName.HasValue());
        }

        public ICommand RemoveRecentTemplateCommand {
            // Each read returns a new command bound to _RemoveRecentTemplate.
            get => new DelegateCommand(this._RemoveRecentTemplate);
        }

        public ICommand SetupCommand {
            // Null until Initialize(pkg, ...) assigns the setup action.
            get;
            private set;
        }

        public ICommand CreateCommand {
            // Each read returns a new command bound to _Create.
            get => new DelegateCommand(this._Create);
        }

        public ICommand CancelCommand {
            get;
            private set;
        }
        #endregion
      
        #region internal
        /// <summary>
        /// Stores the target package, the create callback and the persisted user input, and wraps
        /// the setup and close actions as commands.
        /// </summary>
        public void Initialize(CreateFilePackage pkg, Action<CreateFilePackage, IEnumerable<ITemplate>> create, Action setup, Action close, CreateFileInput input) {
            this.fPackage = pkg;
            this.fCreate  = create;
            this.fInput   = input;

            this.SetupCommand  = new DelegateCommand(setup);
            this.CancelCommand = new DelegateCommand(close);
        }

        /// <summary>
        /// Keeps only content types with IsFile and gives each one the "xml" file icon. The default
        /// is preselected by matching Nls.ctsDocument and written straight to the field, so no
        /// change notice is raised; it stays null if no name matches.
        /// </summary>
        public void Initialize(IEnumerable<DalveRo.SPO.Domain.ContentType.IContentType> cts) {
            var ctTextDocument = (from ct in (from ct in cts where ct.IsFile select ct).ToArray()
                                 select new ContentTypeItem(ct, fImages.File["xml"])).ToArray();
            this.fContentTypes.AddRange(ctTextDocument);
            this.fSelectedType = fContentTypes.FirstOrDefault(item => item.Name == this.Nls.ctsDocument);
        }

        /// <summary>
        /// Local groups get _Select as their callback, so a pick inside a group becomes
        /// CurrentTemplate. Remote groups are built by the same path that later refreshes them.
        /// </summary>
        public void Initialize(IEnumerable<ITemplate> recents, IEnumerable<ITemplate> locals, IEnumerable<ITemplate> remotes) {
            this.fRecentTemplates.ReplaceRange(this._CreateTemplateItems(recents));
            this.LocalTemplates.Initialize(this._CreateTemplateGroup(locals), this._Select);
            this.LocalTemplates.ResetSelection();

            this.UpdateRemoteTemplates(remotes);
        }

        /// <summary>
        /// Restores the page from fInput. The remote flag decides which saved location is searched
        /// for among the recent items: with RemoteActive true, RemoteTemplate is used.
        /// </summary>
        public void ApplyUserData() {
           
            this.IsRemoteActive = fInput.RemoteActive;
            this.LocalTemplates.SelectGroup(fInput.LocalGroup);
            this.RemoteTemplates.SelectGroup(fInput.RemoteGroup);

            var recentPath = this.IsRemoteActive ? fInput.RemoteTemplate : fInput.LocalTemplate;
            this.RecentTemplate = fRecentTemplates.FirstOrDefault(item => item.HasLocation(recentPath));
            if (this.RecentTemplate is not null) {
                this.RecentTemplates.MoveCurrentTo(RecentTemplate);
            }
            // Called directly as well, because the RecentTemplate setter does nothing when the
            // value does not change.
            this._SelectContentType();

            this.EditAfterCreate = fInput.EditEnabled;
        }

        /// <summary>
        /// Rebuilds the remote groups, then ensures a group named Nls.NewGroup with the folder
        /// icon, and clears the selection.
        /// </summary>
        public void UpdateRemoteTemplates(IEnumerable<ITemplate> remotes) {
            this.RemoteTemplates.Initialize(this._CreateTemplateGroup(remotes), this._Select);
            this.RemoteTemplates.EnsureGroup(Nls.NewGroup, this.GroupIcon);
            this.RemoteTemplates.ResetSelection();
        }
        #endregion

        #region private
        //commands
        private void _RemoveRecentTemplate() {
          
        }

        /// <summary>
        /// User data is saved before the package is filled. The callback receives the package and
        /// the recent list with the current template moved to the front.
        /// </summary>
        private void _Create() {
            this._SaveUserData();

            fPackage.FileName         = this.FileName;
            fPackage.Template         = fCurrentTemplate?.Template;
            fPackage.ContentType = this.SelectedType?.ContentType;
            fPackage.EditAfterCreate  = fEditAfterCreate;

            var recent = this._UpdateRecentTemplates();
            fCreate?.Invoke(fPackage, recent);
        }

        private void _Select(TemplateItem template) {
            this.CurrentTemplate = template;
        }

        /// <summary>
        /// Works on a copy, so fRecentTemplates itself is unchanged. Example: recents A, B, C with
        /// current B gives B, A, C. If the current template is not in the list, Find returns null,
        /// nothing is removed, and the result is current, A, B, C.
        /// </summary>
        private IEnumerable<ITemplate> _UpdateRecentTemplates() {
            var items  = this.fRecentTemplates.ToList();
            var stored = items.Find(t => t.Equals(fCurrentTemplate));

            items.Remove(stored);
            items.Insert(0, fCurrentTemplate);

            return (from item in items select item.Template).ToArray();
        }

        private void _SelectContentType() {
            // The scheme maps a template id to a content type name, filled by _SaveUserData.
            var name = this.fScheme.FindContentTypeNameById(fCurrentTemplate?.Id);
            var ctItem = fContentTypes.FirstOrDefault(ct => ct.Name == name);
            // When no content type matches, the previous selection is kept.
            if (ctItem is not null) {
                this.SelectedType = ctItem;
            }
        }

        /// <summary>
        /// The remote flag and the edit flag are always saved. The group and location go into the
        /// remote or local slots depending on where the template came from.
        /// </summary>
        private void _SaveUserData() {
            fInput.RemoteActive = fRemoteActive;

            var template = this.fCurrentTemplate?.Template;
            if (template is not null) {
                if (template.FromServer) {
                    fInput.RemoteGroup    = template.Group;
                    fInput.RemoteTemplate = template.Location;
                }
                else {
                    fInput.LocalGroup    = template.Group;
                    fInput.LocalTemplate = template.Location;
                }

                // The template-to-content-type mapping is recorded only when both a template and a
                // content type name exist; _SelectContentType reads it back.
                var ctName = this.SelectedType?.ContentType?.Name;
                if (ctName is not null) {
                    fScheme.AddOrUpdate(fCurrentTemplate.Id, fCurrentTemplate.Location, ctName);
                }
            }

            fInput.EditEnabled = fEditAfterCreate;
        }

        //models
        private TemplateItem _CreateTemplateItem(ITemplate tmpl) {
            // The icon is chosen by the template's format, and server templates also get the cloud
            // icon.
            var item = new TemplateItem(tmpl, fImages.File[tmpl.Format]);
            if (tmpl.FromServer) {
                item.ServerIcon = fImages.App[Assets.CloudFile];
            }
            return item;
        }

        private IEnumerable<TemplateItem> _CreateTemplateItems(IEnumerable<ITemplate> templates) {
            return templates is null ? Array.Empty<TemplateItem>() : (from tmpl in templates select this._CreateTemplateItem(tmpl)).ToArray();
        }

        private IEnumerable<TemplateGroup> _CreateTemplateGroup(IEnumerable<ITemplate> templates) {
            // Null input gives an empty result. Otherwise templates are grouped by their Group
            // value, each group gets the folder icon, and the groups are sorted by name.
            return templates is null ? Array.Empty<TemplateGroup>() : (from g in (from tmpl in templates group tmpl by tmpl.Group into g select new { Name = g.Key, Templates = g.ToArray() })
                                            select new TemplateGroup(g.Name, this.GroupIcon, this._CreateTemplateItems(g.Templates))).OrderBy(tg => tg.Name).ToArray();
        }
        #endregion

        private BitmapImage GroupIcon {
            // Fetched from the image set on each access.
            get => fImages.App[Assets.DocFolder];
        }

        private readonly IImages                      fImages;
        private readonly ICreationScheme              fScheme;
        private          CreateFilePackage            fPackage;
        private          Action<CreateFilePackage, IEnumerable<ITemplate>> fCreate;
        private          CreateFileInput              fInput;
        private readonly ObservableCollection<TemplateItem>
                                                      fRecentTemplates  = new ObservableCollection<TemplateItem>();
        private readonly ObservableCollection<ContentTypeItem>
                                                      fContentTypes     = new ObservableCollection<ContentTypeItem>();
        private          TemplateItem                 fRecentTemplate;
        /// <summary>
        /// Starts true, so the remote side counts as active until ApplyUserData reads the saved
        /// flag.
        /// </summary>
        private Boolean                               fRemoteActive     = true;
        private          TemplateItem                 fCurrentTemplate;
        private          String                       fFileName;
        private          ContentTypeItem              fSelectedType;
        private          Boolean                      fEditAfterCreate;
    }
}
