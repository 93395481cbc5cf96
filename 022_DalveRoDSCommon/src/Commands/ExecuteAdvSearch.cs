/*
 * Pairs an advanced-search package with a cancellation source. Token reads the source's token on
 * each access, so cancelling the source is seen through the token.
 */
using System.Threading;
using DalveRo.DS.Common.Packages;

namespace DalveRo.DS.Common.Commands {
    public sealed class ExecuteAdvSearch {
        private CancellationTokenSource fCts;

        public ExecuteAdvSearch(AdvSearchPackage pkg, CancellationTokenSource cts) {
            this.Package = pkg;
            fCts = cts;
        }

        public AdvSearchPackage Package { get; private set; }

        public CancellationToken Token { get { return fCts.Token; } }
    }
}
