/*
 * Settings page with commands to open or refresh settings, open their folder, and go home.
 */
using System.Windows.Input;
using DalveRo.SP.Module.ControlPanel.Base;

namespace DalveRo.SP.Module.ControlPanel.Setting {

  internal interface IConfigSettingViewModel : IConfigViewModel {
    ICommand OpenSettingCommand { get; }

    ICommand RefreshSettingCommand { get; }

    ICommand OpenSettingFolderCommand { get; }

    ICommand GoHomeCommand { get; }
  }

}
