/*
 * Declares the command contracts for content operations, each a single Process method that takes a
 * trigger string plus one package or a sequence of packages. In the implementations shown, Process
 * returns at once after starting background work. The trigger is copied onto the progress,
 * completion and failure events they publish, so listeners can match results to the request.
 */
using System.Collections.Generic;

using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Content;
using Renrilio.Garredex.FS.DataModel.Core.Properties;

using DalveRo.Kit.Events;
using DalveRo.Kit.Async;
using DalveRo.Kit.Extensions;
using DalveRo.Log;
using DalveRo.Kit.Wpf.Extensions;

using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Dfs;
using DalveRo.DS.Common.Models;
using DalveRo.DS.Common.Packages;

namespace DalveRo.DS.Command
{
  //---------------------------
  public interface ICheckin
  {
    /// <summary>
    /// Takes a sequence so several items can be handled in one call, unlike the single-package
    /// contracts such as ICopy or IMove.
    /// </summary>
    void Process(string trigger, IEnumerable<CheckinPackage> pkgs);
  }

  //---------------------------
  public interface ICheckout
  {
    void Process(string trigger, IEnumerable<CheckoutPackage> pkgs);
  }

  //---------------------------
  public interface ICopy
  {
    void Process(string trigger, CopyPackage pkg);
  }

  //---------------------------
  public interface ICreate
  {
    void Process(string trigger, CreatePackage pkg);
  }

  //---------------------------
  public interface IDelete
  {
    void Process(string trigger, DeletePackage pkg);
  }

  public interface IExport
  {
    /// <summary>
    /// The only contract with an extra argument: the folder the exported packages go to.
    /// </summary>
    void Process(string trigger, IEnumerable<ExportPackage> pkgs, string exportFolder);
  }


  //---------------------------
  public interface IImport
  {
    void Process(string trigger, ImportPackage pkg);
  }

  //---------------------------
  public interface IMove
  {
    void Process(string trigger, MovePackage pkg);
  }

  //---------------------------
  public interface IProperty
  {
    void Process(string trigger, PropertiesPackage pkg);
  }

  //---------------------------
  public interface IRevert
  {
    void Process(string trigger, IEnumerable<RevertPackage> pkgs);
  }
}
