/*
 * Exposes a held delegate through a single read-only Target property.
 */
using System;

namespace DalveRo.Kit.Events
{
    public interface IDelegateReference
    {
        Delegate Target { get; }
    }
}
