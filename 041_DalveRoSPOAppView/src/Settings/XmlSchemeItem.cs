/*
 * Holds one XML scheme for editing: its name plus two observable lists of named entries,
 * attributes and file extensions, each exposed through a collection view. It is built from a
 * domain XmlScheme or from a bare name, and the XmlScheme property turns the current state back
 * into a new domain object. Adding an entry clears every IsSelected flag in that list and inserts
 * the new, selected entry after the last entry that was selected. Removing drops every selected
 * entry.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Models;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Domain;

namespace DalveRo.SPO.App.View.Settings
{
    internal sealed class XmlSchemeItem : BindableBase
    {
        private bool fIsSelected;
        
        public XmlSchemeItem()
        {
            // Field initializers run before this body, so both lists already exist when they are
            // wrapped here.
            Attributes = new ListCollectionViewEx((System.Collections.IList)fAttributes);
            FileExts = new ListCollectionViewEx((System.Collections.IList)fFileExts);
        }

        public XmlSchemeItem(XmlScheme xmlScheme) : this()
        {
            Name = new XmlNameItem(xmlScheme.Name);

            var attrs = xmlScheme?.LinkAttributes.Attributes.Select(att => new XmlNameItem(att)).ToArray();
            fAttributes.ReplaceRange(attrs);

            var fileExts = xmlScheme?.XmlFileExtensions.Extensions.Select(ext => new XmlNameItem(ext)).ToArray();
            fFileExts.ReplaceRange(fileExts);
        }


        public XmlSchemeItem(string name) : this()
        {
            Name = new XmlNameItem(name);
        }

        #region [====== Properties ======]

        public XmlNameItem Name { get; }


        private ObservableCollection<XmlNameItem> fAttributes = new ObservableCollection<XmlNameItem>();
        public ICollectionView Attributes { get; }
        
        private ObservableCollection<XmlNameItem> fFileExts = new ObservableCollection<XmlNameItem>();
        public ICollectionView FileExts { get; }


        public bool IsSelected
        {
            get { return fIsSelected; }
            set {
                if(SetProperty(ref fIsSelected, value, nameof(IsSelected)))
                    OnPropertyChanged(nameof(IsSelected));
            }
        }

        public XmlScheme XmlScheme {
            get {
                // Each read builds a new domain object, copying names in list order, so later
                // edits to this item do not reach an object already returned.
                return new XmlScheme {
                    Name = Name.Name,
                    LinkAttributes = new LinkAttributes {
                        Attributes = fAttributes.Select(item => item.Name).ToList()
                    },
                    XmlFileExtensions = new XmlFileExtensions {
                        Extensions = fFileExts.Select(item => item.Name).ToList()
                    }
                };
            }
        }

        #endregion


        #region [====== Methods ======]

        public void AddAttribute(string name)
        {
            var newAttr = _Add(fAttributes, name);
            Attributes.MoveCurrentTo(newAttr);
        }

        public void RemoveAttribute()
        {
            _RemoveSelected(fAttributes);
        }


        public void AddFileExt(string name)
        {
            var newExt = _Add(fFileExts, name);
            FileExts.MoveCurrentTo(newExt);
        }

        public void RemoveFileExt()
        {
            _RemoveSelected(fFileExts);
        }

        private XmlNameItem _Add(ObservableCollection<XmlNameItem> store, string name)
        {
            // With nothing selected, lastSelected is null and IndexOf returns -1.
            var lastSelected = _LastSelected(store);
            var iLastSelected = store.IndexOf(lastSelected);

            // After this, the new entry is the only selected one in the list, so the next add goes
            // right after it.
            store.ForEach(item => { item.IsSelected = false; });

            var newItem = new XmlNameItem(name) { IsSelected = true };

            // With three entries, selecting the second gives index 1 and inserts at 2, and
            // selecting the last gives 2 and appends. With nothing selected the index is -1, so
            // the entry is inserted at 0, or appended when the list is empty (-1 equals Count -
            // 1).
            if (iLastSelected == store.Count - 1) {
                store.Add(newItem);
                FileExts.Refresh();
            }
            else {
                store.Insert(iLastSelected + 1, newItem);
            }

            return newItem;
        }

        private void _RemoveSelected(ObservableCollection<XmlNameItem> store)
        {
            // Removes every flagged entry at once; with none flagged the list stays unchanged.
            var selected = store.Where(item => item.IsSelected).ToArray();
            store.RemoveRange(selected);
        }

        private XmlNameItem _LastSelected(ObservableCollection<XmlNameItem> store)
        {
            var selected = store.Where(item => item.IsSelected).ToArray();
            return selected.LastOrDefault();
        }

        #endregion
    }
}
