using System;
using System.Collections.Generic;

using DalveRo.DS.Common;
using DalveRo.DS.Common.Packages;
using DalveRo.DS.Pages;
using DalveRo.Kit;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Property
{
    /// <summary> View model of property view </summary>
    internal sealed class PropertyViewModel
        : BindableBase, IClosable, IPurgeable
    {
        #region Constructors

        /// <summary> Initializes a new instance of <see cref="PropertyViewModel"/> class </summary>
        /// <param name="nls"> XML UI metalanguage </param>
        /// <param name="propertyPage"> Property editing page </param>
        /// <param name="progressPage"> Progress page </param>
        /// <param name="errorPage"> Error page </param>
        public PropertyViewModel(INls nls,
            IView<PropertyPageModel> propertyPage,
            IView<ProgressPageModel> progressPage,
            IView<ErrorPageModel> errorPage)
        {
            fPropertyPage = propertyPage;
            fProgressPage = progressPage;
            fErrorPage = errorPage;
            _Initialize(nls);
        }

        #endregion

        #region IClosable Methods

        /// <override />
        public event EventHandler RequestClose;

        /// <summary> Raises requesting close event </summary>
        public void RaiseRequestClose()
        {
            RequestClose?.Invoke(this, EventArgs.Empty);
        }

        /// <override />
        public void Close()
        {
            // Closing purges everything, so no page model is usable afterwards.
            Purge();
        }
        #endregion

        #region IPurgeable

        /// <override />
        public void Purge()
        {
            if (fPropertyPage != null)
            {
                // Only the property page model holds resources to release; the other pages are
                // just dropped.
                PropertyPageModel.Purge();
                fPropertyPage = null;
            }
            fProgressPage = null;
            fErrorPage = null;
            fCurrentPage = null;
            Package = null;
        }
        #endregion

        #region Public Properties

        /// <summary> Title of the property view </summary>
        public string Title { get; private set; }

        /// <summary>
        /// Property dialog displays 3 pages: 1) Property edit page,
        /// 2) A page indicates queries/updates are ongoing, 3) Error page
        /// </summary>
        public object ContentPage
        {
            get { return fCurrentPage; }
            set
            {
                if (SetProperty(ref fCurrentPage, value))
                {
                    OnPropertyChanged(() => this.ContentPage);
                }
            }
        }

        /// <summary> Package specific </summary>
        public PropertiesPackage Package { get; private set; }

        /// <summary> Page model of property page </summary>
        public PropertyPageModel PropertyPageModel => fPropertyPage.ViewModel;

        /// <summary> Page model of progress page </summary>
        public ProgressPageModel ProgressPageModel => fProgressPage.ViewModel;

        /// <summary> Page model of error page </summary>
        public ErrorPageModel ErrorPageModel => fErrorPage.ViewModel;

        #endregion

        #region Public Methods

        /// <summary> Initializes the model </summary>
        /// <param name="pkg"> Package associated to the model  </param>
        /// <param name="update"> Function to be called with the changes </param>
        public void Initialize(PropertiesPackage pkg, Action<IEnumerable<KeyValue>> update)
        {
            Package = pkg;
            fPropertyPage.ViewModel.Initialize(pkg, update);
        }

        /// <summary> Starts saga with property page </summary>
        /// <param name="items"> Property items to configurate the page </param>
        public void ShowPropertyPage(IEnumerable<PropertyItem> items)
        {
            // Null items switch pages without rebuilding the list.
            if (items != null)
            {
                PropertyPageModel.Setup(items);
            }
            ContentPage = fPropertyPage;
        }

        /// <summary> Starts saga with progress page </summary>
        /// <param name="message"> Progress message indicating work is ongoing </param>
        public void ShowProgressPage(string message)
        {
            // The message is reset before switching so the page never shows stale text.
            ProgressPageModel.Reset(message);
            ContentPage = fProgressPage;
        }

        /// <summary> Starts saga with error page </summary>
        public void ShowErrorPage()
        {
            ContentPage = fErrorPage;
        }

        #endregion

        private void _Initialize(INls nls)
        {
            Title = nls["Property_Title"];
        }
        #region Private Data Members

        private IView<PropertyPageModel> fPropertyPage;
        private IView<ProgressPageModel> fProgressPage;
        private IView<ErrorPageModel> fErrorPage;
        private object fCurrentPage;

        #endregion
    }
}
