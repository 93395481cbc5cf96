/*
 * Filters the rows of a WPF DataGrid by putting a predicate on the default collection view of its
 * ItemsSource. SetUp stores the grid and the names of the properties to search, and starts
 * watching the grid's ItemsSource; Connect then attaches the predicate once a source exists. Each
 * option setter rebuilds the regex and refreshes the view. A new ItemsSource clears the search
 * text and reattaches the predicate to the new view, and Purge detaches both.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Controls;
using System.Windows.Data;
using System.Text.RegularExpressions;

using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Resman.Docbase
{
    /// <summary>
    /// filter for DataGrid objectList control.
    /// </summary>
    /// <remarks>
    /// work as an online filter
    /// </remarks>
    sealed class ObjectListFilter : BindableBase, IPurgeable
    {
        /// <summary>
        /// This is set only after Connect has attached the predicate, so Connect succeeds at most
        /// once.
        /// </summary>
        bool fConnected;
        DataGrid fObjectList;
        /// <summary>
        /// These are the keys read from each item's Data when matching text.
        /// </summary>
        IEnumerable<string> fPropNames;
        //
        string fSearchText;
        /// <summary>
        /// _UpdateRegex builds this only while UseRegex is on; it is null otherwise.
        /// </summary>
        Regex fRegex;
        bool fMatchCase;
        bool fExactMatch;
        bool fUseRegex;
        bool fDocOnly;

        //
        // IPurgeable members
        //
        public void Purge()
        {
            // Both detach steps need the grid, so they run before fObjectList is dropped, and the
            // handler is removed through the same descriptor it was added with.
            if (fObjectList != null)
            {
                var cv = _CollectionView;
                if (cv != null)
                {
                    cv.Filter = null;
                }
                var d = _ItemsSourcePropDesc;
                if (d != null)
                {
                    d.RemoveValueChanged(fObjectList, _OnItemsSourceChanged);
                }
                fObjectList = null;
            }
        }

        //
        // Properties
        //
        public string SearchText
        {
            get
            {
                return fSearchText;
            }
            set
            {
                if (fSearchText != value)
                {
                    fSearchText = value;
                    _Apply();
                }
            }
        }

        public bool MatchCase
        {
            // The options can only be written; any change reapplies the filter at once.
            set
            {
                if (fMatchCase != value)
                {
                    fMatchCase = value;
                    _Apply();
                }
            }
        }

        public bool ExactMatch
        {
            set
            {
                if (fExactMatch != value)
                {
                    fExactMatch = value;
                    _Apply();
                }
            }
        }

        public bool UseRegex
        {
            set
            {
                if (fUseRegex != value)
                {
                    fUseRegex = value;
                    _Apply();
                }
            }
        }

        public bool DocOnly
        {
            set
            {
                if (fDocOnly != value)
                {
                    fDocOnly = value;
                    _Apply();
                }
            }
        }

        //
        // Methods
        //
        public void SetUp(DataGrid objectList, IEnumerable<string> propNames)
        {
            fPropNames = propNames;
            fObjectList = objectList;
            // SetUp must run before Connect, which returns early while the grid is missing;
            // watching ItemsSource lets a later source swap reattach the filter.
            var d = _ItemsSourcePropDesc;
            if (d != null)
            {
                d.AddValueChanged(fObjectList, _OnItemsSourceChanged);
            }
        }

        public void Connect()
        {
            try
            {
                // Without an ItemsSource there is no view yet, so fConnected stays false and a
                // later Connect or the ItemsSource handler attaches the predicate; an exception
                // also leaves it false.
                if (fConnected || (fObjectList == null))
                {
                    return;
                }
                var cv = _CollectionView;
                if (cv == null)
                {
                    return;
                }
                cv.Filter = _Select;
                fConnected = true;
            }
            catch (Exception)
            {
            }
        }

        //
        // Internal methods
        //
        DependencyPropertyDescriptor _ItemsSourcePropDesc
        {
            get
            {
                return DependencyPropertyDescriptor.FromProperty(ItemsControl.ItemsSourceProperty, typeof(DataGrid));
            }
        }

        CollectionView _CollectionView
        {
            get
            {
                // This returns null while no grid or no source is set, and every caller treats
                // that as nothing to do.
                if ((fObjectList == null) || (fObjectList.ItemsSource == null))
                {
                    return null;
                }
                return CollectionViewSource.GetDefaultView(fObjectList.ItemsSource) as CollectionView;
            }
        }

        void _OnItemsSourceChanged(object sender, EventArgs e)
        {
            var cv = _CollectionView;
            if ((sender == fObjectList) && (cv != null))
            {
                // The field is set directly, so _Apply is skipped; assigning Filter on the new
                // view refreshes that view.
                fSearchText = string.Empty;
                OnPropertyChanged(() => SearchText);
                cv.Filter = _Select;
            }
        }

        void _UpdateRegex()
        {
            if (fUseRegex)
            {
                // WildcardToRegex turns the search text into a pattern, which is compiled
                // case-insensitive unless MatchCase is set.
                var p = fSearchText.WildcardToRegex();
                fRegex = fMatchCase ? new Regex(p) : new Regex(p, RegexOptions.IgnoreCase);
            }
            else
            {
                fRegex = null;
            }
        }

        bool _Select(object obj)
        {
            // The checks run in order: items that are not ObjectItem are hidden, then
            // non-documents when DocOnly is set. An empty search, an item without Data, or an
            // empty list of property names shows the item.
            var item = obj as ObjectItem;
            if (item == null)
            {
                return false;
            }
            if (fDocOnly && !item.IsDocument)
            {
                return false;
            }
            if (!fSearchText.HasValue())
            {
                return true;
            }
            if (item.Data == null)
            {
                return true;
            }
            // Missing properties read as empty strings, and an item shows if any property matches.
            // Example: the search "rep" with no options matches "Report.doc" through
            // ContainsIgnoreCase.
            var propValues = fPropNames.Select(name => item.Data.SafeGet(name, string.Empty));
            if (propValues.IsEmpty())
            {
                return true;
            }
            var match = false;
            // If regex mode is on but no regex has been built, plain text matching is used
            // instead.
            if (fUseRegex && (fRegex != null))
            {
                match = propValues.Any(s => fRegex.IsMatch(s));
            }
            else
            {
                match = propValues.Any(s => _Match(s, fSearchText));
            }
            return match;
        }

        void _Apply()
        {
            // The regex is rebuilt before Refresh, because Refresh reruns _Select, which uses it.
            _UpdateRegex();
            var cv = _CollectionView;
            if (cv != null)
            {
                cv.Refresh();
            }
        }

        bool _Match(string source, string target)
        {
            // There are four modes: exact match or substring match, each either case-sensitive or
            // not.
            if (!fMatchCase)
            {
                return fExactMatch ? source.MatchIgnoreCase(target) :
                                     source.ContainsIgnoreCase(target);
            }
            else
            {
                return fExactMatch ? source.Match(target) :
                                     source.Contains(target);
            }
        }
    }
}
