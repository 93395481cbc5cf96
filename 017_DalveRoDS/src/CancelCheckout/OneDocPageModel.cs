using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Packages;
using DalveRo.DS.Query;
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.CancelCheckout
{
  /// <summary>
  /// Page model for a single document: shows its details and, for a virtual document, the
  /// root-or-all choice.
  /// </summary>
  internal sealed class OneDocPageModel : BindableBase, IPurgeable
  {
    #region Fields

    private INls fNls;
    private IImages fImages;

    private RevertPackage fPackage;

    #endregion

    #region Constructors

    public OneDocPageModel(INls nls, IImages images)
    {
      fNls = nls;
      fImages = images;
    }

    #endregion

    #region Commands

    #endregion

    #region Public Properties

    public object Nls { get; private set; }

    public BitmapImage Icon { get; private set; }

    public string Name
    {
      get { return fPackage.Name; }
    }

    public string Version
    {
      get { return fPackage.Version.DfDisplay(); }
    }

    public string Type
    {
      get { return fPackage.Type; }
    }

    public string Format
    {
      get { return fPackage.Format; }
    }

    public bool IsVdm
    {
      get { return fPackage.IsVdm; }
    }

    /// <summary>
    /// Writes straight through to the package, so the choice is carried by the package list that is
    /// later reverted.
    /// </summary>
    public bool RootOnly
    {
      get { return fPackage.RootOnly; }
      set
      {
        if (fPackage.RootOnly != value)
        {
          fPackage.RootOnly = value;
        }
      }
    }

    public ICommand RevertCommand { get; private set; }
    #endregion

    #region IPurgeable

    /// <summary>
    /// Clears references only; the properties that read fPackage must not be used after this.
    /// </summary>
    public void Purge()
    {
      fNls = null;
      fImages = null;
      fPackage = null;
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// pkg may be null, as it is for an empty package list; the display properties dereference it
    /// and are then not to be read.
    /// </summary>
    public void Initialize(RevertPackage pkg, Action revert)
    {
      fPackage = pkg;
      _Initialize(revert);
    }
    #endregion

    #region Private Methods

    private void _Initialize(Action revert)
    {
      var t = _T(fNls);
      Nls = new
      {
        Warning = t("Warning"),
        Vdm = t("Vdm"),
        Root = t("Root"),
        All = t("All"),
        Revert = t("Revert"),
        Cancel = t("Cancel")
      };

      var format = fPackage?.Document;
      // Viewsets always use the vdoc icon; other documents use their format icon, falling back to
      // the type icon when the format has none. Without a package there is no icon.
      Icon = (format == null) ? null
        : (format.BaseType == CmsType.Viewset)
        ? fImages.Types["vdoc"]
        : (fImages.Formats[format.Format] ?? fImages.Types[format.Type]);
      RevertCommand = new DelegateCommand(revert);
      // Raised once after all values are set so bindings pick up Nls, Icon and the command
      // together.
      OnAllPropertiesChanged();
    }

    private Func<string, string> _T(INls nls)
    {
      return name => nls["CancelCheckout_" + name];
    }
    #endregion
  }
}
