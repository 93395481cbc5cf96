/*
 * Carries a checkout request: one or more packages to check out, the session they belong to, and a
 * settable message that can be attached to it afterwards.
 */
namespace DalveRo.SPO.Domain.Checkout
{
    using System.Collections.Generic;
    using DalveRo.SPO.Domain.Connect;

    public sealed class Checkout : Message
    {
        public Checkout(string src, CheckoutPackage pkg, ISession session) : base(src)
        {
            // Wraps the single package in a one-element array so both constructors expose the same
            // sequence shape.
            Packages = new[] {pkg};
            Session = session;
        }
        public Checkout(Message src, IEnumerable<CheckoutPackage> pkgs, ISession session) : base(src)
        {
            Packages = pkgs;
            Session = session;
        }

        public IEnumerable<CheckoutPackage> Packages { get; }
        public ISession Session { get; }
        public Message PendingMessage { get; set; }
    }
}
