/*
 * Holds a list's version mode and whether folder creation is enabled; the setters are internal to
 * this assembly.
 */
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Profile;

namespace DalveRo.SP.Data.Profile
{
//  ----------------------------------------------------------------------------
//  SpMetaProfile
//  ----------------------------------------------------------------------------
	internal sealed class SpMetaProfile : IMetaProfile
	{
		public VersionMode VersionMode { get; internal set; }
        public bool EnableFolderCreation { get; internal set; }
	}
}
