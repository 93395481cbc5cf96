/*
 * Starts a drag of several packages, tied either to an entry id or to a session. Each constructor
 * fills in only one of the two.
 */
using System.Collections.Generic;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;

namespace DalveRo.SPO.Domain.Dnd
{
	public sealed class StartDrag : Message
	{
		public StartDrag(string eid, IEnumerable<DragPackage> pkgs)
		{
			EntryId = eid;
			Packages = pkgs;
		}

		public StartDrag(ISession session, IEnumerable<DragPackage> pkgs)
		{
			Session = session;
			Packages = pkgs;
		}

		public string EntryId { get; }

		public ISession Session { get; }

		/// <summary>
		/// Null when the message was built from an entry id, because Session is then null.
		/// </summary>
		public CmsSite Site => Session?.Site;

		public IEnumerable<DragPackage> Packages { get; }
	}
}
