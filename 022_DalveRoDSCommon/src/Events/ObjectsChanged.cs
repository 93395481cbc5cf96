/*
 * Collects changed CMS data for subscribers, split into documents and VDM items held in two
 * ConcurrentBag instances that tolerate concurrent adds. Add sorts each item by IsVdm, while
 * AddDocs and AddVdms place items into one bag without checking. ObjectId reports an item from the
 * document bag before looking at the VDM bag.
 */
using System.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;

using DalveRo.DS.Common.Cms;

using DalveRo.Kit.Extensions;

namespace DalveRo.DS.Common.Events
{
	#region ObjectsChanged
	public sealed class ObjectsChanged
	{
		#region Fields
		private ConcurrentBag<ICmsData> fUpdatedDocs = new ConcurrentBag<ICmsData>();
		private ConcurrentBag<ICmsData> fUpdatedVdms = new ConcurrentBag<ICmsData>();
		#endregion

		#region Public Properties
		public string Trigger
		{
			get;
			set;
		}

		public IEnumerable<ICmsData> UpdatedDocs
		{
			get
			{
				return fUpdatedDocs;
			}
		}

		public IEnumerable<ICmsData> UpdatedVdms
		{
			get
			{
				return fUpdatedVdms;
			}
		}

		public string ObjectId
		{
			get {
				// ConcurrentBag keeps no insertion order, so the item returned is whichever one
				// the bag yields first; when both bags are empty the result is an empty string.
				var info = fUpdatedDocs.FirstOrDefault() ?? fUpdatedVdms.FirstOrDefault();
				return info == null ? string.Empty : info.ObjectId;
			}
		}

		public IPendingEvent PendingEvent
		{
			get;
			set;
		}
		#endregion

		#region Public Methdos
		/// <summary>
		/// Adds the docs.
		/// </summary>
		/// <param name="data">The data.</param>
		public void AddDocs(IEnumerable<ICmsData> data)
		{
			data.ForEach(datum => fUpdatedDocs.Add(datum));
		}

		/// <summary>
		/// Adds the vdms.
		/// </summary>
		/// <param name="data">The data.</param>
		public void AddVdms(IEnumerable<ICmsData> data)
		{
			data.ForEach(datum => fUpdatedVdms.Add(datum));
		}

		/// <summary>
		/// Adds the specified data.
		/// </summary>
		/// <param name="data">The data.</param>
		public void Add(IEnumerable<ICmsData> data)
		{
			data.ForEach(datum =>
			{
				// An item for which IsVdm returns true goes to the VDM bag; every other item goes
				// to the document bag.
				if (datum.IsVdm()) fUpdatedVdms.Add(datum);
				else fUpdatedDocs.Add(datum);
			});
		}
		#endregion
	}
	#endregion
}
