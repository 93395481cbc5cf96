/*
 * A purgeable contract whose Show takes a context object and reports a bool.
 */
namespace DalveRo.SPO.App.View
{
  internal interface ILauncher : Kit.IPurgeable
  {
    bool Show(object context);
  }
}
