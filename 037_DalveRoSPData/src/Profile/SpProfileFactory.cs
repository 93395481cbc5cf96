/*
 * Builds fetch, display and fields profiles from SharePoint client objects. Fetch and display
 * profiles both start from a view: its title names the profile, its DefaultView flag sets
 * IsDefault, and its field list is loaded from the server first if it is not already present. The
 * fetch profile merges the view's fields with built-in fetch fields into CAML. The display profile
 * keeps only the view's fields and adds sort rules parsed from the view query.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Microsoft.SharePoint.Client;
using DalveRo.Library.Extension;
using DalveRo.Library.Log;
using DalveRo.Library.Profile;
using DalveRo.Library.Profile.Core;
using DalveRo.SP.Data.Internal;
using DalveRo.SP.Common.Profile;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Data.Profile
{
    /// <summary>
    /// Presents a SharePoint profile factory.
    /// </summary>
    internal sealed class SpProfileFactory : ISpProfileFactory
    {
        ////////////////////////////
        #region Private fields

        private readonly IXLogger _logger = null;
        private readonly ISpUserProfileProvider _userProfileProvider = null;

        #endregion
        
        ////////////////////////////
        #region Constructor
        
        /// <summary>
        /// Creates an instance of SpProfileFactory
        /// </summary>
        /// <param name="logger">The logger instance</param>
        /// <param name="userProfileProvider">The user provided profile provider</param>
        public SpProfileFactory(IXLogger logger, ISpUserProfileProvider userProfileProvider)
        {
            _logger = logger;
            _userProfileProvider = userProfileProvider;
        }

        #endregion
        
        ////////////////////////////
        #region Public methods

        /// <summary>
        /// Creates a fetch profile by using a SharePoint view
        /// </summary>
        /// <param name="view">The SharePoint view</param>
        /// <returns>The fetch profile with fields name and the view camel query xml</returns>
        public IFetchProfile CreateFetchProfile(View view)
        {
            var profile = new SpFetchProfile(view.Title) { IsDefault = view.DefaultView };

            // This must run before ViewFields is read, because the client library throws when code
            // reads a property that was never loaded.
            QueryViewFieldNames(view);

            var viewFieldNames = view.ViewFields.ToArray();
            // Built-in fetch fields are added so the query retrieves them even when the view
            // leaves them out, and a name found in both lists appears once.
            var allFieldNames = viewFieldNames.Union(SpCaml.BuildInFetchFieldNames).Distinct();
            // Builds the query XML and the item templates that ListItemQueryXml formats, so those
            // calls work only after this one.
            profile._CreateQueryXml(allFieldNames, view.ViewQuery);
            return profile;
        }

        /// <summary>
        /// Creates a display profile by using a SharePoint view
        /// </summary>
        /// <param name="view">The SharePoint view</param>
        /// <returns>The display profile with fields name and the defined orders</returns>
        public IDisplayProfile CreateDisplayProfile(View view)
        {
            var profile = new SpDisplayProfile(view.Title) { IsDefault = view.DefaultView };
            
            QueryViewFieldNames(view);

            // Unlike the fetch profile, no built-in fields are added here, so the display profile
            // lists exactly the view's fields.
            profile.FieldNames = view.ViewFields.ToArray();
            profile.OrderProfile = CreateOrderProfile(view);
            return profile;
        }

        /// <summary>
        /// Creates a fields profile by using a SharePoint fields collection
        /// </summary>
        /// <param name="fields">The SharePoint field collection</param>
        /// <returns>IFieldsProfile instance</returns>
        public IFieldsProfile CreateFieldsProfile(FieldCollection fields)
        {
            var profile = new FieldsProfile();
            foreach (var field in fields)
            {
                profile.AddField(    field.InternalName, SpFieldTypeMapper.Convert(field.FieldTypeKind),       field.Title)
                    .MarkHidden(     field.Hidden)
                    .MarkRequired(   field.Required)
                    .MarkReadOnly(   field.ReadOnlyField)
                    .MarkFilterable( field.Filterable)
                    .SetDefault(     field.DefaultValue);
            }
            return profile;
        }

        #endregion

        ////////////////////////////
        #region Private methods

        private static void QueryViewFieldNames(View view)
        {
            // Skips the server round trip when ViewFields is already loaded, so creating both
            // profiles from one view queries it only once.
            if (view.IsObjectPropertyInstantiated("ViewFields"))
                return;

            var context = view.Context;
            context.Load(view.ViewFields);
            context.ExecuteQuery();
        }

        private IFieldsOrderProfile CreateOrderProfile(View view)
        {
            var profile = new FieldsOrderProfile();
            
            try
            {
                // ViewQuery can hold sibling elements such as Where followed by OrderBy, which do
                // not form a single-rooted document, so the text is wrapped in a Root element
                // before parsing.
                var parentXml = "<Root>" + view.ViewQuery + "</Root>";
                // Only FieldRef elements directly under a top-level OrderBy are read. For example,
                // a FieldRef with Name Modified and Ascending FALSE adds one descending rule for
                // Modified.
                XElement.Parse(parentXml)
                         .Elements("OrderBy").Elements("FieldRef")
                         .ForEach(field=>_CollectOrderRule(field, profile));
            }
            catch (Exception ex)
            {
                // Malformed query XML or an Ascending value that cannot be parsed is logged
                // instead of thrown, and the profile is returned with whatever rules it already
                // holds.
                _logger.Error(ex);
            }
            
            return profile;
        }

        private static void _CollectOrderRule(System.Xml.Linq.XElement field, IFieldsOrderProfile profile)
        {
            var nameAttr = field.Attribute("Name");
            // A FieldRef without a usable Name is skipped, so no rule without a name is created.
            if (nameAttr == null) return;

            var name = nameAttr.Value;
            if (string.IsNullOrEmpty(name)) return;

            var ascendingAttr = field.Attribute("Ascending");
            if (ascendingAttr == null)
            {
                profile.AddAscRule(name);
                return;
            }

            // bool.Parse ignores case, so TRUE and FALSE both work, but any other text throws and
            // is caught in CreateOrderProfile.
            var ascending = bool.Parse(ascendingAttr.Value);
            if (ascending)
                profile.AddAscRule(name);
            else
                profile.AddDescRule(name);
        }

        #endregion
    }
}
