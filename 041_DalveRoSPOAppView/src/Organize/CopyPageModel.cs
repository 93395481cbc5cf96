/*
 * Backs the copy dialog by filling the view from the packages and sending the shared CopyInput to
 * the copy callback. Initialize stores the CopyInput. In silent mode it copies at once; otherwise
 * it reads the name and extension from the first package. OverwriteEnabled and SilentEnabled read
 * and write that CopyInput directly, so Initialize must run before the view binds to them. The
 * copy command puts the extension back on the edited name before handing the input on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Copy;

namespace DalveRo.SPO.App.View.Organize
{
  internal sealed class CopyPageModel : BindableBase, IPurgeable
  {
    CopyInput fInput;
    Action<CopyInput> fCopy;
    string fNewName;

    public void Purge() { this.Nullify(); }

    public dynamic Nls { get; set; }

    public bool HasOneItem { get; private set; }
    public bool WithinWeb { get; private set; }
    public string ContainerServerUrl { get; private set; }

    public string NewName
    {
      get { return fNewName; }
      set { if (SetProperty(ref fNewName, value)) OnPropertyChanged("NewName"); }
    }

    public string FileExt { get; private set; }
    public bool HasFileExt { get { return FileExt.HasValue(); } }

    public bool OverwriteEnabled
    {
      get { return fInput.OverwriteEnabled; }
      set
      {
        if (fInput.OverwriteEnabled != value)
        {
          fInput.OverwriteEnabled = value;
          OnPropertyChanged("OverwriteEnabled");
        }
      }
    }

    public bool SilentEnabled
    {
      get { return fInput.SilentEnabled; }
      set
      {
        if (fInput.SilentEnabled != value)
        {          
          fInput.SilentEnabled = value;
          OnPropertyChanged("SilentEnabled");
        }
      }
    }
    
    /// <summary>
    /// A new DelegateCommand is built each time this property is read.
    /// </summary>
    public ICommand CopyCommand{ get{ return new DelegateCommand(_Copy); } }
    public ICommand CancelCommand{ get; private set; }

    public void Initialize(IEnumerable<CopyPackage> pkgs, CopyInput input, Action<CopyInput> copy,
      Action cancel)
    {
      fInput = input;
      // In silent mode the copy runs with no prompt, and the view, fCopy and CancelCommand are
      // never set.
      if (fInput.SilentEnabled)
      {
        copy(fInput);
        return;
      }
      Initialize(pkgs, copy, cancel);
    }

    public void Initialize(IEnumerable<CopyPackage> pkgs, Action<CopyInput> copy, Action cancel)
    {
      // The sequence is counted twice and First is taken, so an empty sequence makes First throw.
      HasOneItem = (pkgs.Count() == 1);
      _InitializeView(pkgs.First(), pkgs.Count());
      fCopy = copy;
      CancelCommand = new DelegateCommand(cancel);
    }

    void _InitializeView(CopyPackage pkg, int cntPkg)
    {
      if (HasOneItem)
      {
        var srvUrl = pkg.ServerRelativeUrl;
        Nls.lblItems = srvUrl;
        // Example: "/a/Docs/report.docx" gives filename "report.docx", NewName "report" and
        // FileExt ".docx"; with no slash LastIndexOf returns -1 and Substring(0) keeps the whole
        // string.
        var lastSlash = srvUrl.LastIndexOf("/");
        var filename = srvUrl.Substring(lastSlash + 1);
        NewName = Path.GetFileNameWithoutExtension(filename);
        FileExt = Path.GetExtension(filename);
      }
      else
      {
        // With several items lblItems is used as a format string filled with the package count, so
        // "{0} items" and three packages give "3 items".
        Nls.lblItems = string.Format((string) Nls.lblItems, cntPkg);
      }

      var obj = pkg.Object;  
      var cnt = pkg.Container;

      // Set from whether MatchUrl matches the container's web-relative URL to the object's.
      WithinWeb = cnt.WebRelativeUrl.MatchUrl(obj.WebRelativeUrl);
      ContainerServerUrl = pkg.ContainerRelativeUrl.EnsureEndSlash();
    }

    void _Copy()
    {
      if (fNewName.HasValue())
      {
        // The stored extension is added back so the user edits only the base name; an empty name
        // leaves the input's NewName as it was.
        fInput.NewName = fNewName + FileExt;
      }

      fCopy(fInput);
    }
  }
}
