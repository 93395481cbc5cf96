/*
 * Drives the renaming of a tree node. Request checks the node, asks handlers whether the rename is
 * allowed, prompts for a new name and builds the command event, and Execute publishes that event.
 * Request returns null at each point where the flow stops: a null node, a parent that is not a
 * container, a validation error, or an empty name. A container is renamed with RenameSubfolder and
 * gets no warning text; any other node uses RenameNode.
 */
using System.Linq;
using DalveRo.Library;
using DalveRo.Library.Model;
using DalveRo.Library.X;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Event;
using DalveRo.Wpf.Library.Service;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.UseCase
{
    internal sealed class RenameNodeUseCase
    {
        readonly IL10NService fL10NService;
        readonly IPublisher fPubSub;
        readonly IShellService fShellService;
        readonly DalveRo.SP.Shared.Message.IMessageProvider fMessageProvider;

        public RenameNodeUseCase(IXspServiceProvider xspProvider, IPubSub pubsub, IShellService shellService, DalveRo.SP.Shared.Message.IMessageProvider messageProvider)
        {
            fL10NService = xspProvider.Display;
            fPubSub = pubsub;
            fShellService = shellService;
            fMessageProvider = messageProvider;
        }

        public CommandRequestedEvent Request(IXNodeViewModel node)
        {
            if (node == null)
            {
                return null;
            }

            // A node whose parent is not a container, such as a root, cannot be renamed.
            var parent = node.Parent as IXContainerViewModel;
            if (parent == null)
            {
                return null;
            }

            var isContainer = node is IXContainerViewModel;
            var xIdPath = node.CreateIdPath();
            if (!_ShouldRenameNode(xIdPath, isContainer))
            {
                return null;
            }

            // The prompt runs only after validation passes, so a rejected node never shows the
            // input box.
            var newNodeName = _QueryNewNodeName(node, isContainer);
            if (string.IsNullOrEmpty(newNodeName))
            {
                return null;
            }

            return _RequestRenameNode(parent, node, isContainer, newNodeName);
        }

        /// <summary>
        /// Publishes only when Request produced an event; every stopping case is silent apart from
        /// the validation error box.
        /// </summary>
        public void Execute(DalveRo.Wpf.Library.ViewModel.IXNodeViewModel node)
        {
            var evt = Request(node);
            if (evt != null)
            {
                fPubSub.Publish(evt);
            }
        }

        // Privates

        string _QueryNewNodeName(IXNodeViewModel node, bool isContainer)
        {
            var nodeName = node.Name;
            var inputMessage = fL10NService.Emplace(NlsKey.MsgInputNameForRename, nodeName);
            var title = fL10NService[NlsKey.InputBoxTitleNodeName];
            var msg = string.Empty;
            if (!isContainer)
            {
                msg = fMessageProvider.CreateWarningMessage(new IXNodeViewModel[] { node }, ActionKey.RenameNode);
            }

            // The box opens prefilled with the current name; a warning, when present, follows the
            // prompt after two blank lines ("\n\n\n").
            return fShellService.InputBox(string.IsNullOrEmpty(msg) ? inputMessage : string.Join("\n\n\n", inputMessage, msg),
                title, defaultValue: nodeName);
        }

        bool _ShouldRenameNode(IXIdPath xIdPath, bool isContainer)
        {
            // The event carries the anchor id's path as the node name, so handlers validate by
            // path and can set HasError and Error.
            var evt = new NodeRenameRequestedEvent( /* nodeName */ xIdPath.AnchorId.Path)
                {
                    IsContainer = isContainer
                };
            fPubSub.Publish(evt);

            if (evt.HasError)
            {
                // The error is shown to the user here, and the false return then stops the rename.
                fShellService.ErrorBox( /* message */ evt.Error, /* title */ fL10NService[NlsKey.TitleError]);
            }

            return !evt.HasError;
        }

        static CommandRequestedEvent _RequestRenameNode(IXContainerViewModel container, IXNodeViewModel node, bool isContainer,
            string newNodeName)
        {
            var xIdPath = node.CreateIdPath();
            var actionKey = isContainer ? ActionKey.RenameSubfolder : ActionKey.RenameNode;
            return new CommandRequestedEvent
                {
                    IdPaths = new IXIdPath[] { xIdPath },
                    ActionKey = actionKey,
                    ModifiedName = newNodeName,
                    DuplicateName = container.FindChildByName(newNodeName) != null
                };
        }
    }
}
