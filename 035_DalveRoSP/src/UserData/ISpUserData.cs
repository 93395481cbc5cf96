/*
 * Aggregates the common, creation, dashboard and shell user data sections, each read-only from
 * here.
 */
using DalveRo.SP.Module.Creation.UserData;
using DalveRo.SP.Module.Dashboard.UserData;
using DalveRo.SP.Module.Shell.UserData;
using DalveRo.SP.Shared.UserData;

namespace DalveRo.SP.UserData
{
    internal interface ISpUserData
    {
        ICommonUserData CommonUserData { get; }

        ICreationUserData CreationUserData { get; }

        IDashboardUserData DashboardUserData { get; }

        IShellUserData ShellUserData { get; }
    }
}
