/*
 * Keeps at most one clipboard package per CMS site. Packages arrive through direct Set calls and
 * through pub/sub events. The constructor subscribes to ClipboardUpdated, which stores the event's
 * package, and to MoveDone, which drops the moved site's package. Dispose purges the pub/sub
 * before calling Nullify.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Clipboard;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Move;

namespace DalveRo.SPO.Query.Clipboard
{
// ========== internal sealed class Clipboard ========== //

internal sealed class Clipboard : IDisposable, IClipboard
{
    // ----- ctor ----- //
    
    public Clipboard(IPubSub pubsub)
    {
        fPubSub = pubsub;
        _Subscribe();
    }

    // ----- IDisposable ----- //

    public void Dispose()
    {
        fPubSub?.Purge();
        this.Nullify();
    }

    // ----- IClipboard ----- //

    public void Set(ClipboardPackage pkg)
    {
        // The existing package for the site is removed before anything is added, so an invalid
        // package works as a clear for that site. When no package exists, Remove(null) simply
        // returns false.
        var pack = Find(pkg.Site);
        fPackages.Remove(pack);
        if (pkg.IsValid)
        {
            fPackages.Add(pkg);
        }
    }

    public ClipboardPackage Find(CmsSite site)
    {
        // Sites are compared with ==, so a match depends on CmsSite's equality operator or on
        // reference identity.
        return fPackages.FirstOrDefault(pkg => pkg.Site == site);
    }
    
    public bool IsEmpty(CmsSite site)
    {
        return Find(site) == null;
    }
    
    // ----- privates ----- //

    private IPubSub fPubSub;
    private IList<ClipboardPackage> fPackages = new List<ClipboardPackage>();

    private void _Subscribe()
    {
        fPubSub
            .Subscribe<ClipboardUpdated>(_Handle)
            .Subscribe<MoveDone>(_Handle);
    }

    private void _Handle(ClipboardUpdated e)
    {
        Set(e.Package);
    }

    private void _Handle(MoveDone e)
    {
        _Clear(e.Site);
    }

    private void _Clear(CmsSite site)
    {
        // A MoveDone without a site clears the packages of every site.
        if (site == null)
        {
            fPackages.Clear();
            return;
        }
        var pack = Find(site);
        fPackages.Remove(pack);
    }
}

}
