using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.SP.Common.Profile;
using DalveRo.SP.Data.Core;

namespace DalveRo.SP.Data.Profile
{
    /// <summary>
    /// Represents a SharePoint Fetch Profile.
    /// </summary>
    internal sealed class SpFetchProfile : SpProfileBase, IFetchProfile
    {
        ///////////////////////////////
        #region Constructor

        /// <summary>
        /// Constructs a new instance of SpFetchProfile
        /// </summary>
        /// <param name="name">The profile name.</param>
        public SpFetchProfile(string name)
            : base(name)
        {}

        #endregion

        ///////////////////////////////
        #region Properties

        /// <summary>
        /// Gets the CAML fetch query XML.
        /// </summary>
        public string QueryXml { get; private set; }

        #endregion

        ///////////////////////////////
        #region Public methods

        /// <summary>
        /// Query list item by id from the underlying data source.
        /// </summary>
        /// <param name="id">The list item ID</param>
        /// <returns>Caml query xml</returns>
        public string ListItemQueryXml(Guid id)
        {
            // The template is built by _CreateQueryXml; calling this before it leaves the template
            // null and string.Format throws ArgumentNullException.
            return string.Format(_ListQueryXmlTemplate, id);
        }

        /// <summary>
        /// Query list item by name from the underlying data source.
        /// </summary>
        /// <param name="name">The file name contained by list item</param>
        /// <returns>Caml query xml</returns>
        public string ListItemQueryXml(string name)
        {
            // The name is XML-escaped before it is substituted into the CAML text; the template
            // must be built by _CreateQueryXml first.
            return string.Format(_ListQueryByNameXmlTemplate, System.Security.SecurityElement.Escape(name));
        }

        /// <summary>
        /// Create the View Fetch Camel Query and cache its element names. 
        /// </summary>
        /// <param name="fieldNames">The field names to fetch.</param>
        /// <param name="viewQuery">The view query xml.</param>
        public void _CreateQueryXml(IEnumerable<string> fieldNames, string viewQuery)
        {
            // The field names are materialized once so the view query and both templates use the
            // same list, even if the source is a lazy or one-shot sequence.
            FieldNames = fieldNames.ToArray();
            QueryXml   = SpCamlFactory.CreateViewFetchXml(FieldNames, viewQuery);
            // Both single-item templates share the view's field list, so an item fetched by id or
            // name carries the same fields as a view row.
            _ListQueryXmlTemplate       = SpCamlFactory.CreateListItemFetchXmlTemplate(FieldNames);
            _ListQueryByNameXmlTemplate = SpCamlFactory.CreateListItemFetchByNameXmlTemplate(FieldNames);
        }

        #endregion

        ///////////////////////////////
        #region Private properties

        private string _ListQueryXmlTemplate { get; set; }
        /// <summary>
        /// Holds a format string with one placeholder for the file name; it is null until
        /// _CreateQueryXml runs.
        /// </summary>
        private string _ListQueryByNameXmlTemplate { get; set; }

        #endregion
    }
}
