using System;

namespace DalveRo.Wpf.Library.Base
{
    /// <summary>
    /// A flag that guards against re-entry: set while a LatchScope is open.
    /// </summary>
    public sealed class Latch
    {
        public Latch(bool isLatched)
        {
            IsLatched = isLatched;
        }

        public bool IsLatched { get; internal set; }
    }

    /// <summary>
    /// Sets the latch for the length of a using block and restores what it was before.
    /// </summary>
    public sealed class LatchScope : IDisposable
    {
        private readonly Latch fLatch;
        private readonly bool fWasLatched;

        public LatchScope(Latch latch)
        {
            fLatch = latch;
            fWasLatched = latch.IsLatched;
            latch.IsLatched = true;
        }

        public void Dispose()
        {
            fLatch.IsLatched = fWasLatched;
        }
    }
}
