using System.Threading;

namespace DalveRo.Library
{
    /// <summary>
    /// Hands out ids one after another from StartId on; safe to call from several threads.
    /// </summary>
    public sealed class Sequencer : ISequencer
    {
        private int fLastId;

        public int StartId
        {
            set { Interlocked.Exchange(ref fLastId, value - 1); }
        }

        public int NextId
        {
            get { return Interlocked.Increment(ref fLastId); }
        }
    }
}
