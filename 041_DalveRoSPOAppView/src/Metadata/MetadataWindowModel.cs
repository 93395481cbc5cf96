/*
 * Coordinates the pages of the metadata window. The constructor keeps the view, fields, edit host,
 * edit and term-set page models, with the last two taken from the edit host. Each view-interface
 * method passes its data to one page and then makes that page the shown content. Initialize with
 * the CMS object should run first: it gives all pages one shared Nls and hands the view page the
 * MetadataInput that its filter reads.
 */
using System.Collections.Generic;

using DalveRo.Kit;
using DalveRo.Kit.Wpf.Controls;
using DalveRo.SPO.App.Metadata;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Fields;
using DalveRo.SPO.Domain.Metadata;

namespace DalveRo.SPO.App.View.Metadata
{
  internal sealed class MetadataWindowModel
                      : OutputWindowModel
                      , IMetadataView, ISagaView, IPurgeable
  {
    private ViewPageModel fViewPage;
    private FieldsPageModel fFieldsPage;
    private EditHostPageModel fEditHostPage;
    private EditPageModel fEditPage;
    private TermSetPageModel fTermSetPage;


    public MetadataWindowModel(INls nls, ViewPageModel viewPage, FieldsPageModel fieldsPage, EditHostPageModel hostPage
      ,                        OutputPageModel outputPage, ILauncher launcher) : base(outputPage , launcher)
    {
      ViewPageModel viewM = viewPage; FieldsPageModel fieldsM = fieldsPage; EditHostPageModel hostM = hostPage;
      // The edit and term-set pages are not injected separately; they are the ones owned by the
      // host page, so editing goes through the host.
      EditPageModel editM = hostPage.EditPage; TermSetPageModel ictM = hostPage.TermSetPage;

      Nls = nls.Create("Metadata"); fViewPage = viewM; fFieldsPage = fieldsM; fEditHostPage = hostM;
      fEditPage = editM; fTermSetPage = ictM;
    }     


    protected override void PurgeCore()
    {
      fViewPage?.Purge(); fFieldsPage?.Purge(); fTermSetPage?.Purge();

      base.PurgeCore();
    }


    #region IMetadataView impl...
    public void Initialize(string listId, IEnumerable<IField> fields, System.Action<string, IEnumerable<QueryField> , IEnumerable<QueryField>> select) => fFieldsPage.Initialize(listId, fields, select);

    public void Initialize(IEnumerable<QueryField> commonFields, IEnumerable<QueryField> listFields) => fFieldsPage.Initialize(commonFields, listFields);

    public void Initialize(ICmsObject obj, MetadataInput input, System.Action close)
    {
      // lblTitle is overwritten with the formatted text, so from here on it holds the object name
      // and not the original format string.
      Nls.Title = Nls.lblTitle = string.Format(Nls.lblTitle, obj.Name);


      // Every page gets the same Nls object, so a title change made here is seen by all of them.
      fViewPage.Nls = fFieldsPage.Nls = fEditPage.Nls = fTermSetPage.Nls = Nls;  OnPropertyChanged("Nls.Title");

      fViewPage.Initialize(input);


      string fetchMessage = string.Format(Nls.FetchProperties, obj.Name);

      // The fetch message and close callback go to the output-window base, which this class builds
      // on.
      base.Initialize(fetchMessage, close);
    }

    public void View(IPropertySet props, IEnumerable<string> viewFieldNames, System.Action select, System.Action<IPropertySet> edit, System.Action close)
    {

      fViewPage.Initialize(props, viewFieldNames, select, edit, close);

      _ShowContent(fViewPage);
    }

    /// <summary>
    /// Switches to the fields page as it stands; its data comes only from the two Initialize
    /// overloads that forward to it.
    /// </summary>
    public void Select() => _ShowContent(fFieldsPage);

    public void View(IEnumerable<string> viewFieldNames)
    {
      fViewPage.Update(viewFieldNames);

      _ShowContent(fViewPage);
    }

    public void Edit(IPropertySet props, System.Action close)
    {

      // The edit page is filled before the host is told to show it, and only then does the host
      // become the window content.
      fEditPage.Initialize(props, close); fEditHostPage.ShowEditPage();

      _ShowContent(fEditHostPage);
    }

    #endregion

  }
}
