/*
 * Backs the template selector view with a category list holding the user's recent templates first,
 * followed by the template domain's categories, plus the selected category and template. A
 * selected item is either a plain ITemplateItem or a PinnableTemplate wrapper from the recent
 * list, and the getters unwrap both. The recent list lives in the creation user data, so pinning,
 * deleting and SaveUserData change it in place. Selection changes publish TemplateSelectedEvent
 * and refresh the delete commands' enabled state.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Domain.Template;
using DalveRo.SP.Module.Creation.Base;
using DalveRo.SP.Module.Creation.Common;
using DalveRo.SP.Module.Creation.Event;
using DalveRo.SP.Module.Creation.UserData;
using DalveRo.SP.UserData;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Module.Creation.Template.Core
{
    internal sealed class TemplateSelectorViewModel : ViewModelBase, ITemplateSelectorViewModel
    {
        private readonly ITemplateDomain fTemplateDomain;
        private readonly List<object> fCategoryList = new List<object>();
        private bool fIsSelected;
        private object fSelectedCategory;
        private object fSelectedTemplate;

        public TemplateSelectorViewModel (IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider, IUserDataManager userDataManager, ITemplateDomain templateDomain)
            : base(xspProvider, prismProvider)
        {
            fTemplateDomain = templateDomain;

            // _UserData must be set before the category list is built, since _RecentTemplates
            // reads it.
            _UserData = userDataManager.Data.CreationUserData;

            // Commands are created last, after the category setup has already set
            // SelectedCategory.
            _InitializeCategoryList();
            _InitializeSelectedTemplate();
            _InitializeCommands();
        }
        

        #region ICreationViewModel Members

        public bool IsSelected
        {
            get { return fIsSelected; }
            set
            {
                // The event is published only when the value changes to true; deselecting or
                // setting true again publishes nothing.
                if (SetValue(ref fIsSelected, value, () => IsSelected) && fIsSelected)
                {
                    _PubSub.Publish(new CreationViewSelectedEvent(ViewMode.TemplateSelector));
                }
            }
        }


        public void SaveUserData ()
        {
            // With nothing selected the user data is untouched; a recent-list wrapper is
            // unwrapped, so the stored value is the inner template item.
            if (_SelectedTemplateItem != null)
            {
                _UserData.AddRecentTemplate(_SelectedTemplateItem);
                _UserData.SelectedTemplate = _SelectedTemplateItem;
            }
        }

        #endregion


        #region ITemplateSelectorViewModel Members

        public IEnumerable<object> CategoryList
        {
            get { return fCategoryList; }
        }


        public bool HasCategoryList
        {
            get { return fTemplateDomain.HasCategories; }
        }


        public object SelectedCategory
        {
            get { return fSelectedCategory; }
            set
            {
                if (SetValue(ref fSelectedCategory, value, () => SelectedCategory))
                {
                    _RequestDisplayUpdate();
                }
            }
        }


        public object SelectedTemplate
        {
            get { return fSelectedTemplate; }
            set
            {
                if (SetValue(ref fSelectedTemplate, value, () => SelectedTemplate))
                {
                    _RequestDisplayUpdate();
                }
            }
        }


        public string SelectedTemplateUrl
        {
            get
            {
                // Null yields an empty string and a plain template gives its own URL; any other
                // value is cast to PinnableTemplate, which throws InvalidCastException for other
                // types.
                if (fSelectedTemplate == null)
                {
                    return string.Empty;
                }

                var template = fSelectedTemplate as ITemplateItem;
                return template != null ? template.ServerRelativeUrl : ((PinnableTemplate) fSelectedTemplate).Item.ServerRelativeUrl;
            }
        }
        
        
        public ICommand TogglePinnedRecentTemplateCommand
        {
            get; private set;
        }

        
        public ICommand DeleteRecentTemplateCommand
        {
            get; private set;
        }


        public ICommand DeleteAllRecentTemplatesCommand
        {
            get; private set;
        }


        private void _TogglePinnedRecentTemplate (object target)
        {
            // The IsPinned flag, fixed when Items wrapped the entry, decides the direction;
            // pinning also re-sorts the pinned list by name.
            var template = (PinnableTemplate) target;
            if (template.IsPinned)
            {
                _RecentTemplates.UnpinTemplate(template.Item);
            }
            else
            {
                _RecentTemplates.PinTemplate(template.Item);
            }
        }


        private void _DeleteRecentTemplate ()
        {
            // The command can only run while a recent entry is selected.
            var template = ((PinnableTemplate) fSelectedTemplate).Item;
            _RecentTemplates.RemoveTemplate(template);
            // Items builds new wrappers on each enumeration, so raising a change for
            // SelectedCategory makes bound lists re-read the recent list.
            _UpdateSelectedCategoryDisplay();
        }


        private void _DeleteAllRecentTemplates ()
        {
            _RecentTemplates.RemoveAll();
            _UpdateSelectedCategoryDisplay();
        }
        
        
        private bool _CanDeleteTemplate ()
        {
            // True only while the recent list is the selected category; the single delete
            // additionally needs a PinnableTemplate selected.
            return fSelectedCategory is IRecentTemplates;
        }

        #endregion


        #region Other Members

        private ICreationUserData _UserData
        {
            get; set;
        }


        private IRecentTemplates _RecentTemplates
        {
            get { return _UserData.RecentTemplates; }
        }


        private ITemplateItem _LastSelectedTemplate
        {
            get { return _UserData.SelectedTemplate; }
        }


        private ITemplateItem _SelectedTemplateItem
        {
            get { return SelectedTemplate as ITemplateItem ?? (SelectedTemplate is PinnableTemplate ? ((PinnableTemplate) SelectedTemplate).Item : null); }
        }


        private void _InitializeCategoryList ()
        {
            var recentTemplates = _RecentTemplates;
            // Recent entries the domain no longer has are dropped before display, and the
            // localized name takes effect only if the stored one is empty, since
            // RecentTemplates.Name ignores later sets.
            recentTemplates.FilterTemplates(t => !fTemplateDomain.HasTemplate(t));
            recentTemplates.Name = L10NService[NlsKey.TemplateSelectorRecentTemplates];

            fCategoryList.Add(recentTemplates);
            fCategoryList.AddRange(fTemplateDomain.Items);
            // Selecting the recent list here makes the view open on it.
            SelectedCategory = recentTemplates;
        }


        private void _InitializeSelectedTemplate ()
        {
            // Without categories the last selected template is not restored and SelectedTemplate
            // stays null.
            if (HasCategoryList)
            {
                SelectedTemplate = _LastSelectedTemplate;
            }
        }


        private void _InitializeCommands ()
        {
            TogglePinnedRecentTemplateCommand = new DelegateCommand<object>(_TogglePinnedRecentTemplate);
            DeleteRecentTemplateCommand = new DelegateCommand(_DeleteRecentTemplate, () => _CanDeleteTemplate() && fSelectedTemplate is PinnableTemplate);
            DeleteAllRecentTemplatesCommand = new DelegateCommand(_DeleteAllRecentTemplates, _CanDeleteTemplate);
        }


        private void _RequestDisplayUpdate ()
        {
            // Re-querying can-execute keeps the delete buttons in step with the new selection; the
            // null-conditional calls skip the commands during construction, when SelectedCategory
            // is first set before they exist.
            _PubSub.Publish(new TemplateSelectedEvent());
            (DeleteRecentTemplateCommand as DelegateCommand)?.RaiseCanExecuteChanged();
            (DeleteAllRecentTemplatesCommand as DelegateCommand)?.RaiseCanExecuteChanged();
        }


        private void _UpdateSelectedCategoryDisplay ()
        {
            RaisePropertyChanged(() => SelectedCategory);
        }

        #endregion
    }
}
