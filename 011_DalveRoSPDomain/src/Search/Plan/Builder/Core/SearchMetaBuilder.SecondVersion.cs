/*
 * Holds the settings that describe one search plan (id, name, list and folder URLs, recursion,
 * sharing and row limit). They are set through fluent setters or read from a saved meta element,
 * and Create turns them into a SearchMeta. The values live in fields that neither Create nor the
 * plan builder's PreparePlan resets, so a setting left unset keeps its value from the previous
 * plan.
 */
using System;
using System.Xml.Linq;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Domain.Search.Plan.Core;

namespace DalveRo.SP.Domain.Search.Plan.Builder.Core
{
    internal class SearchMetaBuilder :PlanBuilderBase, ISearchMetaBuilder
    {
		public SearchMetaBuilder( ISearchPlanBuilder planBuilder ) : base(planBuilder)
		{
		}
		//==========================================================================================
		#region ISearchMetaBuilder Members
		//------------------------------------------------------------------------------------------------
		public ISearchMetaBuilder SetId( string id )
		{
			fId = id;
			return this;
		}
		public ISearchMetaBuilder SetName( string name )
		{
			fName = name;
			return this;
		}
        public ISearchMetaBuilder SetListRelativeUrl(string listRelativeUrl)
		{
			fListRelativeUrl = listRelativeUrl;
			return this;
		}
        public ISearchMetaBuilder SetFolderRelativeUrl(string folderRelativeUrl)
        {
           fFolderRelativeUrl = folderRelativeUrl;
           return this;
        }
        public ISearchMetaBuilder SetRecursive(bool recursive)
		{
			fIsRecursive = recursive;
			return this;
		}
		public ISearchMetaBuilder SetShared( bool shared )
		{
			fIsShared = shared;
			return this;
		}		
		public ISearchMetaBuilder SetRowLimit( int rowLimit )
		{
			fRowLimit = rowLimit;
			return this;
		}
		//------------------------------------------------------------------------------------------------
		public ISearchPlanBuilder Build()
		{
			return _PlanBuilder;
		}
		//..............................................................................................
		public ISearchPlanBuilder Build( XElement metaElem )
		{
			// Each attribute must exist, because reading Value on a missing attribute throws.
			fId = metaElem.Attribute(SearchMeta.Id_Attr).Value;
			fName = metaElem.Attribute(SearchMeta.Name_Attr).Value;
			fListRelativeUrl = metaElem.Attribute(SearchMeta.ListRelativeUrl_Attr).Value;
            fFolderRelativeUrl = metaElem.Attribute(SearchMeta.FolderRelativeUrl_Attr).Value;
            // Convert.ToBoolean accepts "True" or "False" in any letter case and throws
            // FormatException for any other text.
            fIsRecursive = Convert.ToBoolean(metaElem.Attribute(SearchMeta.IsRecursive_Attr).Value);
			fIsShared = Convert.ToBoolean(metaElem.Attribute(SearchMeta.IsShared_Attr).Value);
			// A row limit that is not a number throws FormatException and stops the load.
			fRowLimit = Convert.ToInt32(metaElem.Attribute(SearchMeta.RowLimit_Attr).Value);
			return _PlanBuilder;
		}
		#endregion
		//------------------------------------------------------------------------------------------------
		public ISearchMeta Create()
		{
			// Passes the current values; the builder keeps them after the meta is built.
			var meta = new SearchMeta( fId,fName,fListRelativeUrl,fFolderRelativeUrl,fIsRecursive,fIsShared,fRowLimit);
			return meta;
		}
		//------------------------------------------------------------------------------------------------
		#region _
		string fId = string.Empty;
		string fName = string.Empty;
        string fListRelativeUrl = string.Empty;
        string fFolderRelativeUrl = string.Empty;
        bool fIsRecursive = false;
		bool fIsShared = false;
		/// <summary>
		/// A plan built without SetRowLimit and without a loaded meta uses
		/// SpQuotas.DefaultMaxRowCount.
		/// </summary>
		int fRowLimit = SpQuotas.DefaultMaxRowCount;
		//------------------------------------------------------------------------------------------------
        #endregion
    }
}
