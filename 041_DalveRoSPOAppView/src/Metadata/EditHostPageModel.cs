/*
 * Hosts the metadata edit page and the term set page, showing one at a time through
 * EditPageVisible. The select-terms command hides the edit page and initializes the term set page
 * with the chosen taxonomy item and ShowEditPage as its callback, so that page can switch back.
 * Purge purges the pub/sub and both pages, then drops the references.
 */
using System.Windows.Input;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.SPO.App.View.Metadata
{
    internal sealed class EditHostPageModel : BindableBase, IPurgeable
    {
        private IPubSub fPubSub;
        private bool fEditPageVisible = true;

        public EditHostPageModel(IPubSub pubsub, EditPageModel editPage, TermSetPageModel termsetPage)
        {
            fPubSub = pubsub;
            EditPage = editPage;
            TermSetPage = termsetPage;
        }

        #region IPurgeable members

        public void Purge()
        {
            fPubSub?.Purge();
            EditPage?.Purge();
            TermSetPage?.Purge();

            fPubSub = null;
            EditPage = null;
            TermSetPage = null;
        }

        #endregion

        #region Public properties

        public EditPageModel EditPage { get; private set; }
        public TermSetPageModel TermSetPage { get; private set; }

        public bool EditPageVisible
        {
            get
            {
                return fEditPageVisible;
            }
            set
            {
                if (SetProperty(ref fEditPageVisible, value, nameof(EditPageVisible)))
                {
                    OnPropertyChanged(nameof(EditPageVisible));
                    // EditPage and TermSetPage are re-announced as well, so bindings that depend
                    // on them refresh on each switch.
                    OnPropertyChanged(nameof(EditPage));
                    OnPropertyChanged(nameof(TermSetPage));
                }
            }
        }

        /// <summary>
        /// A new command instance is created on every read of this property.
        /// </summary>
        public ICommand SelectTermsCommand =>
            new DelegateCommand<TaxonomyPropertyItem>(_SelectTerms);

        #endregion

        #region Public methods

        public void ShowEditPage()
        {
            EditPageVisible = true;
        }

        public void ShowTermSetPage()
        {
            EditPageVisible = false;
        }

        #endregion
        #region Private methods

        private void _SelectTerms(TaxonomyPropertyItem item)
        {
            EditPageVisible = false;
            // The edit page is hidden before the term set page is set up. ShowEditPage is passed
            // as the way back.
            TermSetPage.Initialize(item, ShowEditPage);
        }

        #endregion
    }
}
