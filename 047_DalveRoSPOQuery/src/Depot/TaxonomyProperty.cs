/*
 * Holds a taxonomy field value as ITaxTerm lists, a current one and a staged one for pending
 * changes. The base Property drives a cycle. _UpdateCore stages a new value and sets Updated.
 * _UpdateTaxonomyCore writes the staged terms to a ListItem. _CommitCore makes the staged terms
 * current and rebuilds ValueKeys and DisplayValue. _LogCore reports the current display against
 * the staged names.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint.Client;
using DalveRo.Log;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain.Metadata;
using DalveRo.SPO.SharePoint;
using FieldType = DalveRo.SPO.Domain.Metadata.FieldType;

using static System.String;
using static System.Array;
using static DalveRo.Kit.Extensions.EnumerableExtensions;

namespace DalveRo.SPO.Query.Depot
{
    // Repr. multi-field value
    sealed class TaxonomyProperty : Property, IProperty
    {
        private IEnumerable<ITaxTerm> fValues;
        private IEnumerable<ITaxTerm> fNewValues;

        public TaxonomyProperty(
            IEnumerable<ITaxTerm> terms, IField field) 
            : base(field)
        {
            // A null term list becomes an empty one, so a new property has no value keys.
            fValues     = terms ?? Empty<ITaxTerm>();
            BaseType    = FieldType.TaxonomyFieldType;
            Multiple    = field.Multiple;
            _Setup();
        }

        private void _Setup()
        {
            if (fValues == null)
                ValueKeys = Empty<string>();
            else
                ValueKeys = fValues
                                .Select(v => v.Id.ToString())
                                .ToArray();
            // Names are joined with semicolons; for example, terms Red and Blue display as
            // Red;Blue.
            DisplayValue = fValues?.Select(v => v.Name)
                                   .JoinAll(";");
        }

        // value is IEnumerable-ITaxTerm
        private protected override void _UpdateCore(object value)
        {
            // A null value, or one that is neither a term list nor a single term, leaves the
            // staged terms unchanged.
            if (value == null)
                return;

            var termList = value as IEnumerable<ITaxTerm>;
            if (termList != null)
            {
                fNewValues = termList.ToArray();
                var old = fValues ?? Empty<ITaxTerm>();

                // DeepEquals compares the old and new term lists, so an equal list leaves Updated
                // false.
                Updated = !old.DeepEquals(fNewValues);
            }
            else
            {
                var term = value as ITaxTerm;
                if (term != null)
                {
                    fNewValues = new [] {term};
                    Updated = fValues == null
                              || !fValues.DeepEquals(fNewValues);
                }
            }
        }

        private protected override void _UpdateTaxonomyCore(ListItem listItem) 
        {
            // With nothing staged, the field is cleared instead of written.
            if (fNewValues == null)
            {
                listItem[InternalName] = null;
                return;
            }

            var ctx = listItem.Context as ClientContext;
            ctx.SetTaxonomyFieldValue(listItem, InternalName, fNewValues.ToArray());
        }

        private protected override void _CommitCore()
        {
            // The staged terms become current, and keys and display are rebuilt from them.
            fValues    = fNewValues;
            fNewValues = null;
            _Setup();
        }

        private protected override void _LogCore(IXLogger2 logger)
        {
            var names = fNewValues
                            ?.Select(v => v.Name)
                            .ToArray();

            var valueStr = names.JoinAll(";");
            logger.Info($"{DisplayName}: {DisplayValue} => {valueStr}");
        }
    }
}
