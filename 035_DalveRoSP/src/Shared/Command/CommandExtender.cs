/*
 * Adds action keys to a candidate set that the caller passes in, with one entry point for
 * containers and one for single nodes. Both entry points skip null nodes and nodes whose
 * IsWorkInProgress is true. A container gains keys 1021 and 1008 only when it is an
 * SpContainerViewModel that can contain folders. A node gains keys 30 and 35, plus further keys
 * chosen from its lock status.
 */
using DalveRo.SP.Common.Extension;
using DalveRo.SP.Common.Model;
using DalveRo.SP.ViewModel;
using DalveRo.Wpf.Library.Command;
using DalveRo.Wpf.Library.ViewModel;
using DalveRo.Library.Work;

namespace DalveRo.SP.Shared.Command
{
    /// <summary>
    /// Provides services to make <see cref="ICandidateCommandProvider"/> he able to calculate new effective action keys. 
    /// (i.e. 1060 UnlockAction can only be responsed to the LockOwner)
    /// </summary>
    internal sealed class CommandExtender : ICommandExtender
    {
        /// <summary>
        /// The mode argument is not read, and the set is only added to, so keys the caller already
        /// put in stay.
        /// </summary>
        public void ExtendContainerCandidateCommands(IXNodeViewModel node, CommandMode mode, ActionKeySet actions)
        {
            if (!_ShouldExtendCandidateCommands(node))
                return;
            if(_ShouldContainerHaveFolder(node))
            {
                actions.Add(1021);
                actions.Add(1008);
            }
        }

        public void ExtendNodeCandidateCommands(IXNodeViewModel node, CommandMode mode, ActionKeySet actions)
        {
            if (!_ShouldExtendCandidateCommands(node))
                return;
            actions.Add(30);
            actions.Add(35);
            // Locked by the owner, directly or in the personal cache, adds 1060; locked by another
            // adds 1061; locked by the owner in the shared cache adds both. Any other status adds
            // nothing beyond 30 and 35.
            switch (node.LockStatus())
            {
                case XLockStatus.IsLockedByOwner:
                case XLockStatus.IsLockedByOwnerInPersonalCache:
                    actions.Add(1060);
                    break;
                case XLockStatus.IsLockedByOther:
                    actions.Add(1061);
                    break;
                case XLockStatus.IsLockedByOwnerInSharedCache:
                    actions.Add(1060);
                    actions.Add(1061);
                    break;
            }
        }

        /// <summary>
        /// This is the shared guard for both entry points.
        /// </summary>
        private static bool _ShouldExtendCandidateCommands(IXNodeViewModel node)
        {
            return node != null && !node.IsWorkInProgress;
        }
        private static bool _ShouldContainerHaveFolder(IXNodeViewModel node)
        {
            // Any node that is not an SpContainerViewModel gives false, so such nodes never gain
            // 1021 or 1008 here.
            var container = node as SpContainerViewModel;
            return container != null && container.CanContainFolder;
        }
    }
}
