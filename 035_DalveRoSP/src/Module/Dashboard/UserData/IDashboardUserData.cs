namespace DalveRo.SP.Module.Dashboard.UserData
{
    /// <summary>
    /// Remembered dashboard settings (none yet).
    /// </summary>
    internal interface IDashboardUserData
    {
    }
}
