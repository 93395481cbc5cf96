/*
 * Carries the resources an operation targets as locators and derives from them a display name and
 * ids; InlineViewManager and OperationController read it.
 */
namespace DalveRo.SP.Event
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using DalveRo.Library.Feature;
    using DalveRo.SP.Display.Base;
    using DalveRo.SP.Common.Model;


	#region Event
    internal sealed class OperationRequestedEvent: ActionRequestedEventBase
    {
        #region Private

        private IEnumerable<ISpLocator>        fLocators        = default(IEnumerable<ISpLocator>);
        #endregion


        #region Public

        public IEnumerable<ISpLocator> Locators
        {
            get
            {
                return this.fLocators;
            }
            set
            {
                this.fLocators      = value;
                // SingleTarget is recomputed on every assignment: true only for a non-null
                // sequence of exactly one locator, so null, empty or several locators clear it.
                this.SingleTarget   = this.Locators != null && this.Locators.Count() == 1;
            }
        }
        public string                  ResourceName
        {
            get
            {
                // Throws if Locators is null; an empty sequence gives an empty name.
                if(!this.Locators.Any())
                {
                    return string.Empty;
                }
                return this.Locators.First().Name;
            }
        }
        public IEnumerable<string>     ResourceIds
        {
            get
            {
                return this.Locators.Select(l => l.AbsoluteUrl);
            }
        }
        #endregion
    }
	#endregion
} // namespace DalveRo.SP.Event
