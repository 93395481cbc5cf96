/*
 * Supplies Json.NET converters that let deserialization create the concrete TemplateItem and
 * SearchResultId classes wherever the domain interfaces ITemplateItem and ISearchResultId appear.
 */
using Newtonsoft.Json;
using DalveRo.Library.Json;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Domain.Template;
using DalveRo.SP.Domain.Template.Core;

namespace DalveRo.SP.Domain {
    internal class DomainFacade : IDomainFacade {

        #region IDomainFacade Members

        public JsonConverter[] JsonConverters {
            // A new array is built on every read, so a caller that changes it affects no other
            // caller.
            get { return new JsonConverter[] {new JsonCreationConverter<ITemplateItem, TemplateItem>(),
                                              new JsonCreationConverter<ISearchResultId, SearchResultId>() }; }
        }

        #endregion
    }
}
