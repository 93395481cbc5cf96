/*
 * Message that exposes the list, container and items gathered in a container fetch context, and
 * records the folder URL and elapsed time in its log data.
 */
using System.Collections.Generic;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Metadata;
using DalveRo.SPO.Query.Depot;
using DalveRo.SPO.Query.Providers;

namespace DalveRo.SPO.Query.Messages
{
	internal sealed class ContainerFetched : Message
	{
		private readonly ContainerFetchContext fContext;

		public ContainerFetched(Message src, ContainerFetchContext ctx) : base(src)
		{
			fContext = ctx;
			_Log(ctx);
		}

		public ICmsData ListData => fContext.ListData;
		public ICmsData ContainerData => fContext.ContainerData;
		public IEnumerable<ICmsData> ItemsData => fContext.ItemsData;
		public CmsId ContainerId => fContext.ContainerData.Id;
		public CmsUser User => fContext.User;

		/// <summary>
		/// Yields the container first and then its items, treating missing items as an empty
		/// sequence.
		/// </summary>
		public IEnumerable<ICmsData> Data
		{
			get
			{
				yield return ContainerData;
				foreach (var item in ItemsData ?? CmsData.Empty)
					yield return item;
			}
		}

		private void _Log(ContainerFetchContext ctx)
		{
			LogData.container = ctx.FolderUrl;
			LogData.time = ctx.HowLong;
		}
	}
}
