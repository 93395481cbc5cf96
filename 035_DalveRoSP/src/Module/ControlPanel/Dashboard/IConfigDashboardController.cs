namespace DalveRo.SP.Module.ControlPanel.Dashboard
{
    /// <summary>
    /// Opens the control panel when the editor asks for the configuration manager.
    /// </summary>
    internal interface IConfigDashboardController
    {
    }
}
