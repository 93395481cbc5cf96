/*
 * Message that asks for a folder to be created from a package, using a session and the per-site
 * creation settings.
 */
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
namespace DalveRo.SPO.Domain.Create
{
	public sealed class CreateFolder : Message
	{
		public CreateFolder(Message src, CreateFolderPackage pkg, ISession session, CreateInput input) : base(src)
		{
			Package = pkg;
			Session = session;
			CreateInput = input;
		}

		public CreateFolderPackage Package { get; }

		public ISession Session { get; }

		public CreateInput CreateInput { get; }

		/// <summary>
		/// Read through Package on each access rather than captured at construction.
		/// </summary>
		public ICmsObject Container => Package.Object;
	}
}
