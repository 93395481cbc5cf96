/*
 * Backs the move dialog by preparing the prompt from the packages and passing the shared MoveInput
 * to the move callback. Initialize stores the MoveInput and, when silent mode is on, moves right
 * away. Otherwise it sets the item label, editable name and extension from the first package. The
 * option properties write straight into that MoveInput, and the move command appends the extension
 * to the name before calling the move callback.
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
using DalveRo.SPO.Domain.Move;

namespace DalveRo.SPO.App.View.Organize {
  internal sealed class MovePageModel : BindableBase, IPurgeable {
    MoveInput fInput;
    Action<MoveInput> fMove;
    string fNewName;

    public void Purge() { this.Nullify(); }

    public dynamic Nls { get; set; }

    public bool HasOneItem { get; private set; }
    public string ContainerServerUrl { get; private set; }

    public string NewName {
      get { return fNewName; }
      set { if (SetProperty(ref fNewName, value)) OnPropertyChanged("NewName"); }
    }

    public string FileExt { get; private set; }
    public bool HasFileExt { get { return FileExt.HasValue(); } }

    public bool OverwriteEnabled {
      get { return fInput.OverwriteEnabled; }
      set {
        if (fInput.OverwriteEnabled != value) {
          fInput.OverwriteEnabled = value;
          OnPropertyChanged("OverwriteEnabled");
        }
      }
    }

    public bool SilentEnabled {
      get { return fInput.SilentEnabled; }
      set {
        if (fInput.SilentEnabled != value) {
          fInput.SilentEnabled = value;
          OnPropertyChanged("SilentEnabled");
        }
      }
    }

    /// <summary>
    /// Each read returns a fresh DelegateCommand bound to _Move.
    /// </summary>
    public ICommand MoveCommand { get { return new DelegateCommand(_Move); } }
    public ICommand CancelCommand { get; private set; }

    public void Initialize(IEnumerable<MovePackage> pkgs, MoveInput input, Action<MoveInput> move,
      Action cancel) {
      fInput = input;
      // A silent move skips all view setup, so fMove and CancelCommand stay unset.
      if (fInput.SilentEnabled) {
        move(fInput);
        return;
      }
      Initialize(pkgs, move, cancel);
    }

    public void Initialize(IEnumerable<MovePackage> pkgs, Action<MoveInput> move, Action cancel) {
      // An empty sequence makes First throw.
      HasOneItem = (pkgs.Count() == 1);
      _InitializeView(pkgs.First(), pkgs.Count());
      fMove = move;
      CancelCommand = new DelegateCommand(cancel);
    }

    void _InitializeView(MovePackage pkg, int pkgCount) {
      if (HasOneItem) {
        var srvUrl = pkg.ServerRelativeUrl;
        Nls.lblItems = srvUrl;
        // For "/x/Lib/plan.xlsx" the name shown is "plan" and FileExt is ".xlsx"; a URL with no
        // slash is taken whole.
        var lastSlash = srvUrl.LastIndexOf("/");
        var filename = srvUrl.Substring(lastSlash + 1);
        NewName = Path.GetFileNameWithoutExtension(filename);
        FileExt = Path.GetExtension(filename);
      } else {
        // lblItems acts as a format string that receives the package count.
        Nls.lblItems = string.Format((string) Nls.lblItems, pkgCount);
      }

      ContainerServerUrl = pkg.ContainerRelativeUrl.EnsureEndSlash();
    }

    void _Move() {
      if (fNewName.HasValue()) {
        // Only a non-empty edited name replaces the input's NewName, always with the original
        // extension appended.
        fInput.NewName = fNewName + FileExt;
      }

      fMove(fInput);
    }
  }
}
