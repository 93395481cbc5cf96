/*
 * Message that asks for a file to be created from a prepared package, an entry id, a session and
 * the per-site creation settings. PendingMessage is the only member that can be changed after
 * construction.
 */
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
namespace DalveRo.SPO.Domain.Create
{
	public sealed class CreateFile : Message
	{
		public CreateFile(Message src, CreateFilePackage pkg, string entryId, ISession session, CreateInput input) : base(src)
		{
			Package = pkg;
			EntryId = entryId;
			Session = session;
			CreateInput = input;
		}

		public CreateFilePackage Package { get; }

		public string EntryId { get; }

		public ISession Session { get; }

		public CreateInput CreateInput { get; }

		public Message PendingMessage { get; set; }

		/// <summary>
		/// Read through Package each time, so it always reflects the package's current Object.
		/// </summary>
		public ICmsObject Container => Package.Object;
	}
}
