/*
 * Describes a folder to be created in a container, with its CMS type fixed at construction and its
 * path and content type set later.
 */
using DalveRo.SPO.Domain.Cms;
using System;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.ContentType;

namespace DalveRo.SPO.Domain.Create
{
	public sealed class CreateFolderPackage : OperationPackage
	{
		public CreateFolderPackage(ICmsObject container, CmsType type) : base(container)
		{
			FolderType = type;
		}

		public CmsType FolderType { get; }

		public string FolderPath { get; set; }

		public IContentType ContentType { get; set; }

		/// <summary>
		/// Only the path is checked; a null ContentType still counts as valid.
		/// </summary>
		public bool IsValid => FolderPath.HasValue();

		/// <summary>
		/// Built from Object.ListId on every read; a null or malformed id throws.
		/// </summary>
		public Guid ListId => new Guid(Object.ListId);
	}
}
