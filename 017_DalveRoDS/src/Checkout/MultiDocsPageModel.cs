/*
 * View model for the multi-document page. It holds localized column and button texts, wraps each
 * package in a CheckoutPackageModel that shares those texts, and exposes the checkout action as a
 * command.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DalveRo.DS.Common;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.DS.Common.Packages;

namespace DalveRo.DS.Checkout
{
  internal sealed class MultiDocsPageModel : BindableBase, IPurgeable
  {
    public MultiDocsPageModel( INls nls )
    {
      Packages = new ObservableCollection<CheckoutPackageModel>();
      _Initialize( nls );
    }

    public void Purge()
    {
      Packages = null;
    }

    public dynamic Nls { get; private set; }
    public ObservableCollection<CheckoutPackageModel> Packages { get; private set; }
    public ICommand CheckoutCommand { get; private set; }

    /// <summary>
    /// Items are appended, not replaced. OnAllPropertiesChanged is needed because CheckoutCommand's
    /// setter raises no change notification. This must run before Purge, which sets Packages to
    /// null.
    /// </summary>
    public void Initialize( IEnumerable<CheckoutPackage> pkgs, Action checkout )
    {
      var items = pkgs.Select( pkg => new CheckoutPackageModel( pkg ) { Nls = Nls } );
      Packages.AddRange( items );
      CheckoutCommand = new DelegateCommand( checkout );
      OnAllPropertiesChanged();
    }

    private void _Initialize( INls nls )
    {
      // Keys are prefixed with "Checkout_", e.g. Root reads "Checkout_Root2".
      var t = _T( nls );
      Nls = new
      {
        ColName = t( "ColName" ),
        ColVersion = t( "ColVersion" ),
        ColVdm = t( "ColVdm" ),
        ColFixedVer = t( "ColFixedVer" ),
        Root = t( "Root2" ),
        All = t( "All2" ),
        Current = t( "CurrentVersion" ),
        This = t( "ThisVersion" ),
        Checkout = t( "Checkout" ),
        Cancel = t( "Cancel" )
      };
    }

    private Func<string, string> _T( INls nls )
    {
      return name => nls[ "Checkout_" + name ];
    }
  }
}
