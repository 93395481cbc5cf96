/*
 * Builds command view models from a list of CommandInfo entries that subclasses supply.
 * CreateCommandCollection first lets the subclass append entries through
 * _ExtendCommandInfoCollectionCore and _AddCommandInfoCollection. It then maps each entry to a
 * command that calls the given action with that entry's id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DalveRo.SP.Common.Service;
using DalveRo.Wpf.Library.Command;

namespace DalveRo.SP.Common.Command
{
    public class CommandFactoryBase
    {
        #region Fields

        private readonly IImageService fImageService;
        private readonly IL10NService fL10NService ;
        
        #region Constructor

        protected CommandFactoryBase(IImageService imageService, IL10NService l10NService)
        {
            fImageService = imageService;
            fL10NService = l10NService;
        }
        
        #endregion

        private readonly List<CommandInfo> fCommandInfoCollection = new List<CommandInfo>();

        #endregion

        #region Public Methods

        public IEnumerable<ICommandViewModel> CreateCommandCollection(Action<int> action)
        {
            _ExtendCommandInfoCollectionCore();
            // Select is deferred, so commands are built only when the result is enumerated, and
            // each enumeration builds new ones.
            return fCommandInfoCollection.Select(cmdInfo => _CreateCommand(cmdInfo, action));
        }

        #endregion

        #region Overridables

        protected virtual void _ExtendCommandInfoCollectionCore()
        { }

        #endregion

        #region _ Operations

        protected void _AddCommandInfoCollection(IEnumerable<CommandInfo> items)
        {
            fCommandInfoCollection.AddRange(items);
        }

        protected ICommandViewModel _CreateCommand(CommandInfo cmdInfo, Action<int> action)
        { 
            // Name prefers Item5 and falls back to localizing Item3. Custom is true for ids of
            // 3000 and up, so id 3005 is custom and 1000 is not.
            return new CommandViewModel(cmdInfo.Item1)
				{
					Icon = fImageService[cmdInfo.Item2],
					Name = cmdInfo.Item5 ?? fL10NService[cmdInfo.Item3],
					Command = new Microsoft.Practices.Prism.Commands.DelegateCommand(() => action(cmdInfo.Item1)),
					GroupId = cmdInfo.Item4,
					Custom = CommandInfo.IsCustom(cmdInfo.Item1)
				};
        }

        #endregion
    }
}
