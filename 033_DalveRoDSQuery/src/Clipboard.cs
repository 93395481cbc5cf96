/*
 * Holds at most one clipboard package. Set replaces it, Clear drops it, and a MoveHereDone event
 * published on the shared IPubSub also clears it. IsEmpty is true exactly when no package is held.
 */
using System;

using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Packages;

using DalveRo.Kit.Events;

namespace DalveRo.DS.Query
{
  internal sealed class Clipboard : IDisposable, IClipboard
  {
    /// <summary>
    /// Subscribing in the constructor means the clipboard reacts to MoveHereDone from the moment it
    /// exists.
    /// </summary>
    public Clipboard(IPubSub pubsub)
    {
      fPubSub = pubsub;
      _Subscribe();
    }

    //
    // IDisposable
    //

    public void Dispose()
    {
      // The null check lets Dispose run more than once without failing.
      if (fPubSub != null)
      {
        fPubSub.Purge();
        fPubSub = null;
      }
      fPackage = null;
    }

    //
    // IClipboard
    //

    public bool IsEmpty
    {
      get { return fPackage == null; }
    }

    public ClipboardPackage Package
    {
      get { return fPackage; }
    }

    //
    // IClipboard
    //

    public void Set(CmsId cmsId, CmsId fromId, CmsType baseType, string display)
    {
      fPackage = new ClipboardPackage(cmsId, fromId, baseType, display);
    }

    public void Clear()
    {
      fPackage = null;
    }

    //
    // Handling
    //

    private void _Handle(MoveHereDone e)
    {
      Clear();
    }

    //
    // Events
    //

    private void _Subscribe()
    {
      fPubSub.Subscribe<MoveHereDone>(_Handle);
    }

    private IPubSub fPubSub;

    private ClipboardPackage fPackage;
  }
}
