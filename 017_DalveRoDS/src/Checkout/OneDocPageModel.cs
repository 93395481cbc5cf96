using System;
using System.Windows.Input;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Packages;
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Checkout
{
  /// <summary>
  /// Page for one configurable document: for a virtual document the root-or-all choice, for an
  /// old version the this-or-current choice. The choices are written straight to the package.
  /// </summary>
  internal sealed class OneDocPageModel : BindableBase, IPurgeable
  {
    private CheckoutPackage fPackage;

    public OneDocPageModel( INls nls )
    {
      Func<string, string> t = name => nls[ "Checkout_" + name ];
      Nls = new
      {
        Vdm = t( "Vdm" ),
        Root = t( "Root" ),
        All = t( "All" ),
        FixedVer = t( "FixedVer" ),
        Current = t( "CurrentVersion" ),
        This = t( "ThisVersion" ),
        Checkout = t( "Checkout" ),
        Cancel = t( "Cancel" )
      };
    }

    public void Purge()
    {
      fPackage = null;
    }

    public object Nls { get; }
    public string Name => fPackage?.Name;
    public string Version => fPackage?.Version.DfDisplay();
    public string Type => fPackage?.Type;
    public string Format => fPackage?.Format;
    public bool IsVdm => fPackage?.IsVdm ?? false;
    public bool VersionFixed => fPackage?.VersionFixed ?? false;

    public bool RootOnly
    {
      get { return fPackage?.RootOnly ?? true; }
      set { fPackage.RootOnly = value; }
    }

    public bool ThisVersion
    {
      get { return fPackage?.ThisVersion ?? false; }
      set { fPackage.ThisVersion = value; }
    }

    public ICommand CheckoutCommand { get; private set; }

    /// <summary>
    /// pkg is null when the command holds no package; the page then shows nothing.
    /// </summary>
    public void Initialize( CheckoutPackage pkg, Action checkout )
    {
      fPackage = pkg;
      CheckoutCommand = new DelegateCommand( checkout );
      OnAllPropertiesChanged();
    }
  }
}
