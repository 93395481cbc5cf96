/*
 * Message that asks for the content types of a CMS object under a base type, for a given session.
 */
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using System;

namespace DalveRo.SPO.Domain.ContentType
{
	public sealed class FetchContentTypes : Message
	{
		public FetchContentTypes(Message src, ICmsObject cmsObj, CmsType baseType, ISession session) : base(src)
		{
			Object = cmsObj;
			BaseType = baseType;
			Session = session;
		}

		public ICmsObject Object { get; }

		public CmsType BaseType { get; }

		public ISession Session { get; }

		/// <summary>
		/// Parses Object.ListId on every read, so a null or malformed list id throws here rather
		/// than in the constructor.
		/// </summary>
		public Guid ListId => new Guid(Object.ListId);
	}
}
