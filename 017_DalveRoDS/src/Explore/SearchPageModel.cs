using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using DalveRo.DS.Common;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Explore
{
    /// <summary>
    /// The explore dialog's first page: the search text and the folders it searches in. The
    /// sources are edited on the browser page.
    /// </summary>
    internal sealed class SearchPageModel : BindableBase, IPurgeable
    {
        private Action<string, IEnumerable<string>> fSearch;
        private string fText;

        public SearchPageModel(INls nls)
        {
            Func<string, string> t = name => nls["Explore_" + name];
            Nls = new
            {
                Text = t("lblText"),
                Sources = t("lblSources"),
                EditSources = t("btnEditSources"),
                Search = t("btnSearch"),
                Close = t("btnClose")
            };
            Sources = new ObservableCollection<string>();
            SearchCommand = new DelegateCommand(_Search);
        }

        public void Purge()
        {
            fSearch = null;
        }

        public object Nls { get; }

        public string Text
        {
            get { return fText; }
            set { SetProperty(ref fText, value); }
        }

        public ObservableCollection<string> Sources { get; }

        public ICommand SearchCommand { get; }
        public ICommand EditSourcesCommand { get; private set; }
        public ICommand CloseCommand { get; private set; }

        /// <summary>
        /// The folder the command came from is the first source; none means the whole repository.
        /// </summary>
        public void Initialize(string fromWhere, Action<string, IEnumerable<string>> search, Action editSources, Action close)
        {
            fSearch = search;
            if (fromWhere.HasValue()) Sources.Add(fromWhere);
            EditSourcesCommand = new DelegateCommand(editSources);
            CloseCommand = new DelegateCommand(close);
            OnAllPropertiesChanged();
        }

        public void SetSources(IEnumerable<string> sources)
        {
            Sources.ReplaceRange(sources);
        }

        /// <summary>
        /// Empty text searches nothing.
        /// </summary>
        private void _Search()
        {
            if (fText.HasValue()) fSearch?.Invoke(fText, Sources);
        }
    }
}
