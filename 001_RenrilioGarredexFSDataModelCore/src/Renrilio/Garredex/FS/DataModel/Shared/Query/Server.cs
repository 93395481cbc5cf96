	/*
	 * Declares an empty internal Server type with only a parameterless constructor.
	 */
	using System.Xml.Serialization;

	using Renrilio.Garredex.FS.DataModel.Core;
	using Renrilio.Garredex.FS.DataModel.Core.Query;

	namespace Renrilio.Garredex.FS.DataModel.Shared.Query
	{
		internal class Server
		{
			public Server()
			{
			}
		}
	}
