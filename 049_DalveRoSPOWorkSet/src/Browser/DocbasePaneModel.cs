using DalveRo.Kit.Extensions;
using DalveRo.Kit.Events;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.SPO.Common;
using DalveRo.SPO.View;
using DalveRo.SPO.Domain.Fields;
using DalveRo.SPO.Domain.WorkSet;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Delete;
using DalveRo.SPO.View.Docbase;

namespace DalveRo.SPO.WorkSet.Browser {

	/// <summary>
	/// Defines the Docbase Pane model.
	/// </summary>
	internal sealed class DocbasePaneModel: ViewModelBase {


		/// <summary>
		/// Initializes a new instance of the <see cref="DocbasePaneModel"/> class.
		/// </summary>
		/// <param name="services">An instance of <see cref="IServices"/>.</param>
		/// <param name="startView">An instance of <see cref="StartViewModel"/>.</param>
		/// <param name="docbaseView">An instance of <see cref="IDocbaseViewModel"/>.</param>
		public DocbasePaneModel(IServices services, StartViewModel startView, IDocbaseViewModel docbaseView): base(services) {
			
			fStartView= startView;
			fDocbaseView= docbaseView;
			_Initialize();
			_Subscribe();
		}


		protected override void _PurgeCore() {

			base._PurgeCore();
			// Children are purged before the fields are nulled; handlers running after purge would
			// fail on the null fields.
			fStartView?.Purge();
			fDocbaseView?.Purge();
			fStartView= null;
			fDocbaseView= null;
			Content= null;
		}


		/*~~~~~~~~~~~~~~~~~~~~~~~~*/
		// Data-bound properties
		/*~~~~~~~~~~~~~~~~~~~~~~~~*/
		
		public object Content  {
			get { 
			
				return fView;
			}
			set {
				
				// The property name is passed literally, so renaming Content requires changing
				// this string as well.
				if(SetProperty(ref fView, value, "Content"))
					OnPropertyChanged(()=> Content);
			}
		}


		/*~~~~~~~~~~~~~~~~~~~~~~~*/
		// Data-bound commands
		/*~~~~~~~~~~~~~~~~~~~~~~~*/

		public System.Windows.Input.ICommand OpenWorkSetCommand { 
		
			get {
				
				return new DelegateCommand(_OpenWorkSet);
			}
		}
		

		/// <summary>
		/// Requests opening the work set currently set in the <see cref="DocbasePaneModel"/>.
		/// </summary>
		private void _OpenWorkSet() {

			PubSub.Publish(new RequestOpenWorkSet(Id, fDocbaseView.WorkSetId));
		}

		
		private void _Initialize() {

			// The pane always starts on the start view; it switches only once an entry is fetched
			// or a work set is loaded for this pane.
			_ShowStartView();
		}

		
		/// <summary>
		/// Configures the current view model.
		/// </summary>
		/// <param name="viewFieldsPath">
		/// The file path to the file specifying the fields to be shown in the entry grid within the docbase view.
		/// </param>
		public void Configure(string viewFieldsPath) {

			FieldDepot fieldDepot= viewFieldsPath.XmlToObject<FieldDepot>();
			ObjectViewSetting setting= new ObjectViewSetting { 
				
				Fields= fieldDepot
			};

			fDocbaseView.Configure(setting);
		}


		/*~~~~~~~~~~~~~~~*/
		// Subscriptions
		/*~~~~~~~~~~~~~~~*/

		private void _Subscribe() {
			
			PubSub.Subscribe<EntryFetched>(_Handle)
				  .Subscribe<Domain.WorkSet.WorkSetLoaded>(_Handle)
				  .Subscribe<WorkSetCleared>(_Handle)
				  .Subscribe<EntriesDeleted>(_Handle)
				  .Subscribe<QueryWorkSet>(_Handle)
				  .Subscribe<PurgeWorkSet>(_Handle);
		}

		#region Handlers

		private void _Handle(EntryFetched e) {

			// Entries fetched from the start view come from the first connect, so they are handed
			// to the docbase view and the pane switches to it; later fetches from the docbase view
			// only update it.
			if(fStartView.IsSenderOf(e)) {

				fDocbaseView.Dispatch(e);
				_ShowDocbaseView();
				return;
			}
			else {

				if(fDocbaseView.IsSenderOf(e))
					fDocbaseView.Dispatch(e);
			}
		}

		private void _Handle(Domain.WorkSet.WorkSetLoaded e) {

			if(IsSenderOf(e))
				_ShowDocbaseView();
		}

		private void _Handle(WorkSetCleared e) {

			if(IsSenderOf(e)) {

				fDocbaseView.Dispatch(e);
				_ShowStartView();
			}
		}

		private void _Handle(EntriesDeleted e) {

			if(IsSenderOf(e)) {

				fDocbaseView.Dispatch(e);

				// Once deletion leaves the docbase view empty, the pane falls back to the start
				// view so the user can connect again.
				if(fDocbaseView.IsEmpty)
					_ShowStartView();
			}
		}

		private void _Handle(QueryWorkSet e) {

			// Answered for any sender, not only this pane; nothing is published when the docbase
			// view returns null.
			WorkSetData workSet= fDocbaseView.QueryWorkSet(e.EntryIdHint);

			if((object)workSet !=null)
				PubSub.Publish(new WorkSetFetched(e, workSet));
		}

		private void _Handle(PurgeWorkSet e) {

			if(IsSenderOf(e)) {

				fDocbaseView.Dispatch(e);

				if(fDocbaseView.IsEmpty)
					_ShowStartView();
			}
		}

		#endregion

		protected override bool _IsSenderOfCore(Domain.Message m) {

			// A message counts as this pane's when either child view sent it, so events from the
			// start view's connect reach the handlers above.
			return fStartView.IsSenderOf(m) || fDocbaseView.IsSenderOf(m);
		}

		
		private void _ShowStartView() {

			Content= fStartView;
		}

		private void _ShowDocbaseView() {

			Content= fDocbaseView;
		}



		private StartViewModel fStartView;
		private IDocbaseViewModel fDocbaseView;
		private object fView;
	}
}
