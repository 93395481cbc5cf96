/*
 * Groups the per-module user settings, common, creation, dashboard and shell, into one object that
 * is written to and read from the user's data file.
 */
using System.Runtime.Serialization;
using DalveRo.SP.Module.Creation.UserData;
using DalveRo.SP.Module.Creation.UserData.Core;
using DalveRo.SP.Module.Dashboard.UserData;
using DalveRo.SP.Module.Dashboard.UserData.Core;
using DalveRo.SP.Module.Shell.UserData;
using DalveRo.SP.Module.Shell.UserData.Core;
using DalveRo.SP.Shared.UserData;

namespace DalveRo.SP.UserData.Core
{
    /// <summary>
    /// The DataMember names are the keys of each module section in the serialized file; renaming
    /// one leaves that section of existing files unread.
    /// </summary>
    [DataContract]
    internal sealed class SpUserData : ISpUserData
    {
        /// <summary>
        /// Each section starts with a new default instance, so a new SpUserData is a complete set
        /// of defaults.
        /// </summary>
        [DataMember(Name = "module_common")]
        private readonly ICommonUserData fCommonUserData = new CommonUserData();

        [DataMember(Name = "module_creation")]
        private readonly ICreationUserData fCreationUserData = new CreationUserData();

        [DataMember(Name = "module_dashboard")]
        private readonly IDashboardUserData fDashboardUserData = new DashboardUserData();

        [DataMember(Name = "module_shell")]
        private readonly IShellUserData fShellUserData = new ShellUserData();

        public ICommonUserData CommonUserData
        {
            get { return fCommonUserData; }
        }

        public ICreationUserData CreationUserData
        {
            get { return fCreationUserData; }
        }

        public IDashboardUserData DashboardUserData
        {
            get { return fDashboardUserData; }
        }

        public IShellUserData ShellUserData
        {
            get { return fShellUserData; }
        }
    }
}
