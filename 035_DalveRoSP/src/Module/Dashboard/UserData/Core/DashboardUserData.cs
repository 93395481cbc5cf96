/*
 * Marked as a data contract but declares no members, so it holds no data of its own.
 */
using System.Runtime.Serialization;


namespace DalveRo.SP.Module.Dashboard.UserData.Core
{
    [DataContract]
    internal sealed class DashboardUserData : IDashboardUserData
    {
    }
}
