/*
 * Holds the dialog state. Initialize turns the semicolon-separated paths into PathItems, all
 * checked, and copies five labels into Nls for the view to bind. Result joins the paths still
 * checked. Initialize must run before Result, SelectAll or UnselectAll, since they read fPaths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.Workbench
{
    class SelectPathsViewModel : BindableBase
    {
        public SelectPathsViewModel()
        { 
        }

        public void Initialize(string paths, dynamic nls)
        {
            // Every field becomes an item, including empty ones. For example, "C:\a;;C:\b" yields
            // three items, the middle with an empty path.
            Paths = paths.Split(new[] { ';' }).Select(path => new PathItem(path)).ToList();
            // The labels are read from the late-bound nls here, so a member it lacks throws at
            // this point rather than later in the view.
            Nls = new
            {
                    title = nls.title,
                    selectAll = nls.selectAll,
                    unselectAll = nls.unselectAll,
                    ok = nls.ok,
                    cancel = nls.cancel
            };
        }

        public IEnumerable<PathItem> Paths
        {
            get { return fPaths; }
            private set
            {
                fPaths = value;
                OnPropertyChanged(() => Paths);
            }
        }
        private IEnumerable<PathItem> fPaths;

        public dynamic Nls
        {
            get { return fNls;}
            private set
            {
                fNls = value;
                OnPropertyChanged(() => Nls);
            }
        }

        private dynamic fNls;

        /// <summary>
        /// Recomputed on each read in list order. For example, items C:\a (checked) and C:\b
        /// (unchecked) give "C:\a", and nothing checked gives an empty string.
        /// </summary>
        public string Result
        {
            get
            {
                var results = fPaths.Where(item => item.IsSelected).Select(item => item.Path).ToArray();
                return string.Join(";", results);
            }
        }

        public void SelectAll()
        {
            foreach (var path in fPaths)
            {
                path.IsSelected = true;
            }
        }

        public void UnselectAll()
        {
            foreach (var path in fPaths)
            {
                path.IsSelected = false;
            }
        }
    }
}
