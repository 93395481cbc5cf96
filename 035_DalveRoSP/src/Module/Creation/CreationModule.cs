/*
 * Registers the creation module's view models, views, inline view manager and controller with the
 * container when the module is initialized.
 */
using DalveRo.SP.Module.Creation.Controller;
using DalveRo.SP.Module.Creation.Controller.Core;
using DalveRo.SP.Module.Creation.Document;
using DalveRo.SP.Module.Creation.Document.Core;
using DalveRo.SP.Module.Creation.Folder;
using DalveRo.SP.Module.Creation.Folder.Core;
using DalveRo.SP.Module.Creation.Import;
using DalveRo.SP.Module.Creation.Import.Core;
using DalveRo.SP.Module.Creation.InlineView;
using DalveRo.SP.Module.Creation.InlineView.Core;
using DalveRo.SP.Module.Creation.Template;
using DalveRo.SP.Module.Creation.Template.Core;
using DalveRo.Wpf.Library.Base;

namespace DalveRo.SP.Module.Creation
{
	internal sealed class CreationModule : ModuleBase
	{
		/// <summary>
		/// Each view model interface is mapped to its implementation class. TemplateSelectorView
		/// and FolderSelectorView are registered under a name, while NewDocumentView and
		/// ImportDocumentView are registered without one.
		/// </summary>
		public override void Initialize()
		{
			RegisterType<ITemplateSelectorViewModel, TemplateSelectorViewModel>();
			RegisterType<TemplateSelectorView>( "TemplateSelectorView" );

			RegisterType<IFolderSelectorViewModel, FolderSelectorViewModel>();
			RegisterType<FolderSelectorView>( "FolderSelectorView" );

			RegisterType<IInlineViewManager, InlineViewManager>();

			RegisterType<INewDocumentViewModel, NewDocumentViewModel>();
			RegisterType<NewDocumentView>();

			RegisterType<IImportDocumentViewModel, ImportDocumentViewModel>();
			RegisterType<ImportDocumentView>();

			// Unlike every other type here, the controller goes through RegisterSingleton. Its
			// constructor subscribes to the document request events.
			RegisterSingleton<ICreationController, CreationController>();
		}
	}
}
