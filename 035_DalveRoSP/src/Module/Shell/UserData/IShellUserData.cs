namespace DalveRo.SP.Module.Shell.UserData
{
    /// <summary>
    /// Remembered shell settings (none yet).
    /// </summary>
    internal interface IShellUserData
    {
    }
}
