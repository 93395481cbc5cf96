using System.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;

using DalveRo.DS.Common.Models;
using DalveRo.DS.Common.Cms;

using DalveRo.Kit.Models;
using DalveRo.Kit.Extensions;

namespace DalveRo.DS.Common.Events
{
	#region FetchDone
	/// <summary>
	/// Fetched objects and cache entries, collected in bags so several threads can add to them.
	/// </summary>
	public sealed class FetchDone
	{
		#region Fields
		/// <summary>
		/// A bag keeps no order, so Object below is some fetched object rather than the first
		/// added.
		/// </summary>
		private ConcurrentBag<ICmsObject> fObjects = new ConcurrentBag<ICmsObject>();
		private ConcurrentBag<KeyValue>   fCache   = new ConcurrentBag<KeyValue>();
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets or sets the trigger.
		/// </summary>
		/// <value>
		/// The trigger.
		/// </value>
		public string Trigger
		{
			get; set;
		}

		/// <summary>
		/// Gets the objects.
		/// </summary>
		/// <value>
		/// The objects.
		/// </value>
		public IEnumerable<ICmsObject> Objects
		{
			get
			{
				return fObjects;
			}
		}

		/// <summary>
		/// Gets the cache.
		/// </summary>
		/// <value>
		/// The cache.
		/// </value>
		public IEnumerable<KeyValue> Cache
		{
			get
			{
				return fCache;
			}
		}

		public ICmsObject Object
		{
			get
			{
				return fObjects.FirstOrDefault();
			}
		}

		public string ObjectId
		{
			get
			{
				// Empty rather than null when nothing was fetched.
				return Object != null ? Object.Id.ObjectId : string.Empty;
			}
		}

		public string LockOwner
		{
			get
			{
				// Throws if the stored lock owner value is not a string.
				return Object != null ? (string) Object.Data["r_lock_owner"] : string.Empty;
			}
		}

		public bool InvalidCache { get; set; }
		#endregion

		#region Public Methods
		/// <summary>
		/// Adds the specified objs.
		/// </summary>
		/// <param name="objs">The objs.</param>
		public void Add(IEnumerable<ICmsObject> objs)
		{
			if (objs != null)
				objs.ForEach(obj => fObjects.Add(obj));
		}

		/// <summary>
		/// Records the specified infos.
		/// </summary>
		/// <param name="infos">The infos.</param>
		public void Record(IEnumerable<RelationInfo> infos)
		{
			// Each relation is cached as relation id mapped to target id; null input is ignored.
			if (infos != null)
				infos.ForEach(info => fCache.Add(new KeyValue(info.RelationId, info.TargetId)));
		}

		/// <summary>
		/// Records the specified infos.
		/// </summary>
		/// <param name="infos">The infos.</param>
		public void Record(IEnumerable<CurrentInfo> infos)
		{
			if (infos != null)
				infos.ForEach(info =>
				{
					// Only entries with both object id and current id are cached.
					if (info.Cachable)
					{
						fCache.Add(new KeyValue(info.ObjectId,
							info.CurrentId));
					}
				});
		}
		#endregion
	}
	#endregion
}
