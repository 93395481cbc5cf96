/*
 * Describes one file to be created in a container. The workset id and the versioning flag are
 * fixed at construction. The name, template, content type, site and flags are filled in
 * afterwards.
 */
using DalveRo.SPO.Domain.Cms;
using System;
using DalveRo.SPO.Domain.Template;
using DalveRo.SPO.Domain.ContentType;
using DalveRo.Kit.Extensions;

namespace DalveRo.SPO.Domain.Create
{
	public sealed class CreateFilePackage : OperationPackage
	{
		public CreateFilePackage(ICmsObject container, string worksetId, bool versionEnabled) : base(container)
		{
			WorkSetId = worksetId;
			VersionEnabled = versionEnabled;
		}

		public string WorkSetId { get; }

		public bool VersionEnabled { get; }

		public string FileName { get; set; }

		public ITemplate Template { get; set; }

		public IContentType ContentType { get; set; }

		public bool HasRequiredFields { get; set; }

		public bool EditAfterCreate { get; set; }

		public CmsSite Site { get; set; }

		/// <summary>
		/// Needs a non-empty file name and a chosen template; ContentType is not checked.
		/// </summary>
		public bool IsValid => FileName.HasValue() && Template != null;

		/// <summary>
		/// Joins with a slash, e.g. container "/sites/a/Docs" and name "x.docx" give
		/// "/sites/a/Docs/x.docx"; a null FileName yields a trailing slash.
		/// </summary>
		public string FileUrl => Object.ServerRelativeUrl + "/" + FileName;
	}
}
