/*
 * Holds the container, session and permission flags for an import. The container details are read
 * through the stored container. The check-in and publish getters combine their stored flags with
 * versioning, so a value read back can differ from the value that was set.
 */
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using System.Collections.Generic;

namespace DalveRo.SPO.Domain.Import
{
	public sealed class ImportPackage
	{
		private readonly ICmsObject fContainer;
		private readonly ISession fSession;
		/// <summary>
		/// Starts false, so CanPublish stays false until it is set, even with versioning on.
		/// </summary>
		private bool fCanPublish;

		public bool CanResolve { get; set; } = true;

		public bool CanOverwrite { get; set; } = true;

		private bool fCanCheckin = true;

		public ImportPackage(ICmsObject container, ISession session)
		{
			fContainer = container;
			fSession = session;
		}

		public ICmsObject Container => fContainer;

		public CmsId ContainerId => fContainer.Id;

		public string ContainerName => fContainer.Name;

		public string WebRelativeUrl => fContainer.WebRelativeUrl;

		public string ContainerUrl => fContainer.ServerRelativeUrl;

		public ISession Session => fSession;

		public CmsSite Site => fSession.Site;

		/// <summary>
		/// Calls Create on the session for the container on every read; it is null when no session
		/// was given.
		/// </summary>
		public ISession ContainerSession => fSession?.Create(fContainer);

		public bool VersionEnabled { get; set; }

		public bool MinorVersionEnabled { get; set; }

		public IEnumerable<string> Paths { get; set; }

		public bool Cancelled { get; set; }

		public bool CanModifyMyFiles { get; set; }

		/// <summary>
		/// Stores the flag as given, but reads false whenever VersionEnabled is false.
		/// </summary>
		public bool CanCheckin
		{
			get { return VersionEnabled && fCanCheckin; }
			set { fCanCheckin = value; }
		}

		/// <summary>
		/// Needs versioning, check-in and its own flag. Example: VersionEnabled true, CanCheckin
		/// set false and CanPublish set true reads false.
		/// </summary>
		public bool CanPublish
		{
			get { return VersionEnabled && CanCheckin && fCanPublish; }
			set { fCanPublish = value; }
		}
	}
}
