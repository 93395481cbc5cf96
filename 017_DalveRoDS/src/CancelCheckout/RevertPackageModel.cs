/*
 * Wraps a revert package for binding. It exposes the package's name, display version and VDM flag,
 * and maps an integer root-only choice onto the package.
 */
using DalveRo.DS.Common;
using DalveRo.DS.Common.Packages;
using DalveRo.DS.Query;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.CancelCheckout
{
  internal sealed class RevertPackageModel : BindableBase
  {
    #region Fields

    private RevertPackage fPackage;

    private int fRootOnly;

    #endregion

    #region Constructors

    public RevertPackageModel(RevertPackage pkg)
    {
      fPackage = pkg;
    }

    #endregion

    #region Public Properties

    public string Name
    {
      get { return fPackage.Name; }
    }

    public string Version
    {
      get { return fPackage.Version.DfDisplay(); }
    }

    public bool IsVdm
    {
      get { return fPackage.IsVdm; }
    }

    /// <summary>
    /// The mapping onto the package is inverted: 0 sets the package's RootOnly to true, and any
    /// other value, e.g. 1, sets it to false.
    /// </summary>
    public int RootOnly
    {
      get { return fRootOnly; }
      set
      {
        if (SetProperty(ref fRootOnly, value, "RootOnly"))
        {
          fRootOnly = value;
          fPackage.RootOnly = value == 0;
          OnPropertyChanged(() => RootOnly);
        }
      }
    }

    #endregion
  }
}
