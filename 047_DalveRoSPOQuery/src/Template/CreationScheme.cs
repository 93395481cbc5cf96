/*
 * Keeps a JSON-backed map from template id to path and content type name. The path constructor
 * loads the file if it exists, and each AddOrUpdate changes the list in memory and then rewrites
 * the whole object to the same path. The parameterless constructor serves the read-back at load
 * time.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Create;

namespace DalveRo.SPO.Query.Template
{
	internal sealed class CreationScheme : IDisposable, ICreationScheme
	{
		/// <summary>
		/// Private, but marked for JSON so the list is written and read under "template_ctype_map".
		/// </summary>
		[JsonProperty("template_ctype_map")]
		private IList<Item> fItems = new List<Item>();

		private string fPath;

		public CreationScheme()
		{}

		public CreationScheme(string path)
		{
			fPath = path;
			_Initialize();
		}

		public void Dispose()
		{
			this.Nullify();
		}

		public string FindContentTypeNameById(string id)
		{
			return _FindById(id)?.ContentType;
		}

		public void AddOrUpdate(string id, string path, string ctName)
		{
			_AddOrUpdate(id, path, ctName);
			_Save();
		}

		private void _Initialize()
		{
			if (fPath.FileExists())
			{
				var scheme = fPath.Read<CreationScheme>();

				// If the file reads back as null or without a list, the empty list is kept.
				fItems = scheme?.fItems ?? fItems;
			}
		}

		private Item _FindById
				(string id)
		{
			// Ids are compared with MatchGuid rather than plain equality, and the first match
			// wins.
			return fItems.FirstOrDefault(it => it.Id.MatchGuid(id));
		}

		private void _AddOrUpdate
				(string id,
				 string path,
				 string ctName)
		{
			var item = _FindById(id);

			// A new id is appended, and an existing id has its path and content type overwritten
			// in place.
			if (item == null)
			{
				fItems.Add(new Item
				{
					Id = id,
					Path = path,
					ContentType = ctName
				});
			}
			else
			{
				item.Path = path;
				item.ContentType = ctName;
			}
		}

		private void _Save()
		{
			// The whole instance goes to the file on every change, with no batching.
			fPath.Write(this);
		}

		private class Item
		{
			[JsonProperty("id")]
			public string Id { get; set; }

			[JsonProperty("path")]
			public string Path { get; set; }

			[JsonProperty("ct_name")]
			public string ContentType { get; set; }
		}
	}
}
