/*
 * Supplies an ICmsObject whose members all return fixed values: Sid is -1, Id and Data are null,
 * string members are empty, IsCurrent is true and the container, document, folder and child flags
 * are false. The private constructor means outside code gets one through the shared Instance or
 * through Clone.
 */
using DalveRo.DS.Common.Cms;
using System;
using System.Collections.Generic;

namespace DalveRo.DS.Select
{
	sealed class CmsObjectDummy : ICmsObject
	{
		private CmsObjectDummy()
		{ }

		public long Sid
		{
			get { return -1L; }
		}

		public CmsId Id
		{
			get { return null; }
		}

		public string Name
		{
			get { return string.Empty; }
		}

		public CmsType BaseType
		{
			get { return default(CmsType); }
		}

		public bool IsCurrent
		{
			get { return true; }
		}

		/// <summary>
		/// Never assigned in this class, so Lock stays null.
		/// </summary>
		public CmsLock Lock { get; private set; }

		public string Version
		{
			get { return string.Empty; }
		}

		public string Type
		{
			get { return string.Empty; }
		}

		public string Format
		{
			get { return string.Empty; }
		}

		public bool IsContainer
		{
			get { return false; }
		}

		public bool IsDocument
		{
			get { return false; }
		}

		public bool IsFolder
		{
			get { return false; }
		}

		public bool HasChild
		{
			get { return false; }
		}

		public ICmsObject Clone
		{
			get { return new CmsObjectDummy(); }
		}

		public IDictionary<string, object> Data
		{
			get { return null; }
		}

		/// <summary>
		/// Ignores the datum and returns this same object unchanged.
		/// </summary>
		public ICmsObject Merge(ICmsData datum)
		{
			return this;
		}

		public static readonly ICmsObject Instance = new CmsObjectDummy();
	}
}
