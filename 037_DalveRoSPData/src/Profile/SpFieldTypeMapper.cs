/*
 * Maps SharePoint client field kinds onto the library's own FieldType enum for use in fields
 * profiles. The mapping is a single switch with one arm per supported kind, and every kind not
 * listed falls to FieldType.None.
 */
using DalveRo.Library.Profile;

namespace DalveRo.SP.Data.Profile
{
    internal static class SpFieldTypeMapper
    {
        /// <summary>
        /// Most arms keep the same name on both sides, but Note becomes Multiline and URL becomes
        /// Url. A field whose FieldTypeKind is Note therefore reports FieldType.Multiline.
        /// </summary>
        public static FieldType Convert(Microsoft.SharePoint.Client.FieldType spFieldType)
        {
            switch (spFieldType)
            {
                case Microsoft.SharePoint.Client.FieldType.Integer:        return FieldType.Integer;
                case Microsoft.SharePoint.Client.FieldType.Text:           return FieldType.Text;
                case Microsoft.SharePoint.Client.FieldType.Note:           return FieldType.Multiline;
                case Microsoft.SharePoint.Client.FieldType.DateTime:       return FieldType.DateTime;
                case Microsoft.SharePoint.Client.FieldType.Choice:         return FieldType.Choice;
                case Microsoft.SharePoint.Client.FieldType.MultiChoice:    return FieldType.MultiChoice;
                case Microsoft.SharePoint.Client.FieldType.Lookup:         return FieldType.Lookup;
                case Microsoft.SharePoint.Client.FieldType.Boolean:        return FieldType.Boolean;
                case Microsoft.SharePoint.Client.FieldType.Number:         return FieldType.Number;
                case Microsoft.SharePoint.Client.FieldType.Currency:       return FieldType.Currency;
                case Microsoft.SharePoint.Client.FieldType.URL:            return FieldType.Url;
                case Microsoft.SharePoint.Client.FieldType.Guid:           return FieldType.Guid;
                case Microsoft.SharePoint.Client.FieldType.File:           return FieldType.File;
                case Microsoft.SharePoint.Client.FieldType.User:           return FieldType.User;
                case Microsoft.SharePoint.Client.FieldType.Error:          return FieldType.Error;
                case Microsoft.SharePoint.Client.FieldType.Computed:       return FieldType.Computed;
                case Microsoft.SharePoint.Client.FieldType.Calculated:     return FieldType.Calculated;
                case Microsoft.SharePoint.Client.FieldType.WorkflowStatus: return FieldType.WorkflowStatus;
                // Any kind without an arm returns FieldType.None instead of throwing, so callers
                // see None for every kind this switch does not handle.
                default:                                                   return FieldType.None;
            }        
        }
    }
}
