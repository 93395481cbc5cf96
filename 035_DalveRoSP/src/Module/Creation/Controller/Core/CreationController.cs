/*
 * Turns the two document actions into published CommandRequestedEvent requests, and answers
 * DocumentCreationRequestedEvent and DocumentImportRequestedEvent by showing a dialog. The
 * constructor subscribes both handlers through _PubSub, so events are handled from construction
 * on. Each handler builds its view through _ViewService, passes the received event under the key
 * "evt", and shows it with ViewUtils.DisposeWindow as cleanup. Both public methods fix the new
 * name the same way.
 */
using System.IO;
using DalveRo.Library;
using DalveRo.Library.Extension;
using DalveRo.Library.X;

using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Service;

using DalveRo.SP.Event;
using DalveRo.SP.Module.Creation.Document;
using DalveRo.SP.Module.Creation.Import;
using DalveRo.SP.View;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Module.Creation.Controller.Core
{
	internal sealed class CreationController : ModuleControllerBase, ICreationController
	{
		/**
		 * <summary>CreationController Constructor.</summary>
		 */
		public CreationController( IXspServiceProvider aXspProvider, IPrismServiceProvider aPrismProvider ) : base( aXspProvider, aPrismProvider )
		{
			_SubscribeEvents();
		}

		/// <summary>
		/// Sends an empty IdPaths array, with the template as FromLocation and the target folder as
		/// ToLocation. Only ActionKey tells this request apart from UploadDocument's.
		/// </summary>
		public void	CreateDocument( string aFilename, string aLocation, string aTemplate )
		{ // Publish CRE command
			_PubSub.Publish( new CommandRequestedEvent
				{
				  IdPaths          = new IXIdPath[0]
				  , ActionKey      = 1008

					, NewName				 = _EnsureFileNameExtension( aFilename, aTemplate )
				  , FromLocation   = aTemplate
				  , ToLocation     = aLocation.EnsureNoEndSlash()
				}
			);
		}

		public void	UploadDocument( string aFilename, string aLocation, string aTemplate )
		{ // Publish IMP command
			_PubSub.Publish( new CommandRequestedEvent
			  {
				  IdPaths          = new IXIdPath[0]
			    , ActionKey      = 1009

					, NewName				 = _EnsureFileNameExtension( aFilename, aTemplate )
					, FromLocation   = aTemplate
				  , ToLocation     = aLocation.EnsureNoEndSlash()
			  }
			);
		}

		// **************************************** PRIVATE ************************************************************
		/// <summary>
		///  Called upon receipt of a file creation request event 
		/// </summary>
		private void _OnDocumentCreationRequested( DocumentCreationRequestedEvent aEvt )
		{
			// The using block disposes _DisplayContext once showing the view returns, even if
			// showing it throws.
			using( _DisplayContext )
			{
				_ShowNewDocumentView( aEvt );
			}
		}

		/// <summary>
		/// Called upon receipt of a file import request event
		/// </summary>
		private void _OnDocumentImportRequested( DocumentImportRequestedEvent aEvt )
		{ // Show creation view
			using( _DisplayContext )
			{
				_ShowImportDocumentView( aEvt );
			}
		}

		private void _SubscribeEvents()
		{
			_PubSub.Subscribe<DocumentCreationRequestedEvent>( _OnDocumentCreationRequested );
			_PubSub.Subscribe<DocumentImportRequestedEvent>( _OnDocumentImportRequested );
		}

		
		private void _ShowNewDocumentView( DocumentCreationRequestedEvent aEvt )
		{
			var lView = _ViewService.CreateView<NewDocumentView, INewDocumentViewModel, DocumentCreationRequestedEvent>( "evt", aEvt );
			_ViewService.ShowDialog( lView, ViewUtils.DisposeWindow );
		}
		
		private void _ShowImportDocumentView( DocumentImportRequestedEvent aEvt )
		{
			var lView = _ViewService.CreateView<ImportDocumentView, IImportDocumentViewModel, DocumentImportRequestedEvent>( "evt", aEvt );
			_ViewService.ShowDialog( lView, ViewUtils.DisposeWindow );
		}
		
		/// <summary>
		/// A name that already has an extension is returned unchanged. For example, "a.txt" with
		/// template "t.docx" stays "a.txt", while "a" becomes "a.docx". If neither name has an
		/// extension, the name is returned as given.
		/// </summary>
		private static string _EnsureFileNameExtension( string aFilename, string aTemplate )
		{ // Ensure that the target file has the same extension as the template
			string lExtension = Path.GetExtension( aFilename );
			if( string.IsNullOrEmpty( lExtension ) == false )
			{
				return aFilename;
			}
			
			lExtension = Path.GetExtension( aTemplate );
			if( string.IsNullOrEmpty( lExtension ) )
			{ 
				return aFilename;
			}
			return aFilename + lExtension;
		}

		#region ICreationController Members

		/// <summary>
		/// Explicit interface member that forwards to the base class ShutDown.
		/// </summary>
		void ICreationController.ShutDown()
		{
			ShutDown();
		}

		#endregion
	}
}
