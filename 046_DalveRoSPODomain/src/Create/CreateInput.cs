/*
 * Holds per-site folder and file creation settings in two lists supplied by the caller. A Find
 * method takes the first entry whose SiteUrl matches the site, remembers it in a field and returns
 * Clone() of it, or a fresh Default when nothing matches. Update then writes into that remembered
 * entry, or appends the input to the list when the last Find found nothing. Update therefore
 * depends on a preceding Find of the same kind, and both lists are changed in place.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Cms;

namespace DalveRo.SPO.Domain.Create
{
	public sealed class CreateInput
	{
		private readonly IList<CreateFolderInput> fFolderInputs;
		private readonly IList<CreateFileInput> fFileInputs;
		/// <summary>
		/// Set by the last Find call, including to null when it found no match; the matching Update
		/// writes into whatever this field holds.
		/// </summary>
		private CreateFolderInput fFolderInput;
		private CreateFileInput fFileInput;

		public CreateInput(IList<CreateFolderInput> folderInputs, IList<CreateFileInput> fileInputs)
		{
			fFolderInputs = folderInputs;
			fFileInputs = fileInputs;
		}

		public CreateFolderInput FindFolderInput(CmsSite site)
		{
			var siteUrl = site.SiteUrl;

			// Only the first match counts when several entries share a site.
			fFolderInput = fFolderInputs.FirstOrDefault(input => input.SiteUrl.MatchUrl(siteUrl));

			// The stored entry stays in the field, while the caller gets its Clone() or a Default.
			return fFolderInput?.Clone() ?? CreateFolderInput.Default;
		}

		public CreateFileInput FindFileInput(CmsSite site)
		{
			var siteUrl = site.SiteUrl;

			fFileInput = fFileInputs.FirstOrDefault(input => input.SiteUrl.MatchUrl(siteUrl));

			return fFileInput?.Clone() ?? CreateFileInput.Default;
		}

		public void Update(CreateFolderInput input)
		{
			// Null after a Find that found no match, or before any Find call; either way the input
			// is added as a new list entry.
			if (fFolderInput == null)
			{
				fFolderInputs.Add(input);

				return;
			}

			fFolderInput.Update(input);
		}

		/// <summary>
		/// Works the same way as the folder overload, against the file list and the entry
		/// remembered by FindFileInput.
		/// </summary>
		public void Update(CreateFileInput input)
		{
			if (fFileInput == null)
			{
				fFileInputs.Add(input);

				return;
			}

			fFileInput.Update(input);
		}
	}
}
