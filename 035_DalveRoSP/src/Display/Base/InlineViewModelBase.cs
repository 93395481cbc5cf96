namespace DalveRo.SP.Display.Base
{
	using System.Windows.Input;

	using DalveRo.SP.Common.Base;
	using DalveRo.SP.Common.Service;

	/// <summary>
	/// A base class for all inline view models.
	/// </summary>
	internal class InlineViewModelBase : ViewModelBase
	{
		#region Fields
		/// <summary>
		/// Backing field for the visibility state of the view model.
		/// </summary>
		private bool fIsVisible;

		/// <summary>
		/// Backing field for the message.
		/// </summary>
		private string fMessage;

		/// <summary>
		/// Backing field for the accept command.
		/// </summary>
		private ICommand fAcceptCommand;

		/// <summary>
		/// Backing field for the cancel command.
		/// </summary>
		private ICommand fCancelCommand;
		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="InlineViewModelBase"/> class.
		/// </summary>
		/// <param name="xspProvider">The DalveRo SharePoint service provider.</param>
		/// <param name="prismProvider">The PRISM service provider.</param>
		protected InlineViewModelBase(IXspServiceProvider xspProvider, DalveRo.Wpf.Library.Service.IPrismServiceProvider prismProvider) : base(xspProvider, prismProvider)
		{
		}
		#endregion

		#region Properties
		#region Localization
		/// <summary>
		/// Gets the text for the accept button.
		/// </summary>
		public string ButtonTextAccept
		{
			// Every text is looked up on each get, so a binding refreshed after a language change
			// picks up the current value.
			get { return L10NService[SP.Common.Service.NlsKey.buttonTextAccept]; }
		}

		/// <summary>
		/// Gets the text for the cancel button.
		/// </summary>
		public string ButtonTextCancel
		{
			get { return L10NService[SP.Common.Service.NlsKey.buttonTextCancel]; }
		}

		/// <summary>
		/// Gets the text for the close button.
		/// </summary>
		public string ButtonTextClose
		{
			get { return L10NService[SP.Common.Service.NlsKey.buttonTextClose]; }
		}

		/// <summary>
		/// Gets the text for the edit button.
		/// </summary>
		public string ButtonTextEdit
		{
			get { return L10NService[SP.Common.Service.NlsKey.buttonTextEdit]; }
		}

		/// <summary>
		/// Gets the text for the save button.
		/// </summary>
		public string ButtonTextSave
		{
			get { return L10NService[SP.Common.Service.NlsKey.buttonTextSave]; }
		}

		/// <summary>
		/// Gets the text for the revert button.
		/// </summary>
		public string ButtonTextRevert
		{
			get { return L10NService[SP.Common.Service.NlsKey.buttonTextRevert]; }
		}

		/// <summary>
		/// Gets the text for Version Selection title.
		/// </summary>
		public string VersionSelectionTitle
		{
			get { return L10NService[SP.Common.Service.NlsKey.buttonTextVersionSelectionTitle]; }
		}

		/// <summary>
		/// Gets the text for minor version description.
		/// </summary>
		public string MinorVersionDescription
		{
			get { return L10NService[SP.Common.Service.NlsKey.tooltipTextMinorVersion]; }
		}

		/// <summary>
		/// Gets the text for major version description.
		/// </summary>
		public string MajorVersionDescription
		{
			get { return L10NService[SP.Common.Service.NlsKey.tooltipTextMajorVersion]; }
		}

		/// <summary>
		/// Gets the text for same version description.
		/// </summary>
		public string SameVersionDescription
		{
			get { return L10NService[SP.Common.Service.NlsKey.tooltipTextSameVersion]; }
		}

		/// <summary>
		/// Gets the text for title when comments section is expanded.
		/// </summary>
		public string CommentsTitle
		{
			get { return L10NService[SP.Common.Service.NlsKey.commentsHeaderText]; }
		}

		/// <summary>
		/// Gets the text for title when options section is expanded.
		/// </summary>
		public string OptionsTitle
		{
			get { return L10NService[SP.Common.Service.NlsKey.optionsHeaderText]; }
		}

		/// <summary>
		/// Gets the text for show all tool tip.
		/// </summary>
		public string ShowAllProperties
		{
			get { return L10NService[SP.Common.Service.NlsKey.checkinAllDoclibPropertiesTooltip]; }
		}

		/// <summary>
		/// Gets the text for show summary tool tup.
		/// </summary>
		public string ShowPropertiesSummary
		{
			get { return L10NService[SP.Common.Service.NlsKey.checkinSummaryDoclibPropertiesTooltip]; }
		}

		/// <summary>
		/// Gets the placeholder text for the search box.
		/// </summary>
		public string SearchTextHint
		{
			get { return L10NService[SP.Common.Service.NlsKey.searchboxDefaultText]; }
		}

		/// <summary>
		/// Gets the text for the browse button.
		/// </summary>
		public string Browse
		{
			get { return L10NService[SP.Common.Service.NlsKey.buttonTextBrowse]; }
		}
		#endregion

		/// <summary>
		/// Gets or sets a value indicating whether the inline form is visible.
		/// </summary>
		public bool IsVisible
		{
			get { return fIsVisible; }
			set
			{
				// SetValue takes the property through an expression so the change notification
				// uses its name, and a rename keeps the notified name in step.
				SetValue(ref fIsVisible, value, () => IsVisible);
			}
		}

		/// <summary>
		/// Gets or sets the message to display.
		/// </summary>
		public string Message
		{
			get { return fMessage; }
			set
			{
				SetValue(ref fMessage, value, () => Message);
			}
		}

		/// <summary>
		/// Gets or sets the UI command for accepting the form's main function.
		/// </summary>
		public ICommand AcceptCommand
		{
			get { return fAcceptCommand; }

			set
			{
				SetValue(ref fAcceptCommand, value, () => AcceptCommand);
			}
		}

		/// <summary>
		/// Gets or sets the UI command for cancelling the form's main function.
		/// </summary>
		public ICommand CancelCommand
		{
			get { return fCancelCommand; }

			set
			{
				SetValue(ref fCancelCommand, value, () => CancelCommand);
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Starts the inline form.
		/// </summary>
		/// <param name="evt">The event that caused the inline form to start.</param>
		/// <param name="message">The message.</param>
		public virtual void Start(DalveRo.SP.Event.CommandRequestedEvent evt, string message = "")
		{
			// The event is not used by the base; both overloads only reset the message and show
			// the form, and subclasses override to keep the event.
			_Start(message);
		}

		/// <summary>
		/// Starts the inline form.
		/// </summary>
		/// <param name="evt">The event that caused the inline form to start.</param>
		/// <param name="message">The message.</param>
		public virtual void Start(DalveRo.SP.Event.OperationRequestedEvent evt, string message = "")
		{
			_Start(message);
		}

		/// <summary>
		/// Resets the view model to its initial state.
		/// </summary>
		protected override void _ResetCore()
		{
			// Reset hides the form only; Message and the commands keep their last values until the
			// next start.
			IsVisible = false;
		}

		/// <summary>
		/// Shuts the view model down.
		/// </summary>
		protected override void _ShutDownCore()
		{
			// The hub may be absent, so shutdown only unsubscribes when one is set, before the
			// base shutdown runs.
			if (_PubSub != null)
			{
				_PubSub.UnsubscribeAll();
			}

			base._ShutDownCore();
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Accepts a UI command request, and hides the view.
		/// </summary>
		/// <param name="evt">The event that caused the inline form to start.</param>
		protected void _HideAndAccept(DalveRo.SP.Event.CommandRequestedEvent evt)
		{
			// The form is hidden before publishing so handlers of the accepted event see it
			// already closed and may reopen it.
			IsVisible = false;
			_Accept(evt);
		}

		/// <summary>
		/// Accepts a UI command request.
		/// </summary>
		/// <param name="evt">The event that caused the inline form to start.</param>
		protected void _Accept(DalveRo.SP.Event.CommandRequestedEvent evt)
		{
			// _Accept assumes the hub is present; calling it after shutdown without a hub fails.
			_PubSub.Publish(new DalveRo.SP.Event.CommandAcceptedEvent(evt));
		}

		/// <summary>
		/// Accepts an operation request, and hides the view.
		/// </summary>
		/// <param name="evt">The event that caused the inline form to start.</param>
		protected void _HideAndAccept(DalveRo.SP.Event.OperationRequestedEvent evt)
		{
			IsVisible = false;
			_Accept(evt);
		}

		/// <summary>
		/// Accepts an operation request.
		/// </summary>
		/// <param name="evt">The event that caused the inline form to start.</param>
		protected void _Accept(DalveRo.SP.Event.OperationRequestedEvent evt)
		{
			_PubSub.Publish(new DalveRo.SP.Event.OperationAcceptedEvent(evt));
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Starts the inline form.
		/// </summary>
		/// <param name="message">The loading progress message, if any.</param>
		private void _Start(string message)
		{
			// A null message becomes empty, so bindings never show a stale text from the last
			// start.
			Message = message ?? string.Empty;
			// Visibility is set last, so the form appears with the new message already in place.
			IsVisible = true;
		}
		#endregion
	}
}
