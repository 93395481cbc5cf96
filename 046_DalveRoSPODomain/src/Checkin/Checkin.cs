/*
 * Carries a check-in request: the packages to check in, the session, and an optional silent
 * check-in flag that stays null until set.
 */
using System.Collections.Generic;
using DalveRo.SPO.Domain.Connect;

namespace DalveRo.SPO.Domain.Checkin {
    public sealed class Checkin : Message {
        /// <summary>
        /// Wraps the single package in a one-element array, so Packages is never null when built
        /// this way.
        /// </summary>
        public Checkin(string src, CheckinPackage pkg, ISession session) : base(src) => (Packages, Session) = (new[] { pkg }, session);
        public Checkin(Message src, IEnumerable<CheckinPackage> pkgs, ISession session) : base(src) => (Packages, Session) = (pkgs, session);
        public IEnumerable<CheckinPackage> Packages { get; }
        public ISession Session { get; }
        public bool? SilentCheckinEnabled { get; set; }
    }
}
