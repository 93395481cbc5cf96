using System.Windows.Input;
using System.Windows.Media.Imaging;
using DalveRo.Kit.Events;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.View;

namespace DalveRo.SPO.WorkSet.Browser {

	/// <summary>
	/// Defines the start view providing an entry point for connecting.
	/// </summary>
	internal sealed class StartViewModel: ViewModelBase {


		/// <summary>
		/// Initializes a new instance of the <see cref="StartViewModel"/> class.
		/// </summary>
		/// <param name="services">An instance of <see cref="IServices"/>.</param>
		public StartViewModel(IServices services): base(services) {

			// Localized strings come from the "WorkSet" resource set; Nls is typed object so the
			// view can bind to any member of it.
			Nls= L10N.Create("WorkSet");
			Logo= Images["logo"];
		}
		

		public object Nls { get; private set; }

		public BitmapImage Logo {get; private set;}


		/// <summary>
		/// Gets the command issuing the <see cref="T:Connect"/> command.
		/// </summary>
		public ICommand ConnectCommand { 
		
			get {
				
				// A new command is built on every get; it has no can-execute condition, so
				// connecting is always enabled.
				return new DelegateCommand(_Connect);
			}
		}

		private void _Connect() {

			// The message carries this model's Id, which the pane uses to recognise the entries
			// that follow as a reply to this start view.
			PubSub.Publish(new Connect(Id));
		}
	}
}
