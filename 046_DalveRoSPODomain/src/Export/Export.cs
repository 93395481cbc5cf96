/*
 * Message that asks for an export of a package, with its settings and session.
 */
using DalveRo.SPO.Domain.Connect;

namespace DalveRo.SPO.Domain.Export
{
	public sealed class Export : Message
	{
		public Export(Message src, ExportPackage pkg, ExportInput input, ISession session) : base(src)
		{
			Package = pkg;
			Input = input;
			Session = session;
		}

		public ExportPackage Package { get; }

		public ExportInput Input { get; }

		public ISession Session { get; }
	}
}
