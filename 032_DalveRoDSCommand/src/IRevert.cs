using System.Collections.Generic;
using DalveRo.DS.Common.Packages;

namespace DalveRo.DS.Command
{
    /// <summary>
    /// Implementations receive the triggering source as a plain string; the contract fixes no set
    /// of allowed values.
    /// </summary>
    public interface IRevert
    {
        /// <summary>
        /// Start revert process
        /// </summary>
        /// <param name="trigger">the source that triggers revert</param>
        /// <param name="pkgs">contents that needed to be reverted</param>
        void Process(string trigger, IEnumerable<RevertPackage> pkgs);
    }
}
