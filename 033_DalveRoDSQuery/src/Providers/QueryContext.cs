/*
 * Holds the state of one passthrough query. Result batches are added as lists to a synchronized
 * collection and read back as one flattened sequence. Cache records the paging details of the
 * latest execution, and CalcStartIndices uses them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Query;
using DalveRo.Kit.Extensions;
using DalveRo.Log;

namespace DalveRo.DS.Query.Providers
{
	internal sealed class QueryContext
	{
		public QueryContext (PassthroughQuery query)
		{
			this.Query = query;
			this.DataObjectColl = new SynchronizedCollection<List<DataObject>> ();
		}

		public PassthroughQuery Query { get; private set; }
		public SynchronizedCollection<List<DataObject>> DataObjectColl { get; private set; }
		public IEnumerable<DataObject> DataObjects
		{
			get { return this.DataObjectColl.Flatten (); }
		}
		
		public string QueryId { get; private set; }
		public bool HasMoreResults { get; private set; }
		public long StartingIndex { get; private set; }
		public long BatchSize { get; private set; }
		public Collection<long> StartIndices { get; private set; }
		
		public void Cache (QueryExecution qexec, QueryResult result, long batchSize)
		{
			this.QueryId = result.QueryId;
			this.HasMoreResults = result.QueryStatus.HasMoreResults;
			this.StartingIndex = qexec.StartingIndex;
			this.BatchSize = batchSize;
		}
		
		/// <summary>
		/// Cache must have set a positive BatchSize first. Each start is the previous one plus
		/// BatchSize, added while the previous one is at most totalSize minus BatchSize. For
		/// example, StartingIndex 0, BatchSize 100 and totalSize 250 give 100 and 200. Repeat calls
		/// append to the same collection.
		/// </summary>
		public void CalcStartIndices (long totalSize)
		{
			var indices = this.StartIndices ?? new Collection<long> ();
			this.StartIndices = indices;
			for (var i = this.StartingIndex; i <= totalSize - this.BatchSize; )
			{
				i += this.BatchSize;
				indices.Add (i);
			}
		}
	}
}
