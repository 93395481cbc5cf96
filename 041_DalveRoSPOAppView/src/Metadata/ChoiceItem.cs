/*
 * Bindable row for one choice in a choice list, pairing a NamedValue with a selection flag.
 */
using System;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.SPO.App.View.Metadata
{
    internal sealed class ChoiceItem : BindableBase
    {
        /// <summary>
        /// A single shared row with an empty name and empty value. ChoicePropertyItem places it
        /// first in single-choice lists of non-required properties. Because it is one static
        /// instance, its IsSelected is shared by every list that holds it.
        /// </summary>
        public static readonly ChoiceItem Empty = new ChoiceItem();
        private bool fSelected;

        public ChoiceItem()
        {
            Item = new NamedValue(string.Empty, string.Empty);
        }

        public ChoiceItem(int id, string value)
        {
            Item = new NamedValue(id, value);
        }

        public ChoiceItem(Guid guid, string value)
        {
            Item = new NamedValue(guid, value);
        }

        #region Public properties

        public NamedValue Item { get; set; }

        public bool IsSelected
        {
            get { return fSelected; }
            set
            {
                // The extra notification is raised only when SetProperty reports a change.
                if (SetProperty(ref fSelected, value, nameof(IsSelected)))
                    OnPropertyChanged(nameof(IsSelected));
            }
        }

        #endregion
    }
}
