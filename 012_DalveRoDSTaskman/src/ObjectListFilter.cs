/*
 * Filters the rows of a WPF DataGrid by free text. Connect installs _Select as the filter of the
 * default collection view behind the grid's ItemsSource, and it watches ItemsSource so that a new
 * source gets the filter too; Purge undoes both. Each option setter stores its value only when it
 * changes, then rebuilds the regex and refreshes the view. A row passes when any of the configured
 * property values matches the search text, either by plain comparison or by a wildcard pattern
 * turned into a regex.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Data;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Taskman
{
    internal sealed class ObjectListFilter : BindableBase, DalveRo.Kit.IPurgeable
    {
        private DataGrid fObjectList;
        private IEnumerable<string> fPropNames;
        private string fSearchText;
        private Regex fRegex;

        private bool fMatchCase;
        private bool fExactMatch;
        private bool fUseRegex;
        private bool fDocOnly;

        public ObjectListFilter() { }

        /// <summary>
        /// The descriptor keeps the handler registered until RemoveValueChanged is called, so Purge
        /// is what detaches the filter from the grid. A second call finds fObjectList null and does
        /// nothing.
        /// </summary>
        public void Purge()
        {
            if (fObjectList != null)
            {
                var cv = _CollectionView;
                
                if (cv != null)
                {
                    cv.Filter = null;
                }

                var pd = _ItemsSourcePropDesc;
                
                if (pd != null)
                {
                    pd.RemoveValueChanged(fObjectList, _OnItemsSourceChanged);
                }

                fObjectList = null;
            }
        }

        public string SearchText
        {
            get => fSearchText;
            set
            {
                if (fSearchText != value)
                {
                    fSearchText = value;
                    _Apply();
                }
            }
        }

        /// <summary>
        /// The option properties are write-only: their values live only in the fields, where
        /// _UpdateRegex, _Select and _Match read them.
        /// </summary>
        public bool MatchCase
        {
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

        // Methods

        public void Connect(DataGrid objectList, IEnumerable<string> propNames)
        {
            fPropNames = propNames;
            fObjectList = objectList;

            // The view is looked up from the grid's current ItemsSource, so the filter covers that
            // source only; later sources are handled in _OnItemsSourceChanged.
            _CollectionView.Filter = _Select;

            var pd = _ItemsSourcePropDesc;
            
            if (pd != null)
            {
                pd.AddValueChanged(fObjectList, _OnItemsSourceChanged);
            }
        }

        private DependencyPropertyDescriptor _ItemsSourcePropDesc
            => DependencyPropertyDescriptor.FromProperty(ItemsControl.ItemsSourceProperty, typeof(DataGrid));

        private CollectionView _CollectionView
            => fObjectList == null ? null : (CollectionView)CollectionViewSource.GetDefaultView(fObjectList.ItemsSource);

        private void _OnItemsSourceChanged(object sender, EventArgs e)
        {
            var cv = _CollectionView;

            if (sender == fObjectList && cv != null)
            {
                // A new ItemsSource comes with its own default view and no filter, so the filter
                // is attached again. The search text is cleared through the field, which skips
                // _Apply, so bindings are told of the change by hand.
                fSearchText = string.Empty;

                OnPropertyChanged(() => SearchText);

                cv.Filter = _Select;
            }
        }

        private void _UpdateRegex()
        {
            if (fUseRegex)
            {
                var pattern = fSearchText.WildcardToRegex();
                
                // The regex is rebuilt on every text or option change. Without UseRegex it is
                // dropped, and _Select falls back to _Match.
                fRegex = fMatchCase 
                    ? new Regex(pattern)
                    : new Regex(pattern, RegexOptions.IgnoreCase);
            }
            else
            {
                fRegex = null;
            }
        }

        private bool _Select(object obj)
        {
            var ri = obj as ResultItem;

            if (ri == null)
            {
                return false;
            }

            // A row is accepted without checking when the search text has no value, when the row
            // has no data, or when there are no property names to look at.
            if (!fSearchText.HasValue())
            {
                return true;
            }

            var data = ri.Object?.Data;

            if (data == null)
            {
                return true;
            }

            // A value that is not a string becomes null through the cast and is skipped by the
            // checks below; a missing property gives an empty string.
            var values = fPropNames.Select(name => data.SafeGet(name, string.Empty) as string);
            
            if (values.IsEmpty())
            {
                return true;
            }

            bool ok = false;
            
            if (fUseRegex && fRegex != null)
            {
                ok = values.Any(s => s != null && fRegex.IsMatch(s));
            }
            else
            {
                // Example: with MatchCase and ExactMatch off, the search text "abc" accepts a row
                // whose value is "xABCy", through ContainsIgnoreCase.
                ok = values.Any(s => s != null && _Match(s, fSearchText));
            }

            return ok;
        }

        private void _Apply()
        {
            _UpdateRegex();

            (_CollectionView)?.Refresh();
        }

        /// <summary>
        /// ExactMatch affects only this non-regex path, and MatchCase picks between the
        /// case-sensitive and the case-ignoring variant.
        /// </summary>
        private bool _Match(string source, string target)
        {
            if (fMatchCase)
            {
                return fExactMatch ? source.Match(target) : source.Contains(target);
            }
            else
            {
                return fExactMatch ? source.MatchIgnoreCase(target) : source.ContainsIgnoreCase(target);
            }
        }
   }
}
