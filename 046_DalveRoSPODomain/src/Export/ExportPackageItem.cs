/*
 * One object to export, paired with its target folder path. Its name, URL, list id and file flag
 * are read through the object on every access.
 */
using DalveRo.SPO.Domain.Cms;
using System;

namespace DalveRo.SPO.Domain.Export
{
	public sealed class ExportPackageItem
	{
		public ExportPackageItem(ICmsObject cmsObj, string folderPath)
		{
			Object = cmsObj;
			FolderPath = folderPath;
		}

		public ICmsObject Object { get; }

		public string FolderPath { get; }

		public string Name => Object.Name;

		public string ServerRelativeUrl => Object.ServerRelativeUrl;

		/// <summary>
		/// A null or malformed ListId throws on each read.
		/// </summary>
		public Guid ListId => new Guid(Object.ListId);

		/// <summary>
		/// True when the object is a document.
		/// </summary>
		public bool IsFile => Object.IsDocument;
	}
}
