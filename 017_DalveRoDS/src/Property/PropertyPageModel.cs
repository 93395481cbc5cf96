using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Packages;
using DalveRo.Kit;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;


namespace DalveRo.DS.Property
{
    /// <summary> Property page model </summary>
    internal sealed class PropertyPageModel
        : BindableBase, IPurgeable
    {
        #region Constructors

        /// <summary> Initialize a new instance of <see cref="PropertyPageModel"/> class </summary>
        /// <param name="nls"> INls </param>
        /// <param name="images"> Image Resources </param>
        public PropertyPageModel(INls nls, IImages images)
        {
            fNls = nls;
            fImages = images;
        }

        #endregion

        #region IPurgeable Methods

        /// <override />
        public void Purge()
        {
            fNls = null;
            fImages = null;
            fPackage = null;
            fUpdate = null;
        }

        #endregion

        #region Public Properties

        /// <summary> XML UI meta language </summary>
        public object Nls { get; private set; }

        /// <summary> Icon </summary>
        public BitmapImage Icon { get; private set; }

        /// <summary> Object name </summary>
        public string Name => fPackage.Name;

        /// <summary> Object version </summary>
        public string Version => fPackage.Version.DfDisplay();

        /// <summary> Object type </summary>
        public string Type => fPackage.Type;

        /// <summary> Object format </summary>
        public string Format => fPackage.Format;

        /// <summary> Properties for UI binding </summary>
        public ICollectionView PropertyItems { get; private set; }

        /// <summary> The object is editable </summary>
        public bool IsEditable { get; private set; }

        /// <summary> Property items are grouped </summary>
        public bool IsGrouped { get; private set; }

        /// <summary> Gets group options </summary>
        public IEnumerable<string> GroupOptions { get; private set; }

        /// <summary> Gets or sets selected group option </summary>
        public int SelectedGroupOption
        {
            get { return fSelectedGroupOption; }
            set
            {
                // SetProperty already reports the change; the grouping is rebuilt only when the
                // index really changes.
                if (SetProperty(ref fSelectedGroupOption, value))
                {
                    _UpdateGrouping();
                    OnPropertyChanged(() => this.SelectedGroupOption);
                }
            }
        }

        /// <summary> Update changes </summary>
        public ICommand UpdateCommand { get; private set; }

        #endregion

        #region Public Methods

        /// <summary> Initializes the model </summary>
        /// <param name="pkg"> Package providing details </param>
        /// <param name="update"> Function to be called with the changes </param>
        public void Initialize(PropertiesPackage pkg, Action<IEnumerable<KeyValue>> update)
        {
            fPackage = pkg;
            fUpdate = update;
            IsEditable = fPackage.IsCurrent;
            _Initialize();
        }

        /// <summary> Sets up page model </summary>
        /// <param name="items"> Property items to setup the model </param>
        public void Setup(IEnumerable<PropertyItem> items)
        {
            // The view holds a copy of the list, so later changes to the source sequence do not
            // show; grouping is chosen once here and afterwards only by SelectedGroupOption.
            PropertyItems = new ListCollectionView(items.ToList());
            // One item with a group is enough to switch the whole view to grouped display;
            // otherwise items are sorted by label.
            IsGrouped = items.Any(item => item.Group != null);
            if (IsGrouped)
            {
                PropertyItems.GroupDescriptions.Add(fGroupDesc);
            }
            else
            {
                PropertyItems.SortDescriptions.Add(fSortDesc);
            }
            // IsEditable was set during Initialize without notification, so it is raised here
            // together with the new view.
            OnPropertyChanged(() => this.IsEditable);
            OnPropertyChanged(() => this.IsGrouped);
            OnPropertyChanged(() => this.PropertyItems);
        }

        #endregion

        #region Updating

        /// <summary> Updates package </summary>
        private void _Update()
        {
            var updates = new List<KeyValue>();
            // Enumerates in view order, which is grouped or label-sorted, not name order; the saga
            // re-sorts by key before matching.
            var enumerator = PropertyItems.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var editor = enumerator.Current as PropertyItem;
                // Every item is sent, changed or not; the saga decides which values differ.
                updates.Add(new KeyValue(editor.Name, editor.ResultValue));
            }
            fUpdate.Invoke(updates);
        }

        #endregion

        #region Initialization

        /// <summary> Initializes all the resources </summary>
        private void _Initialize()
        {
            Func<string, string > T = _T(fNls);
            Nls = new
            {
                ColProp = T("ColProp"),
                ColValue = T("ColValue"),
                Group = T("Group"),
                Update = T("Update"),
                Cancel = T("Cancel"),
            };
            // Index 0 means grouping by category and 1 sorting by name, matching the check in
            // _UpdateGrouping.
            GroupOptions = new[] { T("Category"), T(nameof(Name)) };

            // Virtual documents always use the "vdoc" icon; otherwise the format icon is used,
            // falling back to the type icon when the format has none.
            Icon = (fPackage.BaseType == CmsType.VirtualDocument)
                ? fImages.Types["vdoc"]
                : fImages.Formats[fPackage.Format] ?? fImages.Types[fPackage.Type];
            UpdateCommand = new DelegateCommand(_Update);

            // All localized texts, icon and command are replaced at once, so a single notification
            // refreshes every binding.
            OnAllPropertiesChanged();
        }

        /// <summary> Gets function to find localized name </summary>
        private Func<string, string> _T(INls nls)
        {
            return (string name) => nls[$"Property_{name}"];
        }

        /// <summary> Updates grouping </summary>
        private void _UpdateGrouping()
        {
            // Both lists are cleared so grouping and sorting never apply together.
            PropertyItems.GroupDescriptions.Clear();
            PropertyItems.SortDescriptions.Clear();
            if (fSelectedGroupOption == 0)
            {
                PropertyItems.GroupDescriptions.Add(fGroupDesc);
            }
            else
            {
                PropertyItems.SortDescriptions.Add(fSortDesc);
            }
        }

        #endregion

        #region Private Data Members

        private INls fNls;
        private IImages fImages;
        private PropertiesPackage fPackage;
        private Action<IEnumerable<KeyValue>> fUpdate;
        private int fSelectedGroupOption;

        /// <summary>
        /// Both descriptions are shared instances reused on every switch between grouping and
        /// sorting.
        /// </summary>
        private PropertyGroupDescription fGroupDesc =
            new PropertyGroupDescription(nameof(PropertyItem.Group));

        private SortDescription fSortDesc =
            new SortDescription(nameof(PropertyItem.Label), ListSortDirection.Ascending);
        #endregion
    }
}
