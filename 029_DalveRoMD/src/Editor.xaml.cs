/*
 * Hosts a markdown source view and a web preview in one WPF control, and links both to a host
 * application. Setup takes a dynamic settings object. It passes that object to the two views and
 * copies its values into static settings holders for delimiters, list markers, import/export and
 * snippets, which other code then reads. The views report back through Notify, which switches to
 * the UI thread and acts on message strings. The host calls Send, while the IChannel members pass
 * commands straight to the source view. On Unloaded the watcher is disposed, references are
 * cleared and Memory.Collect2 is called.
 */
using Markdig;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Search;
using DalveRo.ViewSite;

namespace DalveRo.MD
{
  partial class Editor: IHub, IChannel
  {
    /// <summary>
    /// Set only in Setup; both the user-data save and the reload read and rewrite this JSON path.
    /// </summary>
    private string fUserDataPath;
    private object fLocator;
    /// <summary>
    /// Receives OpenFile requests together with fLocator; calls use ?. so they do nothing before
    /// Setup and after unload clears it.
    /// </summary>
    private dynamic fCallback;
    private string fHtml2DitaXsl;
    /// <summary>
    /// Preview column widths saved when the preview is hidden and put back when it is shown again.
    /// </summary>
    private GridLength fCol1Width;
    private GridLength fCol2Width;

    /// <summary>
    /// Set up twice: with this editor while constructing, then with the host args in Setup.
    /// </summary>
    private SettingWatcher fWatcher = new SettingWatcher();

    public Editor()
    {
      // The commands exist before the XAML binds its buttons to them.
      _InitializeCommands();
      InitializeComponent();
      // Runs after InitializeComponent because it uses the ux controls that the XAML creates.
      _Initialize();
      _Subscribe();
    }

    private void _Initialize()
    {
      uxSourceView.Setup(this);
      uxWebView.Setup(this);
      uxSearch.DataContext = uxSourceView.SearchViewModel;
      fWatcher.Setup(this);
      // The search footer starts collapsed, and the source view is asked to take focus.
      _HideSearch();
    }

    private void _InitializeCommands()
    {
      // All three commands can always execute.
      ShowSearchCommand = new DelegateCommand(_ShowSearch, ()=>{ return true; });
      ShowFindReplaceCommand = new DelegateCommand(_ShowFindReplace, ()=>{ return true; });
      HideSearchCommand = new DelegateCommand(_HideSearch, ()=>{ return true; });
    }

    private void _Subscribe()
    {
      // The handler removes itself, so teardown runs for the first Unloaded only.
      this.Unloaded += this.Editor_Unloaded;
    }

    private void _Unsubscribe()
    {
      fWatcher?.Dispose();
      this.Unloaded -= this.Editor_Unloaded;
    }

    private void _Dispose()
    {
      // Only clears references; later Notify "OpenFile" calls then reach no callback.
      fLocator = null;
      fCallback = null;
      fWatcher = null;
    }

    public void Setup(dynamic args)
    {
      var editor = uxSourceView;
      var viewer = uxWebView;
      // The preview gets the source view before either view receives the args.
      viewer.Source = editor;      
      fUserDataPath = args.user_data_path;
      fLocator = args.doc_locator;
      fCallback = args.doc_callback;
      // The XSL path is kept both in this field and in the shared static InOutSetting.
      fHtml2DitaXsl = InOutSetting.Html2DitaXsl = args.html2dita_xsl;
      viewer.Setup(args);
      editor.Setup(args);
      _SetupUI(args);
      _SetupDelimiter(args);
      _SetupListMarker(args);
      _SetupInOut(args);
      _SetupSnippet(args);
      _SetupWatcher(args);
    }
    
    private void _SetupUI(dynamic args)
    {
      // The read-only badge appears when doc_writable is false, and export appears only when a
      // locator was supplied.
      if (!args.doc_writable)
      {
        uxReadOnly.Visibility = Visibility.Visible;
      }
      if (args.doc_locator != null)
      {
        uxExport.Visibility = Visibility.Visible;
      }
    }
    
    private void _SetupDelimiter(dynamic args)
    {
      string delimiters = args.editor_delimiter;
      //MarkdownDelimiter is just a static util class
      delimiters.SetupStaticFields(typeof(MarkdownDelimiter));
      if (MarkdownDelimiter.StrongEmphasis == "__")
      {
        MarkdownDelimiter.StrongEmphasis2 = "**";
      }
      if (MarkdownDelimiter.Emphasis == "_")
      {
        MarkdownDelimiter.Emphasis2 = "*";
      }
      // The word "tab" in the settings becomes a real tab character.
      if (MarkdownDelimiter.ListIndent == "tab")
      {
        MarkdownDelimiter.ListIndent = "\t";
      }
    }
    
    private void _SetupListMarker(dynamic args)
    {
      ListMarker.Setup(args.editor_list_marker); 
    }
    
    private void _SetupInOut(dynamic args)
    {
      InOutSetting.PandocPath = args.pandoc_exe_path;
      InOutSetting.WorkDir = args.export_work_dir;
      InOutSetting.HtmlTemplate = args.export_html_template_path;
      InOutSetting.HtmlTemplateContainerId = args.export_html_markdown_elem_id;
      InOutSetting.Console = args.export_console;
      InOutSetting.RebaseTemplate = args.export_rebase_template;
      InOutSetting.RebaseHtml = args.export_rebase_html;
      InOutSetting.PdfToolPath = args.wkhtmltopdf_path;
      // Applied after the assignments above, so any property this string also sets ends with its
      // value.
      DalveRo.Kit.Extensions.FileExtensions.SetupStaticProperties((string)args.editor_in_out, typeof(InOutSetting));
    }
    
    private void _SetupSnippet(dynamic args)
    {
      SnippetProvider.Setup(args.snippet_dir, args.snippet_user_dir); 
    }
    
    private void _SetupWatcher(dynamic args)
    {
      fWatcher.Setup(args);
    }

    private void Editor_Unloaded(object sender, RoutedEventArgs e)
    {
      _Unsubscribe();
      _Dispose();
      Memory.Collect2();
    }

    public void Notify(string msg, object payload)
    {
      // Invoke runs the switch synchronously on the UI thread, so Notify is safe to call from
      // other threads; unknown messages are ignored.
      this.Dispatcher.Invoke(()=>{
        switch (msg)
        {
          case "UpdateContent":
            uxWebView.SyncContent();
            break;
          case "ScrollContent":
            uxWebView.Scroll?.Invoke();
            break;
          case "OpenFile":
            fCallback?.invoke("OpenFile", payload, fLocator);
            break;
          case "UpdateUserData":
            _SaveUserData(payload);
            break;
          case "ReloadUserData":
            _ReloadUserData();
            break;
          case "TogglePreview":
            // The payload must be a bool here, or the cast throws.
            _TogglePreview((bool)payload);
            break;
        }
      });
    }
    
    public string Send(string msg, string payload)
    {
      // Runs on the caller's thread; every message returns an empty string.
      switch (msg)
      {
        case "UpdateDocPath":
          uxWebView.SyncDocPath(payload);
          break;
        case "ShowSearch":
          _ShowSearch();
          break;
        case "RouteCommand":
          _RouteCommand(payload);
          break;
      }
      return string.Empty;
    }

    string IChannel.Send(string msg, string payload)
    {
      // Unlike the public Send, this passes the message straight to the source view and returns
      // null if it is missing.
      return uxSourceView?.Send(msg, payload);
    }

    bool IChannel.CanHandle(string cmd)
    {
      // Claims every command whenever a source view exists.
      return uxSourceView != null;
    }

    bool IChannel.CanExecute(string cmd)
    {
      return uxSourceView?.CanExecute(cmd) ?? false;
    }

    OpResult IChannel.Execute(string cmd, string payload)
    {
      return uxSourceView?.Execute(cmd, payload) ?? default(OpResult);
    }
    
    private void _SaveUserData(object payload)
    {
      // Nothing is written if the file does not load. Otherwise preview_visible is updated, both
      // views add their state, and the whole file is rewritten indented.
      dynamic userData = Utility.LoadJson(fUserDataPath);
      if (userData == null)
      {
        return;
      }
      // The payload must expose ShowPreview.
      userData.preview_visible = (payload as dynamic).ShowPreview;
      uxSourceView.Save(userData);
      uxWebView.Save(userData);
      var text = JsonConvert.SerializeObject(userData, Newtonsoft.Json.Formatting.Indented);
      File.WriteAllText(fUserDataPath, text);
    }
    
    private void _ReloadUserData()
    {
      dynamic data = Utility.LoadJson(fUserDataPath);
      if (data != null)
      {
        uxSourceView.Reload(data);
      }
    }

    public ICommand ShowSearchCommand { get; private set; }
    
    private void _ShowSearch()
    {
      uxFooter.Visibility = Visibility.Visible;
    }

    public ICommand ShowFindReplaceCommand { get; private set; }
    
    private void _ShowFindReplace()
    {
      uxSourceView.SetupFindReplaceView();
      uxFooter.Visibility = Visibility.Visible;
    }

    public ICommand HideSearchCommand { get; private set; }
    
    private void _HideSearch()
    {
      uxSourceView.BeginFocus();
      uxFooter.Visibility = Visibility.Collapsed;
    }
    
    private void _RouteCommand(string cmd)
    {
      // Acts only on a TextBox that has keyboard focus; with any other focus every case does
      // nothing.
      var textbox = Keyboard.FocusedElement as TextBox;
      switch (cmd)
      {
        case "Cut":
          textbox?.Cut();
          break;
        case "Copy":
          textbox?.Copy();
          break;
        case "Paste":
          textbox?.Paste();
          break;
        case "Delete":
          if (textbox != null)
          {
            EditingCommands.Delete.Execute(null, textbox);
          }
          break;
      }
    }

    private void _TogglePreview(bool show)
    {
      //only make it work after all ready
      if (uxWebView != null)
      {
        // Columns 1 and 2 of uxMain are hidden by setting their widths to zero.
        var column1 = uxMain.ColumnDefinitions[1];
        var column2 = uxMain.ColumnDefinitions[2];
        if (show)
        {
          // The saved widths are restored only while the preview is hidden, so showing before any
          // hide keeps the widths from the XAML.
          if (column2.Width == new GridLength(0))
          {
            column1.Width = fCol1Width;
            column2.Width = fCol2Width;
          }
        }
        else
        {
          fCol1Width = column1.Width;
          fCol2Width = column2.Width;
          column1.Width = new GridLength(0);
          column2.Width = new GridLength(0);
        }
        // Sync is enabled only while the preview is shown, and focus goes back to the source view.
        uxSyncPreview.IsEnabled = show;
        uxSourceView?.BeginFocus();
      }
    }
    
    private void uxExport_Click(object sender, RoutedEventArgs e)
    {
      // A fresh menu is built on each click, filled by the source view and opened below the export
      // button.
      var menu = new ContextMenu();
      uxSourceView.SetupExport(menu);
      menu.PlacementTarget = uxExport;
      menu.Placement = PlacementMode.Bottom;
      menu.IsOpen = true;
    } 
  }
}
