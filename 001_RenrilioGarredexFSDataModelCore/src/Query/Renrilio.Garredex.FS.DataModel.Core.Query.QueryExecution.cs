/*
 * Paging and caching settings for running a query: the query id, a starting index, an overall
 * result cap, a per-source cap and an optional cache strategy. Both constructors end in the
 * three-argument one, so the defaults come from the static constants 0, 100 and 50.
 */
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
	[XmlType(Namespace = "http://query.core.datamodel.fs.garredex.renrilio.com/")]
	public class QueryExecution
	{
		/// <summary>
		/// Used only by the parameterless constructor.
		/// </summary>
		private static readonly int DEFAULT_STARTING_INDEX = 0;
		private static readonly int DEFAULT_MAX_RESULT = 100;
        private static readonly int DEFAULT_MAX_RESULT_PER_SOURCE = 50;

        [XmlAttribute("queryId")]
		public string QueryId
		{
			get
			{
				return this.queryIdField;
			}
			set
			{
				this.queryIdField = value;
			}
		}

		[XmlAttribute("startingIndex")]
		public long StartingIndex
		{
			get
			{
				return this.startingIndexField;
			}
			set
			{
				this.startingIndexField = value;
			}
		}

		[XmlAttribute("maxResultCount")]
		public int MaxResultCount
		{
			get
			{
				return this.maxResultCountField;
			}
			set
			{
				this.maxResultCountField = value;
			}
		}

		[XmlAttribute("maxResultPerSource")]
		public int MaxResultPerSource
		{
			get
			{
				return this.maxResultPerSourceField;
			}
			set
			{
				this.maxResultPerSourceField = value;
			}
		}

		[XmlAttribute("cacheStrategyType")]
		public CacheStrategyType CacheStrategyType
		{
			get
			{
				return this.cacheStrategyTypeField;
			}
			set
			{
				// Any assignment marks the strategy as specified. No constructor assigns it, so it
				// starts unspecified.
				this.cacheStrategyTypeFieldSpecified = true;
				this.cacheStrategyTypeField = value;
			}
		}

		[XmlIgnore]
		public bool cacheStrategyTypeSpecified
		{
			get
			{
				return this.cacheStrategyTypeFieldSpecified;
			}
			set
			{
				this.cacheStrategyTypeFieldSpecified = value;
			}
		}


		private string queryIdField;
		private CacheStrategyType cacheStrategyTypeField;
		private bool cacheStrategyTypeFieldSpecified;
		/// <summary>
		/// These initial values are overwritten by every constructor, since both go through the
		/// three-argument one, so a new instance never shows a cap of -1.
		/// </summary>
		private long startingIndexField=0;
		private int maxResultCountField=-1;
		private int maxResultPerSourceField=-1;
		
		public QueryExecution()
			: this(DEFAULT_STARTING_INDEX, DEFAULT_MAX_RESULT, DEFAULT_MAX_RESULT_PER_SOURCE)
		{
		}

		/// <summary>
		/// Stores the arguments as given. No range checks are made, so a negative index or a zero
		/// or negative cap is kept as passed.
		/// </summary>
		public QueryExecution(long startingIndex, int maxResultCount, int maxResultPerSource)
		:base()
		{
			 this.StartingIndex = startingIndex;
			 this.MaxResultCount = maxResultCount;
			 this.MaxResultPerSource = maxResultPerSource;
		}
		
	}
}
