/*
 * Wraps one CheckoutPackage for a grid row. Read-only properties pass through to the package, and
 * two integer selections become the package's RootOnly and ThisVersion flags when they change.
 */
using System;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Packages;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Checkout
{
  internal sealed class CheckoutPackageModel : BindableBase
  {
    public CheckoutPackageModel( CheckoutPackage pkg )
    {
      fPackage = pkg;
    }

    public dynamic Nls { get; set; }
    public string Name { get { return fPackage.Name; } }
    public string Version { get { return fPackage.Version.DfDisplay(); } }
    public bool IsVdm { get { return fPackage.IsVdm; } }
    public bool VersionFixed { get { return fPackage.VersionFixed; } }

    /// <summary>
    /// Selection index: 0 sets RootOnly and any other value clears it. The backing field starts at
    /// 0, so assigning 0 first reports no change and leaves RootOnly as the package had it.
    /// </summary>
    public int CheckoutVdm
    {
      get { return fCheckoutVdm; }
      set
      {
        if( SetProperty( ref fCheckoutVdm, value, "CheckoutVdm" ) )
        {
          fCheckoutVdm = value;
          fPackage.RootOnly = value == 0;
          OnPropertyChanged( () => CheckoutVdm );
        }
      }
    }

    /// <summary>
    /// Index 1 sets ThisVersion and any other value clears it, e.g. 0 gives false.
    /// </summary>
    public int CheckoutFixedVer
    {
      get { return fCheckoutFixedVer; }
      set
      {
        if( SetProperty( ref fCheckoutFixedVer, value, "CheckoutFixedVer" ) )
        {
          fCheckoutFixedVer = value;
          fPackage.ThisVersion = value == 1;
          OnPropertyChanged( () => CheckoutFixedVer );
        }
      }
    }

    private CheckoutPackage fPackage;
    private int fCheckoutVdm;
    private int fCheckoutFixedVer;
  }
}
