using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DalveRo.Library.Work;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.Wpf.Library.Command
{
    /// <summary>
    /// Base of the command providers: the factory's commands, of which a refresh activates those
    /// whose keys the target offers. ActiveCommands holds the active ones in the factory's order,
    /// with a null between two groups.
    /// </summary>
    public abstract class CommandProviderBase : ICommandProvider
    {
        private readonly ICommandFactory fCommandFactory;
        private List<ICommandViewModel> fCommands;

        protected CommandProviderBase()
        {
        }

        protected CommandProviderBase(ICommandFactory commandFactory)
        {
            fCommandFactory = commandFactory;
        }

        public ObservableCollection<ICommandViewModel> ActiveCommands { get; } = new ObservableCollection<ICommandViewModel>();

        /// <summary>
        /// Lets the owner add or remove candidate keys for a target and mode before they are
        /// activated.
        /// </summary>
        public Action<IXNodeViewModel, CommandMode, ActionKeySet> CandidateCommandsExtender { get; set; }

        public bool IsActionActive(int actionKey)
        {
            return ActiveCommands.Any(c => c != null && c.ActionKey == actionKey);
        }

        public void SetCommandService(ICommandService commandService)
        {
            _CommandService = commandService;
        }

        public void RefreshCommandStates(IXNodeViewModel node, CommandMode mode)
        {
            _RefreshCommandStatesCore(node, mode);
        }

        public void RefreshCommandStates(IEnumerable<IXNodeViewModel> nodes, CommandMode mode)
        {
            _RefreshCommandStatesCore(nodes, mode);
        }

        public void ResetCommandStates()
        {
            _Commands.ForEach(c => c.Deactivate());
            ActiveCommands.Clear();
        }

        public void ExecuteCommand(int actionKey)
        {
            _ExecuteCommandCore(actionKey);
        }

        protected ICommandService _CommandService { get; private set; }

        protected virtual void _RefreshCommandStatesCore(IXNodeViewModel node, CommandMode mode)
        {
        }

        /// <summary>
        /// Providers that act on one node refresh for the first.
        /// </summary>
        protected virtual void _RefreshCommandStatesCore(IEnumerable<IXNodeViewModel> nodes, CommandMode mode)
        {
            _RefreshCommandStatesCore(nodes.FirstOrDefault(), mode);
        }

        protected virtual void _ExecuteCommandCore(int actionKey)
        {
        }

        /// <summary>
        /// Activates the factory's commands whose keys are in the set and deactivates the rest.
        /// </summary>
        protected void _ActivateCommands(ActionKeySet actionKeys)
        {
            foreach (var command in _Commands)
            {
                if (actionKeys.HasAction(command.ActionKey))
                {
                    command.Activate();
                }
                else
                {
                    command.Deactivate();
                }
            }
            _InitializeActiveCommands(_Commands.Where(c => c.IsActive));
        }

        /// <summary>
        /// Gives the active command of that key the sub-commands, read now.
        /// </summary>
        protected void _ActivateSubCommands(int actionKey, IEnumerable<ICommandViewModel> subCommands)
        {
            var command = ActiveCommands.FirstOrDefault(c => c != null && c.ActionKey == actionKey);
            if (command != null)
            {
                command.RefreshSubItems(subCommands);
            }
        }

        /// <summary>
        /// Makes the given commands the active ones, a null between two groups.
        /// </summary>
        protected void _InitializeActiveCommands(IEnumerable<ICommandViewModel> commands)
        {
            ActiveCommands.Clear();
            ICommandViewModel previous = null;
            foreach (var command in commands.ToList())
            {
                if (previous != null && command != null && previous.GroupId != command.GroupId)
                {
                    ActiveCommands.Add(null);
                }
                ActiveCommands.Add(command);
                previous = command;
            }
        }

        private List<ICommandViewModel> _Commands
        {
            get
            {
                if (fCommands == null)
                {
                    fCommands = fCommandFactory == null
                        ? new List<ICommandViewModel>()
                        : fCommandFactory.CreateCommandCollection(ExecuteCommand).ToList();
                }
                return fCommands;
            }
        }
    }

    /// <summary>
    /// A provider that hands each refresh to the provider that fits the target, and shows that
    /// one's commands.
    /// </summary>
    public abstract class CompositeCommandProviderBase : ICommandProvider
    {
        public ObservableCollection<ICommandViewModel> ActiveCommands { get; } = new ObservableCollection<ICommandViewModel>();

        public bool IsActionActive(int actionKey)
        {
            var provider = _CommandProviderCore;
            return provider != null && provider.IsActionActive(actionKey);
        }

        public void SetCommandService(ICommandService commandService)
        {
            _SetCommandServiceCore(commandService);
        }

        public void RefreshCommandStates(IXNodeViewModel node, CommandMode mode)
        {
            _TargetNode = node;
            var provider = _CommandProviderCore;
            if (provider != null)
            {
                provider.RefreshCommandStates(node, mode);
            }
            _TakeActiveCommands(provider);
        }

        public void RefreshCommandStates(IEnumerable<IXNodeViewModel> nodes, CommandMode mode)
        {
            var targets = nodes.ToList();
            _TargetNode = targets.FirstOrDefault();
            var provider = _CommandProviderCore;
            if (provider != null)
            {
                provider.RefreshCommandStates(targets, mode);
            }
            _TakeActiveCommands(provider);
        }

        public void ResetCommandStates()
        {
            _ResetCommandStatesCore();
            ActiveCommands.Clear();
        }

        public void ExecuteCommand(int actionKey)
        {
            var provider = _CommandProviderCore;
            if (provider != null)
            {
                provider.ExecuteCommand(actionKey);
            }
        }

        /// <summary>
        /// The node of the last refresh.
        /// </summary>
        protected IXNodeViewModel _TargetNode { get; private set; }

        /// <summary>
        /// The provider for the current target; null for none.
        /// </summary>
        protected abstract ICommandProvider _CommandProviderCore { get; }

        protected virtual void _SetCommandServiceCore(ICommandService commandService)
        {
        }

        protected virtual void _ResetCommandStatesCore()
        {
        }

        private void _TakeActiveCommands(ICommandProvider provider)
        {
            ActiveCommands.Clear();
            if (provider != null)
            {
                foreach (var command in provider.ActiveCommands)
                {
                    ActiveCommands.Add(command);
                }
            }
        }
    }
}
