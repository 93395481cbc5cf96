/*
 * Data contract with no data members, so an instance serializes with no fields of its own.
 */
using System.Runtime.Serialization;
using DalveRo.SP.Domain.Search.Plan;

namespace DalveRo.SP.Module.Shell.UserData.Core
{
    [DataContractAttribute]
    internal sealed class ShellUserData : IShellUserData
    {
        public ShellUserData()
        {
        }
    }
}
