/*
 * View model for the template configuration panel: it exposes the categories of an
 * ITemplateDomain, tracks the selected category and the selected templates, and turns commands
 * into domain edits such as adding, renaming or removing categories and templates. Each edit calls
 * _MarkModified, which sets the dirty flag, raises change notifications for all properties and
 * refreshes the can-execute state of the Add, Reload, Save and GoHome commands. While the folder
 * browser is shown, those four commands are disabled until the pick is confirmed or cancelled.
 * Leaving with unsaved changes publishes an alert whose result saves, reloads or re-requests this
 * view before the exit continues. Category renames come back from the view as a
 * TemplateCategoryNameUpdatedEvent.
 */
namespace DalveRo.SP.Module.ControlPanel.Template.Core
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;
    using Microsoft.Practices.Prism.Commands;
    using DalveRo.Library.Extension;
    using DalveRo.Library.Model;
    using DalveRo.SP.Common.Event;
    using DalveRo.SP.Common.Model;
    using DalveRo.SP.Common.Service;
    using DalveRo.SP.Display.Browser;
    using DalveRo.SP.Domain.Template;
    using DalveRo.SP.Module.ControlPanel.Base;
    using DalveRo.SP.Module.ControlPanel.Common;
    using DalveRo.SP.Module.ControlPanel.Event;
    using DalveRo.SP.Module.ControlPanel.Template.Event;
    using DalveRo.Wpf.Library.Service;

    internal sealed class ConfigTemplateViewModel : ConfigViewModel, IConfigTemplateViewModel
    {
        /// <summary>
        /// Replaced as a whole on every template selection change and read only when templates are
        /// deleted.
        /// </summary>
        private readonly List<ITemplateItem> fSelectedTemplates = new List<ITemplateItem>();
        private readonly ITemplateDomain fTemplateDomain;
        private readonly IBrowserViewModel fBrowser;
        private ITemplateCategory fSelectedCategory;
        /// <summary>
        /// Gates the Add, Reload, Save and GoHome commands through their can-execute methods.
        /// </summary>
        private bool fIsBrowserDisplayed;
        /// <summary>
        /// Dirty flag: set by _MarkModified and cleared only by _ResetModified after a save or a
        /// reload.
        /// </summary>
        private bool fIsModified;

        public ConfigTemplateViewModel(
            IXspServiceProvider xspProvider, 
            IPrismServiceProvider prismProvider,
            ITemplateDomain templateDomain,
            IBrowserViewModel browser)
            : base(xspProvider, prismProvider)
        {
            this.fTemplateDomain = templateDomain;
            this.fBrowser = browser;

            _Initialize();
            _InitializeCommands();
            _SubscribeEvents();
        }

        public ObservableCollection<ITemplateCategory> CategoryList
        {
            get
            {
                return fTemplateDomain.Items;
            }
        }

        public bool HasCategoryList
        {
            get
            {
                return fTemplateDomain.HasCategories;
            }
        }

        public ITemplateCategory SelectedCategory
        {
            get
            {
                return fSelectedCategory;
            }

            set
            {
                SetValue(ref fSelectedCategory, value, () => SelectedCategory);
            }
        }

        /// <summary>
        /// Empty or null input is ignored. HasCategory is read before AddCategory runs, so the flag
        /// reflects the state before the add. An existing name still goes through AddCategory and
        /// becomes the selection, but it does not mark the panel modified.
        /// </summary>
        public string NewCategoryName
        {
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    bool addNew = !fTemplateDomain.HasCategory(value);
                    SelectedCategory = fTemplateDomain.AddCategory(value);

                    if (addNew)
                    {
                        _MarkModified();
                    }
                }
            }
        }

        public bool IsBrowserDisplayed
        {
            get
            {
                return fIsBrowserDisplayed;
            }
            
            private set
            {
                SetValue(ref fIsBrowserDisplayed, value, () => IsBrowserDisplayed);
            }
        }

        public IBrowserViewModel Browser
        {
            get
            {
                return fBrowser;
            }
        }

        public ICommand CategorySelectionChangedCommand { get; private set; }

        public ICommand TemplateSelectionChangedCommand { get; private set; }

        public ICommand DeleteCategoryCommand { get; private set; }

        public ICommand DeleteTemplateCommand { get; private set; }

        public ICommand AddCommand { get; private set; }

        public ICommand SelectTemplatesCommand { get; private set; }

        public ICommand CancelSelectTemplatesCommand { get; private set; }

        public ICommand ReloadCommand { get; private set; }

        public ICommand SaveCommand { get; private set; }

        public ICommand GoHomeCommand { get; private set; }

        protected override HelpKey _ProvideHelpKeyCore()
        {
            return HelpKey.TemplateConfig;
        }

        /// <summary>
        /// Returns true only when nothing is unsaved; otherwise the confirmation alert is shown and
        /// false defers the close.
        /// </summary>
        public override bool StartClosing()
        {
            return _TryClose();
        }

        protected override bool _OnCancelCore()
        {
            return _TryClose();
        }

        protected override void _ShutDownCore()
        {
            // The browser is shut down before the base shutdown runs.
            fBrowser.ShutDown();
            base._ShutDownCore();
        }

        protected override void _OnConfigViewRequested(ConfigViewRequestedEvent evt)
        {
            // Every view request updates IsSelected, but the selection reset and the display
            // refresh happen only when the Template mode is requested.
            IsSelected = evt.ViewMode == ViewMode.Template;

            if (IsSelected)
            {
                _NotifyViewActivated(this);
                _InitializeSelection();
                _UpdateDisplay();
            }
        }

        private void _OnCategoryNameChanged(TemplateCategoryNameUpdatedEvent evt)
        {
            // The category reference is kept across the rename and the collection refresh and is
            // then assigned again, so the selection points to the same category object afterwards.
            ITemplateCategory oldCategory = fSelectedCategory;
            fTemplateDomain.RenameCategory(fSelectedCategory, evt.NewName);
            fTemplateDomain.Items.Refresh();
            SelectedCategory = oldCategory;
            _MarkModified();
        }

        private void _CategorySelectionChanged(object items)
        {
            _UpdateCommandStates();
        }

        private void _TemplateSelectionChanged(object items)
        {
            // items is cast to IList and each element to ITemplateItem, so the command parameter
            // must be such a list, for example a list control's selected items.
            fSelectedTemplates.Clear();
            fSelectedTemplates.AddRange(((IList)items).Cast<ITemplateItem>());
        }

        private void _DeleteCategory()
        {
            // The single selected category is wrapped in a collection because RemoveCategories
            // takes a collection.
            fTemplateDomain.RemoveCategories(fSelectedCategory.AsCollection());
            _MarkModified();
        }

        private void _DeleteTemplate()
        {
            if (!fSelectedTemplates.IsEmpty() && fSelectedCategory != null)
            {
                fSelectedCategory.RemoveTemplates(fSelectedTemplates);
                _MarkModified();
            }
        }

        private void _AddTemplates()
        {
            // A login is attempted only when there is none yet, and SiteInitializedEvent is
            // published only when that attempt succeeds. The second check of _HasLoggedIn then
            // decides whether the browser opens, whether the login already existed or was just
            // made.
            if (!_HasLoggedIn && _EnsureLoggedIn())
            {
                _PubSub.Publish(new SiteInitializedEvent());
            }

            if (_HasLoggedIn)
            {
                _ShowBrowser();
            }
        }

        private bool _CanAddTemplates()
        {
            return fSelectedCategory != null && !fIsBrowserDisplayed;
        }

        private void _SelectTemplates()
        {
            // The Select is deferred, so the browser's ids are mapped to paths while AddTemplates
            // enumerates them, which happens before _HideBrowser runs.
            IEnumerable<string> xidPaths = fBrowser.SelectedIdCollection.Select((xid) => xid.Path);

            fTemplateDomain.AddTemplates(fSelectedCategory, xidPaths);
            _HideBrowser();
            _MarkModified();
        }

        private void _CancelSelectTemplates()
        {
            _HideBrowser();
        }

        private void _ResetTemplates()
        {
            // This check repeats the one in _CanResetTemplates; without changes nothing is
            // reloaded and no confirmation is shown.
            if (fIsModified)
            {
                _ConfirmAndResetTemplates();
            }
        }

        private bool _CanResetTemplates()
        {
            return !fIsBrowserDisplayed && fIsModified;
        }

        private void _SaveTemplates()
        {
            fTemplateDomain.Save();
            _ResetModified();
        }

        private bool _CanSaveTemplates()
        {
            return !fIsBrowserDisplayed && fIsModified;
        }

        private void _Exit()
        {
            // The exit returns to the Selector view; with unsaved changes it runs only after the
            // alert has saved or reloaded, and never on Cancel.
            Action exit = () => _PubSub.Publish(new ConfigViewRequestedEvent(ViewMode.Selector));

            if (fIsModified)
            {
                _ConfirmSaveAndExit(exit);                
            }
            else
            {
                exit();
            }
        }

        private bool _CanExit()
        {
            return !fIsBrowserDisplayed;
        }

        private void _Initialize()
        {
            // The browser is switched to folder browsing for picking templates, and the dialog
            // title comes from the localized strings.
            fBrowser.BrowseMode = BrowseMode.Folder;
            DialogTitle = L10NService[NlsKey.TemplateConfig];
        }

        private void _InitializeCommands()
        {
            CategorySelectionChangedCommand = new DelegateCommand<object>(_CategorySelectionChanged);
            TemplateSelectionChangedCommand = new DelegateCommand<object>(_TemplateSelectionChanged);
            DeleteCategoryCommand = new DelegateCommand(_DeleteCategory);
            DeleteTemplateCommand = new DelegateCommand(_DeleteTemplate);
            // These four commands have can-execute predicates, and they are the ones
            // _UpdateCommandStates refreshes; the other commands are always enabled.
            AddCommand = new DelegateCommand(_AddTemplates, _CanAddTemplates);
            SelectTemplatesCommand = new DelegateCommand(_SelectTemplates);
            CancelSelectTemplatesCommand = new DelegateCommand(_CancelSelectTemplates);
            ReloadCommand = new DelegateCommand(_ResetTemplates, _CanResetTemplates);
            SaveCommand = new DelegateCommand(_SaveTemplates, _CanSaveTemplates);
            GoHomeCommand = new DelegateCommand(_Exit, _CanExit);
        }

        private void _SubscribeEvents()
        {
            _PubSub.Subscribe<TemplateCategoryNameUpdatedEvent>(_OnCategoryNameChanged);
        }

        private void _InitializeSelection()
        {
            // The current selection is kept, or the first category is used when none is set.
            // Assigning null first makes the final assignment differ from the current value even
            // when the same category is selected again.
            ITemplateCategory selected = SelectedCategory ?? fTemplateDomain.FirstCategory;

            SelectedCategory = null;
            SelectedCategory = selected;
        }

        private void _ShowBrowser()
        {
            IsBrowserDisplayed = true;
            _UpdateDisplay();
        }

        private void _HideBrowser()
        {
            IsBrowserDisplayed = false;
            _UpdateDisplay();
        }

        private void _UpdateDisplay()
        {
            // All bound properties are re-announced first, then the four gated commands re-query
            // their can-execute state.
            RaiseAllPropertiesChanged();
            _UpdateCommandStates();
        }

        private void _UpdateCommandStates()
        {
            _UpdateCommandStates(new ICommand[] { AddCommand, ReloadCommand, SaveCommand, GoHomeCommand });
        }

        private void _MarkModified()
        {
            fIsModified = true;
            _UpdateDisplay();
        }

        private void _ResetModified()
        {
            fIsModified = false;
            _UpdateDisplay();
        }

        private void _SaveOrReloadTemplates(bool needSave)
        {
            // Called with true when the alert returned Ok, in which case the edits are saved; any
            // other non-Cancel result reloads from the domain and discards the edits.
            if (needSave)
            {
                _SaveTemplates();
            }
            else
            {
                _ReloadTemplates();
            }
        }

        private void _ReloadTemplates()
        {
            fTemplateDomain.Load();
            _ResetModified();
        }

        private bool _TryClose()
        {
            if (fIsModified)
            {
                // resultAction is null here, and the CloseViewRequestedEvent publisher is handed
                // to the alert as its ExitAction instead.
                _ConfirmSaveAndExit(null, () => _PubSub.Publish(new CloseViewRequestedEvent()));
                return false;
            }

            return true;
        }

        private void _ConfirmAndResetTemplates()
        {
            _PubSub.Publish(new AlertBoardRequestedEvent()
            {
                Message = L10NService[NlsKey.ToolboxModifiedToReload],
                ResultAction = (result) =>
                {
                    if (result == AlertResult.Ok)
                    {
                        // The selection is remembered by name, not by reference, and looked up
                        // again after Load, because the reload rebuilds the domain's categories.
                        // An empty name is used when nothing is selected.
                        string categoryName = SelectedCategory == null ? string.Empty : SelectedCategory.Name;
                        _ReloadTemplates();
                        SelectedCategory = fTemplateDomain.FindCategory(categoryName);
                    }
                }
            });
        }

        private void _ConfirmSaveAndExit(Action resultAction, Action exitAction = null)
        {
            _PubSub.Publish(new AlertBoardRequestedEvent()
            {
                Message = L10NService[NlsKey.ToolboxModifiedToSave],
                ButtonYesText = L10NService[NlsKey.Yes],
                ButtonNoText = L10NService[NlsKey.No],
                ButtonCancelText = L10NService[NlsKey.Cancel],
                ResultAction = (result) =>
                {
                    // Cancel requests the Template view again and returns, so nothing is saved or
                    // reloaded and resultAction does not run.
                    if (result == AlertResult.Cancel)
                    {
                        _PubSub.Publish(new ConfigViewRequestedEvent(ViewMode.Template));
                        return;
                    }
                    
                    _SaveOrReloadTemplates(result == AlertResult.Ok);
                    
                    if (resultAction != null)
                    {
                        resultAction();
                    }
                },
                ExitAction = exitAction
            });
        }
    }
}
