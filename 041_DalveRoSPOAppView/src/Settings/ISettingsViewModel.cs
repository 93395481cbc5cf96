/*
 * A purgeable settings page with a name, Nls, Initialize from settings and Save.
 */
using DalveRo.Kit;
using DalveRo.SPO.Domain.Settings;


namespace DalveRo.SPO.App.View.Settings
{
  internal interface ISettingsViewModel : IPurgeable
  {
    string Name { get; }
    object Nls { get; set; }

    void Initialize(Domain.Settings.Settings settings);
    void Save();
  }
}
