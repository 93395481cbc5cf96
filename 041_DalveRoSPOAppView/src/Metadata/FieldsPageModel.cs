/*
 * Thin page model around a SelectFieldsViewModel. It exposes that view model as Content, forwards
 * a write-only Nls to it, and passes both Initialize overloads straight through. Purge purges the
 * wrapped view model before calling Nullify.
 */
using System;
using System.Collections.Generic;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Domain.Fields;
using DalveRo.SPO.Domain.Metadata;
using DalveRo.SPO.View.Fields;

namespace DalveRo.SPO.App.View.Metadata
{
    internal sealed class FieldsPageModel : BindableBase, IPurgeable
    {
        private SelectFieldsViewModel fFieldsView;

        public FieldsPageModel(SelectFieldsViewModel fieldsView)
        {
            this.fFieldsView = fieldsView;
        }

        #region IPurgeable members

        public void Purge()
        {
            fFieldsView?.Purge();
            this.Nullify();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Write-only. The value is stored on the wrapped view model, not here, so it must be set
        /// while that view model is present.
        /// </summary>
        public object Nls { set { fFieldsView.Nls = value; } }
        public object Content => fFieldsView;

        #endregion

        #region Public methods

        /// <summary>
        /// The list id, the fields and the select callback all go unchanged to the wrapped view
        /// model.
        /// </summary>
        public void Initialize(string listId, IEnumerable<IField> fields, Action<string, IEnumerable<QueryField>, IEnumerable<QueryField>> select)
        {
            fFieldsView.Initialize(listId, fields, select);
        }

        public void Initialize(IEnumerable<QueryField> commonFields, IEnumerable<QueryField> listFields)
        {
            fFieldsView.Initialize(commonFields, listFields);
        }
        #endregion
    }
}
