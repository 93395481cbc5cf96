// Stand-in for Prism 4's IActiveAware (Microsoft.Practices.Prism), which no registry serves.
using System;

namespace Microsoft.Practices.Prism
{
    public interface IActiveAware
    {
        bool IsActive { get; set; }

        event EventHandler IsActiveChanged;
    }
}
