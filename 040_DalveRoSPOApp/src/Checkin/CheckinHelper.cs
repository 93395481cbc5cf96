/*
 * Builds the data a check-in dialog shows from a set of check-in packages, and publishes a
 * PreviewCheckin command so subscribers can cancel a check-in. CreateViewData keeps the packages
 * it was given, and ReleasePackages returns them once and clears the field, so a second release
 * without a new CreateViewData returns null. The version scheme, mode and version are merged
 * across every package, with settings giving the default mode. Purge purges the pub/sub and then
 * nullifies the helper.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit;
using DalveRo.Kit.Cms;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Checkin;
using DalveRo.SPO.Domain.Settings;

namespace DalveRo.SPO.App.Checkin {

  internal sealed class CheckinHelper: IPurgeable {

    public CheckinHelper(IPubSub pubsub, ISettings settings) {
      fPubSub   = pubsub;
      fSettings = settings;
    }

    public void Purge() {
      fPubSub?.Purge();
      this.Nullify();
    }

    public dynamic Nls { get; set; }

    /// <summary>
    /// Packages marked SkipPreview are left out of the id list. The check-in may go on only when no
    /// subscriber set Cancelled on the published command.
    /// </summary>
    public bool PreviewCheckin(IEnumerable<CheckinPackage> pkgs, Domain.Message src) {
      var ids = 
        pkgs.Where(pkg => !pkg.SkipPreview).Select(pkg => pkg.ChronicleId).ToArray();
      var cmd = new PreviewCheckin(src, ids);
      fPubSub.Publish(cmd);
      return !cmd.Cancelled;
    }

    public CheckinViewData CreateViewData(IEnumerable<CheckinPackage> pkgs, System.Action cancel, Domain.Message src) {
      fPackages = pkgs;
      return new CheckinViewData {
        Source        = src,
        Title         = _GetTitle(pkgs),
        VersionScheme = _GetVersionScheme(pkgs),
        VersionMode   = GetVersionMode(pkgs),
        Version       = _GetVersion(pkgs),
        Cancel        = cancel,
        Multiple      = pkgs.Count() > 1
      };
    }

    public IEnumerable<CheckinPackage> ReleasePackages() {
      var pkgs  = fPackages;
      fPackages = null;
      return pkgs;
    }

    private string _GetTitle(IEnumerable<CheckinPackage> pkgs) {
      int count = pkgs.Count();
      // Any count other than one, zero included, uses the CheckinAll format with the count.
      // Exactly one package uses the Checkin format with that package's name.
      return count != 1 ? string.Format(Nls.CheckinAll, count) : string.Format(Nls.Checkin, pkgs.First().Name);
    }

    private CmsVersionScheme _GetVersionScheme(IEnumerable<CheckinPackage> pkgs) {
      // A single package with no versioning turns versioning off for the whole set. Otherwise
      // Major needs every package to be Major, so Major plus Minor gives Minor. An empty set
      // passes All and gives Major.
      if (pkgs.Any(pkg => pkg.VersionScheme == CmsVersionScheme.None)) {
        return CmsVersionScheme.None;
      }
      if (pkgs.All(pkg => pkg.VersionScheme == CmsVersionScheme.Major)) {
        return CmsVersionScheme.Major;
      }
      return CmsVersionScheme.Minor;
    }

    public CmsVersionMode GetVersionMode(IEnumerable<CheckinPackage> pkgs) {
      var scheme = _GetVersionScheme(pkgs);
      if (scheme == CmsVersionScheme.None) {
        return CmsVersionMode.None;
      }
      var mode = fSettings.CheckinVersionDefault;
      // The settings default is used as is, except that Minor is raised to Major when the merged
      // scheme only allows Major. Example: default Minor with all packages Major gives Major.
      return mode == CmsVersionMode.Minor && scheme == CmsVersionScheme.Major ? CmsVersionMode.Major : mode;
    }

    private CmsVersion _GetVersion(IEnumerable<CheckinPackage> pkgs) {
      // Only a single package keeps its own version; any other count gets CmsVersion.Default.
      return pkgs.Count() != 1 ? CmsVersion.Default : pkgs.First().Version;
    }

    private IPubSub                         fPubSub;
    private ISettings                       fSettings;
    private IEnumerable<CheckinPackage>     fPackages;
  }
}
