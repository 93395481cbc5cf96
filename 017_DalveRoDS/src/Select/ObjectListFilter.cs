/*
 * Filters the rows of a DataGrid by a search text matched against chosen data properties of each
 * ObjectItem, with options for case, exact match, wildcard patterns and documents only. Connect
 * attaches _Select as the predicate of the grid's default collection view and watches ItemsSource
 * so that a replaced source gets the predicate again. Each option setter stores its value only
 * when it changes, then calls _Apply, which rebuilds the regex and refreshes the view. Purge
 * undoes what Connect did, and a null grid field marks the filter as disconnected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Data;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Select
{
    internal sealed class ObjectListFilter : BindableBase, IPurgeable
    {
        public ObjectListFilter()
        {
        }


        /// <summary>
        /// Removes the predicate from the current view and unsubscribes the ItemsSource watcher
        /// with the same descriptor and handler pair that Connect added, so the grid keeps no
        /// reference back to this filter.
        /// </summary>
        public void Purge()
        {
            if (fObjectList != null)
            {
                CollectionView view = _CollectionView;
                if (view != null)
                {
                    view.Filter = null;
                }

                DependencyPropertyDescriptor pdesc = _ItemsSourcePropDesc;
                if (pdesc != null)
                {
                    pdesc.RemoveValueChanged(fObjectList, _OnItemsSourceChanged);
                }
                fObjectList = null;
            }
        }


        public string SearchText
        {
            get { return fSearchText; }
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
            set
            {
                if ( fMatchCase != value)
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
                if ( fExactMatch != value)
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
                if ( fUseRegex != value)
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
                if ( fDocOnly != value)
                {
                    fDocOnly = value;
                    _Apply();
                }
            }
        }


        /// <summary>
        /// Stores the property names before attaching the predicate, because the view may call
        /// _Select as soon as Filter is set and _Select reads fPropNames.
        /// </summary>
        public void Connect(DataGrid objectList, IEnumerable<string> propNames)
        {
            fPropNames = propNames;
            fObjectList = objectList;
            _CollectionView.Filter = _Select;
            DependencyPropertyDescriptor pdesc = _ItemsSourcePropDesc;
            if (pdesc != null)
            {
                pdesc.AddValueChanged(fObjectList, _OnItemsSourceChanged);
            }
        }


        /// <summary>
        /// Connect and Purge both use this descriptor, so adding and removing the ItemsSource
        /// handler are done the same way.
        /// </summary>
        private DependencyPropertyDescriptor _ItemsSourcePropDesc
        {
            get
            {
                return DependencyPropertyDescriptor.FromProperty(ItemsControl.ItemsSourceProperty, typeof(DataGrid));
            }
        }


        /// <summary>
        /// Returns the default view of the grid's current ItemsSource, which is the view the grid
        /// displays, or null while no grid is connected.
        /// </summary>
        private CollectionView _CollectionView
        {
            get 
            {
                if (fObjectList == null)
                {
                    return null;
                }
                
                return (CollectionView)CollectionViewSource.GetDefaultView(fObjectList.ItemsSource);
            }
        }


        /// <summary>
        /// A new ItemsSource brings its own default view with no predicate, so the predicate is set
        /// again here. The search text is cleared through the field, which skips _Apply, and
        /// PropertyChanged is raised so a bound search box also empties.
        /// </summary>
        private void _OnItemsSourceChanged(object sender, EventArgs e)
        {
            CollectionView cv = _CollectionView;
            if (sender == fObjectList && cv != null)
            {
                // ^return to non-search view
                fSearchText = string.Empty;
                OnPropertyChanged(() => SearchText);

                cv.Filter = _Select;
            }
        }


        /// <summary>
        /// With UseRegex on, the search text is treated as a wildcard pattern and converted to a
        /// regex, and MatchCase decides whether RegexOptions.IgnoreCase is added. The regex is
        /// rebuilt on every option change, so _Select never reads a stale pattern.
        /// </summary>
        private void _UpdateRegex()
        {
            if (fUseRegex)
            {
                string wrx = fSearchText.WildcardToRegex();
                fRegex = fMatchCase ? new Regex(wrx) : new Regex(wrx, RegexOptions.IgnoreCase);
            }
            else
            {
                fRegex = null;
            }
        }


        /// <summary>
        /// Rows are tested in this order: document-only restriction, then no search text (show
        /// all), no data (show), no property names (show), and last whether any property value
        /// matches. Example: names {"object_name","title"}, search "rep", no case, not exact; a
        /// title of "Report" passes ContainsIgnoreCase, so the row is shown.
        /// </summary>
        private bool _Select(object obj)
        {
            var item = obj as ObjectItem;
            if (obj == null)
            {
                return false;
            }

            if (fDocOnly && (item.IsDocument == false))
            {
                return false;
            }

            if (fSearchText.HasValue() == false)
            {
                return true;
            }

            var data = item.Data;
            if (data == null)
            {
                return true;
            }

            // The query is lazy, so each value is read from data only when IsEmpty or Any
            // enumerates it, and Any stops at the first matching property.
            IEnumerable<string> vals = from name in fPropNames
                                       select data.SafeGet(name, string.Empty);
            if (vals.IsEmpty())
            {
                return true;
            }

            bool select = false;
            if (fUseRegex && (fRegex != null))
            {
                select = vals.Any(s => fRegex.IsMatch(s));
            }
            else
            {
                select = vals.Any(s => _Match(s, fSearchText));
            }

            return select;
        }


        /// <summary>
        /// Called after any option or search change; without a Refresh the view would keep showing
        /// rows filtered by the old settings.
        /// </summary>
        private void _Apply()
        {
            _UpdateRegex();
            var cv = _CollectionView;
            if (cv != null)
            {
                cv.Refresh();
            }
        }


        /// <summary>
        /// Picks one of four comparisons from the two flags: case-insensitive or case-sensitive,
        /// each either whole-value or substring.
        /// </summary>
        private bool _Match(string source, string target)
        {
            if (fMatchCase == false)
            {
                return fExactMatch ? source.MatchIgnoreCase(target) : source.ContainsIgnoreCase(target);
            }

            return fExactMatch ? source.Match(target) : source.Contains(target);
        }


        private DataGrid fObjectList;
        private IEnumerable<string> fPropNames;
        private string fSearchText;
        private Regex fRegex;
        private bool fMatchCase;
        private bool fExactMatch;
        private bool fUseRegex;
        private bool fDocOnly;
    }
}
