/*
 * Edits the list of XML schemes of an XmlApp object for a settings view. Initialize wraps each
 * domain scheme in an XmlSchemeItem, holds them in an observable collection and exposes them
 * through the Schemes view. Commands add or remove schemes, attributes and file extensions, and
 * Save writes new domain schemes back into the same XmlApp. Initialize must run before Save, and
 * Nls must be set before any add command, because it supplies the default names.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Models;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Domain;

namespace DalveRo.SPO.App.View.Settings
{
    internal sealed class XmlAppViewModel : BindableBase
    {
        /// <summary>
        /// Kept from Initialize so that Save writes into the same object; it is null until
        /// Initialize runs.
        /// </summary>
        XmlApp fXmlApp;

        private ObservableCollection<XmlSchemeItem> fSchemes = new ObservableCollection<XmlSchemeItem>();

        public XmlAppViewModel()
        {
            Schemes = new ListCollectionViewEx((IList)fSchemes);

        }

        public void Initialize(XmlApp xmlapp)
        {
            fXmlApp = xmlapp;

            // When the app has no scheme list, the current items are left as they are. The
            // selection still goes to the first item, or to null if the collection is empty.
            if (xmlapp.XmlSchemes != null)
            {
                var items = xmlapp.XmlSchemes.Select(sch => new XmlSchemeItem(sch)).ToArray();
                fSchemes.ReplaceRange(items);
            }

            SelectedScheme = fSchemes.FirstOrDefault();
        }

        public void Save()
        {
            // Replaces the app's list with new domain objects built from the current items, in
            // collection order, so edits reach the XmlApp only once this runs.
            fXmlApp.XmlSchemes = fSchemes.Select(sch => sch.XmlScheme).ToList();
        }


        public void OnViewLoaded()
        {
            Schemes.Refresh();
            // After the refresh, the view's current item is set to the selected scheme, and the
            // selected scheme's own attribute and extension views are refreshed too.
            Schemes.MoveCurrentTo(fSelectedScheme);
            fSelectedScheme?.Attributes?.Refresh();
            fSelectedScheme?.FileExts?.Refresh();
        }


        /// <summary>
        /// Read dynamically for the default names newScheme, newAttr and newExt used by the add
        /// commands.
        /// </summary>
        public dynamic Nls { get; set; }

        #region [====== Properties ======]

        public System.ComponentModel.ICollectionView Schemes { get; }

        private XmlSchemeItem fSelectedScheme;
        public XmlSchemeItem SelectedScheme
        {
            get { return fSelectedScheme; }
            set
            {
                if (SetProperty(ref fSelectedScheme, value, nameof(SelectedScheme)))
                    OnPropertyChanged(nameof(SelectedScheme));
            }
        }

        #endregion


        #region [====== Commands ======]

        public System.Windows.Input.ICommand AddSchemeCommand => new Kit.Wpf.Commands.DelegateCommand(_AddScheme);
        public System.Windows.Input.ICommand RemoveSchemeCommand => new Kit.Wpf.Commands.DelegateCommand(_RemoveScheme);

        public System.Windows.Input.ICommand AddAttributeCommand => new Kit.Wpf.Commands.DelegateCommand(_AddAttribute);
        public System.Windows.Input.ICommand RemoveAttributeCommand => new Kit.Wpf.Commands.DelegateCommand(_RemoveAttribute);

        public System.Windows.Input.ICommand AddFileExtCommand => new Kit.Wpf.Commands.DelegateCommand(_AddFileExt);
        public System.Windows.Input.ICommand RemoveFileExtCommand => new Kit.Wpf.Commands.DelegateCommand(_RemoveFileExt);

        private void _AddScheme()
        {
            _AddSchemeCore();
            // The default attribute and extension go to whatever fSelectedScheme holds at this
            // point. _AddSchemeCore moves only the view's current item and does not set this
            // field.
            _AddAttribute();
            _AddFileExt();
        }

        private void _AddSchemeCore()
        {
            var index = Schemes.CurrentPosition;
            var newScheme = new XmlSchemeItem(Nls.newScheme);

            // With no current item the new scheme is appended; otherwise it goes right after the
            // current one. For example, with four schemes, position 1 inserts at index 2, while
            // position 3 (the last) appends.
            if (index == -1) {
                fSchemes.Add(newScheme);
            }
            else {
                if (index == fSchemes.Count - 1)
                    fSchemes.Add(newScheme);
                else 
                    fSchemes.Insert(index + 1, newScheme);
            }

            Schemes.MoveCurrentTo(newScheme);
        }

        private void _RemoveScheme()
        {
            // A null selection removes nothing.
            fSchemes.Remove(fSelectedScheme);
        }


        private void _AddAttribute()
        {
            fSelectedScheme?.AddAttribute(Nls.newAttr);
        }

        private void _RemoveAttribute()
        {
            fSelectedScheme?.RemoveAttribute();
        }

        private void _AddFileExt()
        {
            fSelectedScheme?.AddFileExt(Nls.newExt);
        }

        private void _RemoveFileExt()
        {
            fSelectedScheme?.RemoveFileExt();
        }

        #endregion
    }






}
