/*
 * Page model listing the cached list schemes of a ManageSchemesPackage, with update and cancel
 * commands. Lists returns null and the commands stay null until Initialize supplies the package
 * and actions. Purge clears the commands and then calls Nullify.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Domain.Scheme;

namespace DalveRo.SPO.App.View.Scheme
{
    internal sealed class ListSchemesPageModel : BindableBase, IPurgeable
    {
        private ManageSchemesPackage fPackage;

        public ListSchemesPageModel(INls nls)
        {
            Nls = nls.Create("Scheme");
        }

        #region IPurgeable members

        public void Purge()
        {
            UpdateCommand = CancelCommand = null;
            this.Nullify();
        }

        #endregion

        #region Public properties

        public object Nls { get; set; }
        /// <summary>
        /// The site's lists whose schemes are cached, as the package holds them.
        /// </summary>
        public IEnumerable<object> Lists => fPackage?.ListSchemesData;
        /// <summary>
        /// Both commands wrap actions supplied by the caller of Initialize, and they run those
        /// actions without any check of their own.
        /// </summary>
        public ICommand UpdateCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Each call replaces the package and builds new commands. No change notification is raised
        /// here.
        /// </summary>
        public void Initialize(ManageSchemesPackage pkg, Action update, Action cancel)
        {
            fPackage = pkg;
            UpdateCommand = new DelegateCommand(update);
            CancelCommand = new DelegateCommand(cancel);
        }

        #endregion
    }
}
