/*
 * Hosts an AvalonEdit editor for one Markdown source file inside a WPF user control, and links it
 * to a host through an IHub and through string-keyed Send, CanExecute and Execute calls.
 * Setup(IHub) has to come before Setup(args), because loading the file sends the new path through
 * the hub. Setup(args) then applies the theme, editor options, spell checking, the file and the
 * idle timer, in that order. Each text change reparses the whole text into a MarkdigDoc, which
 * feeds the colorizer, the block background renderer and the list, link and image commands. Caret
 * and selection moves recompute eight formatting flags and raise PropertyChanged for them, while
 * Cut, Copy, Paste and Delete act on the editor only while its text area has keyboard focus and
 * are sent back to the hub otherwise.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Rendering;
using Newtonsoft.Json;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Extensions;
using DalveRo.Kit.Wpf.Service;
using DalveRo.ViewSite;

namespace DalveRo.MD
{
    internal partial class SourceView : UserControl, INotifyPropertyChanged, ISource
    {
        private string fDocId;
        private string fDocPath;
        private string fUserDataPath;
        private IViewService fViewService;
        private bool fReadonly;
        private IHub fHub;
        /// <summary>
        /// Opaque objects taken from the Setup arguments and handed unchanged to InsertLink and
        /// InsertImage; _Unsubscribe sets both to null.
        /// </summary>
        private object fLocator;
        private object fCallback;
        private SpellCheckSetting fSpellCheckSetting;
        private ISpellCheckProvider fSpellChecker;
        private SearchProvider fSearcher;
        private MarkdigHighlightingColorizer fMarkdigColorizer;
        private MarkdigBlockBackgroundRenderer fMarkdigBlockBackgroundRenderer;
        /// <summary>
        /// Milliseconds read from source_typing_interval. The value is kept even when
        /// _SetupIdleTimer disables the timer, so Save writes back exactly what was configured.
        /// </summary>
        private int fTypingInterval;
        /// <summary>
        /// Null before Setup, after teardown, or when the interval is 100 ms or less.
        /// UxEditor_PreviewKeyDown treats null as typing tracking switched off.
        /// </summary>
        private DispatcherTimer fIdleTimer;
        /// <summary>
        /// Created by the first _Load call and reused by later loads, so Save As keeps the same
        /// instance; disposed in _Dispose.
        /// </summary>
        private Typing fTyping;

        /// <summary>
        /// Starts true. The ShowPreview setter tells the hub only when the value actually changes.
        /// </summary>
        private bool fShowPreview = true;

        /// <summary>
        /// NaN means no file has been loaded yet. The first _Load that finds its file stores the
        /// editor's font size here, and the zoom commands and _RestoreFontSize work from this base
        /// rather than from the current size.
        /// </summary>
        private double fFontSize = double.NaN;
        /// <summary>
        /// Zoom step last applied by Execute; GetZoomRatio reports it through the editor as a
        /// percentage.
        /// </summary>
        private ZoomRatio fZoomRatio = ZoomRatio.Z100;
        /// <summary>
        /// A default instance, so code that reads theme values before _SetupTheme runs finds an
        /// object; _SetupTheme replaces it.
        /// </summary>
        private Theme fTheme = new Theme();

        /// <summary>
        /// InitializeComponent must run first because it creates uxEditor, which the search
        /// provider and every subscription reference. Commands are built here, before any Setup
        /// call, so bindings find them.
        /// </summary>
        public SourceView()
        {
            InitializeComponent();
            _Initialize();
            _Subscribe();
        }

        private void _Initialize()
        {
            _InitializeSpellChecker();
            _InitializeSearch();
            _InitializeCommands();
        }

        /// <summary>
        /// The provider exists from construction, so EnableSpellingCheck has an object to read. It
        /// is attached to the editor and given its settings only in _SetupSpellCheckProvider.
        /// </summary>
        private void _InitializeSpellChecker()
        {
            fSpellChecker = new SpellCheckProvider(new SpellingService());
        }

        private void _InitializeSearch()
        {
            fSearcher = new SearchProvider(uxEditor);
        }

        /// <summary>
        /// Stops the idle timer first, so no tick calls into fTyping while it is torn down, then
        /// disposes and nulls each owned helper. The null-conditional calls let a second call pass
        /// without error.
        /// </summary>
        private void _Dispose()
        {
            _DisposeTimer();

            fViewService = null;

            fHub = null;

            fSpellChecker?.Dispose();
            fSpellChecker = null;

            fSearcher?.Dispose();
            fSearcher = null;
            
            fTyping?.Dispose();
            fTyping = null;
        }

        private void _DisposeTimer()
        {
            fIdleTimer?.Stop();
            fIdleTimer = null;
        }

        /// <summary>
        /// Attached once from the constructor. TextChanged drives reparsing, caret and selection
        /// events drive the format flags, and the focus, mouse and key events start or end typing
        /// sessions.
        /// </summary>
        private void _Subscribe()
        {
            Unloaded += SourceView_Unloaded;

            uxEditor.IsVisibleChanged += UxEditor_IsVisibleChanged;

            uxEditor.PreviewKeyDown += UxEditor_PreviewKeyDown;
            uxEditor.PreviewTextInput += UxEditor_PreviewTextInput;

            uxEditor.TextChanged += UxEditor_TextChanged;
            // ScrollChanged is a routed event raised by the ScrollViewer inside the editor, so it
            // is attached through AddHandler rather than as a CLR event.
            uxEditor.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(UxEditor_ScrollChanged));

            uxEditor.TextArea.SelectionChanged += TextArea_SelectionChanged;
            uxEditor.TextArea.Caret.PositionChanged += Caret_PositionChanged;

            uxEditor.TextArea.GotKeyboardFocus += TextArea_GotKeyboardFocus;
            uxEditor.TextArea.LostKeyboardFocus += TextArea_LostKeyboardFocus;

            uxEditor.PreviewMouseDown += UxEditor_PreviewMouseDown;

            uxEditor.LostFocus += UxEditor_LostFocus;
        }

        /// <summary>
        /// Mirrors _Subscribe except for IsVisibleChanged, which UxEditor_IsVisibleChanged removes
        /// itself on its first call.
        /// </summary>
        private void _Unsubscribe()
        {
            fLocator = null;
            fCallback = null;

            Unloaded -= SourceView_Unloaded;

            uxEditor.PreviewKeyDown -= UxEditor_PreviewKeyDown;
            uxEditor.PreviewTextInput -= UxEditor_PreviewTextInput;

            uxEditor.TextChanged -= UxEditor_TextChanged;
            // A fresh delegate still removes the handler added in _Subscribe, because delegates
            // with the same target and method compare equal.
            uxEditor.RemoveHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(UxEditor_ScrollChanged));


            uxEditor.TextArea.SelectionChanged -= TextArea_SelectionChanged;
            uxEditor.TextArea.Caret.PositionChanged -= Caret_PositionChanged;

            uxEditor.TextArea.GotKeyboardFocus -= TextArea_GotKeyboardFocus;
            uxEditor.TextArea.LostKeyboardFocus -= TextArea_LostKeyboardFocus;

            uxEditor.PreviewMouseDown -= UxEditor_PreviewMouseDown;

            uxEditor.LostFocus -= UxEditor_LostFocus;
        }

        /// <summary>
        /// Builds the full document string from the editor on each access, so every parse in
        /// _UpdateWithMarkdig sees the current text.
        /// </summary>
        public string Text => uxEditor.Text;

        /// <summary>
        /// Result of the last parse that did not throw. It is null before the first parse and keeps
        /// its previous value when a parse fails, so it can lag behind Text.
        /// </summary>
        public MarkdigDoc Document { get; private set; }

        /// <summary>
        /// Reports which id-bearing Markdown object sits at the top of the editor viewport. It
        /// returns End when scrolled to the bottom. Otherwise it takes the first non-empty line at
        /// the top, walks down to a line whose object has an id, and returns that id with a line
        /// distance and a pixel gap.
        /// </summary>
        public ViewPosition Locate(MarkdigDoc doc)
        {
            if (doc == null)
                return ViewPosition.None;

            var textView = uxEditor.TextArea.TextView;

            // ScrollableHeight is 0 when the whole text fits, so a short document never reports
            // End. Otherwise an offset at or past the maximum means the view is at the bottom.
            var scrollMax = _GetScrollMax();
            if (scrollMax > 0 && textView.ScrollOffset.Y >= scrollMax)
                return ViewPosition.End;

            // Blank lines are skipped because they have no object to anchor to.
            var line = _LocateTopTextLine(textView);
            if (line == null)
                return ViewPosition.None;

            // The search moves downward until it finds a line that belongs to an object with an
            // id.
            var pos = _GetObjectWithIdPosition(doc, line);
            if (pos == null)
                return ViewPosition.None;

            var posLine = uxEditor.Document.GetLineByOffset(pos.Offset);
            if (posLine == null)
                return ViewPosition.None;

            var offset = line.LineNumber - posLine.LineNumber;

            double space = 0;
            if (offset > 0)
            {
                var visualTop = textView.GetVisualTopByDocumentLine(posLine.LineNumber);
                space = textView.ScrollOffset.Y - visualTop;
            }

            return new ViewPosition(pos.Id, offset, space);
        }

        /// <summary>
        /// Writes the spelling settings, the InOutSetting values and the typing interval into the
        /// host's dynamic data object. fSpellCheckSetting is created in Setup, so Setup has to have
        /// run first.
        /// </summary>
        public void Save(dynamic data)
        {
            fSpellCheckSetting.Save(data);
            InOutSetting.Save(data);

            data.source_typing_interval = fTypingInterval;
        }

        public void Reload(dynamic data)
        {
            // Repaints only when the spelling setting reports a change; a reloaded enabled flag
            // is applied to the checker too.
            if (fSpellCheckSetting.Refresh(data))
            {
                EnableSpellingCheck = fSpellCheckSetting.IsEnabled;
                _Redraw();
            }
        }

        /// <summary>
        /// Adds a single Export entry, bound to ExportCommand, to a menu owned by the host.
        /// </summary>
        public void SetupExport(ContextMenu menu)
        {
            _AddMenuItem(menu, Nls.Export, ExportCommand);
        }

        /// <summary>
        /// Stores the hub that every Notify and Send to the host goes through. It must be set
        /// before Setup(args), whose _Load sends UpdateDocPath through it.
        /// </summary>
        public void Setup(IHub hub)
        {
            fHub = hub;
        }

        /// <summary>
        /// Plain values are copied first. The theme is then loaded before the editor because
        /// _SetupEditor reads fTheme, spell checking is set up before the file is loaded, and the
        /// idle timer comes last.
        /// </summary>
        public void Setup(dynamic args)
        {
            fDocId = args.doc_id;
            fUserDataPath = args.user_data_path;
            // The dialogs shown by _GotoLine and _EditConfig go through this service, built from
            // the owner window handle passed in the arguments.
            fViewService = new ViewService((IntPtr)args.doc_owner_hwnd);
            LiveUpdate = args.preview_live_update;
            LiveScroll = args.preview_live_scroll;
            fLocator = args.doc_locator;
            fCallback = args.doc_callback;
            ShowPreview = args.preview_visible;

            _SetupTheme(args.editor_theme_path);
            _SetupEditor();
            _SetupSpellCheckProvider(args);
            _Load(args.doc_path, args.doc_writable);
            _SetupIdleTimer(args.source_typing_interval);
        }

        private void _SetupTheme(string themePath)
        {
            // When Theme.Load returns null, the built-in defaults are used instead.
            var theme = Theme.Load(themePath);
            fTheme = theme ?? new Theme();
        }

        private void _SetupEditor()
        {
            // Copies the theme's colors, font and view options onto the editor before the
            // highlighters are attached, which take their colors from the same theme.
            uxEditor.Background = VisualProvider.ConvertBrush(fTheme.EditorBackground);
            uxEditor.Foreground = VisualProvider.ConvertBrush(fTheme.EditorForeground);
            uxEditor.ShowLineNumbers = fTheme.EditorShowLineNumbers;
            uxEditor.WordWrap = fTheme.EditorWordWrap;
            uxEditor.FontFamily = new FontFamily(fTheme.EditorFontFamily);
            uxEditor.FontSize = fTheme.EditorFontSize;

            _SetupMarkdigSyntaxHighlighting();
        }

        private void _SetupMarkdigSyntaxHighlighting()
        {
            // Existing instances are kept and only told about the theme. The colorizer recolors
            // text as a line transformer, while the block renderer paints backgrounds behind the
            // text.
            fMarkdigColorizer = fMarkdigColorizer ?? new MarkdigHighlightingColorizer();
            fMarkdigColorizer.OnThemeChanged(fTheme);
            uxEditor.TextArea.TextView.LineTransformers.Add(fMarkdigColorizer);

            fMarkdigBlockBackgroundRenderer = fMarkdigBlockBackgroundRenderer ?? new MarkdigBlockBackgroundRenderer();
            fMarkdigBlockBackgroundRenderer.OnThemeChanged(fTheme);
            uxEditor.TextArea.TextView.BackgroundRenderers.Add(fMarkdigBlockBackgroundRenderer);
        }

        /// <summary>
        /// The provider is bound to the editor first, then receives the settings built from the
        /// arguments, and finally the theme colors.
        /// </summary>
        private void _SetupSpellCheckProvider(dynamic args)
        {
            fSpellChecker.Initialize(uxEditor);
            fSpellCheckSetting = _CreateSpellCheckSetting(args);
            fSpellChecker.OnSettingChanged(fSpellCheckSetting);
            fSpellChecker.OnThemeChanged(fTheme);
        }

        /// <summary>
        /// Builds settings from the spell_* arguments with ErrorPerLineLimit 20. Refresh then reads
        /// the remaining arguments, and a language that is still empty after that falls back to
        /// en_US, so a missing language setting still yields a language for the checker.
        /// </summary>
        private static SpellCheckSetting _CreateSpellCheckSetting(dynamic args)
        {
            SpellCheckSetting setting;
            setting = new SpellCheckSetting
            {
                IsEnabled = args.spell_enabled,
                DictionaryDir = args.spell_dict_dir,
                UserDictionary = args.spell_user_dict,
                ThesaurusDir = args.spell_thes_dir,
                ErrorPerLineLimit = 20
            };
            setting.Refresh(args);
            if (!setting.Language.HasValue())
                setting.Language = "en_US";
            return setting;
        }

        /// <summary>
        /// Intervals of 100 ms or less disable tracking: the timer is stopped and stays null. With
        /// 500, for example, a repeating timer ticks every 500 ms at ApplicationIdle priority, and
        /// each tick ends the current typing session through _OnIdle, whether or not keys were
        /// pressed since the last tick.
        /// </summary>
        private void _SetupIdleTimer(int interval)
        {
            fTypingInterval = interval;
            if (interval <= 100)
            {
                _DisposeTimer();
                return;
            }

            fIdleTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(interval), DispatcherPriority.ApplicationIdle, (s, e) => _OnIdle(), Dispatcher);
            fIdleTimer.Start();
        }

        /// <summary>
        /// Exposes the search provider's view model for the host's find panel.
        /// </summary>
        public object SearchViewModel => fSearcher.ViewModel;

        public void SetupFindReplaceView()
        {
            fSearcher.SetupView(uxEditor, true);
        }

        /// <summary>
        /// Set from preview_live_update. When true, every text change sends UpdateContent to the
        /// hub.
        /// </summary>
        public bool LiveUpdate { private get; set; }

        /// <summary>
        /// Set from preview_live_scroll. When true, every scroll change sends ScrollContent to the
        /// hub.
        /// </summary>
        public bool LiveScroll { private get; set; }

        public object Editor => uxEditor;

        public TextEditorOptions Options => uxEditor.Options;

        public void BeginFocus()
        {
            uxEditor.BeginFocus();
        }

        /// <summary>
        /// Teardown runs on Unloaded: handlers are detached first, then the helpers are disposed.
        /// After this, fSpellChecker, fSearcher and fTyping are null.
        /// </summary>
        private void SourceView_Unloaded(object sender, RoutedEventArgs e)
        {
            _Unsubscribe();
            _Dispose();
        }

        #region Editor delegate bridges

        /// <summary>
        /// Runs only on the first visibility change, since it removes itself. Focus and the redraw
        /// are queued at ApplicationIdle, so they happen after the editor has been laid out and
        /// shown.
        /// </summary>
        private void UxEditor_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            uxEditor.IsVisibleChanged -= UxEditor_IsVisibleChanged;
            Dispatcher.InvokeAsync(() =>
            {
                uxEditor.Focus();
                _Redraw();
            }, DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Typing is tracked only when both the Typing helper and the idle timer exist. A key that
        /// Typing classes as typing calls Start; any other key ends the session, so navigation keys
        /// close it at once.
        /// </summary>
        private void UxEditor_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (fTyping == null || fIdleTimer == null)
                return;

            if (sender is TextEditor && fTyping.IsTyping(e))
                fTyping.Start();
            else
                _EndTyping();
        }

        /// <summary>
        /// Only informs the user. The event is not marked handled, so it is the editor's own
        /// read-only state that blocks the input.
        /// </summary>
        private void UxEditor_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (uxEditor.IsReadOnly)
                Notify.Info(Nls.ReadOnly);
        }

        /// <summary>
        /// Every edit reparses the whole document before the hub is told, so a host reacting to
        /// UpdateContent finds the new Document already in place.
        /// </summary>
        private void UxEditor_TextChanged(object sender, EventArgs e)
        {
            _UpdateWithMarkdig();
            _NotifyUpdate();
        }

        /// <summary>
        /// Scroll sync is opt-in through LiveScroll; SyncPreviewCommand sends the same message on
        /// demand.
        /// </summary>
        private void UxEditor_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (LiveScroll)
                fHub.Notify("ScrollContent");
        }

        private void TextArea_SelectionChanged(object sender, EventArgs e)
        {
            OnSelectionChanged();
        }

        /// <summary>
        /// _HasKeyboardFocus decides whether Cut, Copy, Paste and Delete act on this editor or are
        /// routed to the hub.
        /// </summary>
        private void TextArea_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            _HasKeyboardFocus = true;
        }

        /// <summary>
        /// Leaving the text area closes any typing session before the focus flag drops.
        /// </summary>
        private void TextArea_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            _EndTyping();
            _HasKeyboardFocus = false;
        }

        private void Caret_PositionChanged(object sender, EventArgs e)
        {
            OnCaretPositionChanged();
        }

        /// <summary>
        /// A click moves the caret, so the current typing session ends first.
        /// </summary>
        private void UxEditor_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            _EndTyping();
        }

        private void UxEditor_LostFocus(object sender, RoutedEventArgs e)
        {
            _EndTyping();
        }

        #endregion

        /// <summary>
        /// Loads a file into the editor and makes it the current document. The editor is cleared
        /// before the existence check, so a missing file leaves the editor empty, returns false,
        /// and keeps the old fDocPath and read-only state. On success the text is parsed at once
        /// and the hub receives the new path.
        /// </summary>
        private bool _Load(string filepath, bool writable = true)
        {
            if (fTyping == null)
                fTyping = new Typing(uxEditor);

            uxEditor.Clear();
            if (!File.Exists(filepath))
                return false;

            fDocPath = filepath;
            fReadonly = !writable;

            // Only the first successful load records the base font size. Later loads keep it, so
            // zooming stays relative to the original size.
            if (double.IsNaN(fFontSize))
                fFontSize = uxEditor.FontSize;

            uxEditor.Load(filepath);
            // Read-only comes from the writable flag; _SaveAs leaves it at its default of true.
            uxEditor.IsReadOnly = fReadonly;

            _UpdateWithMarkdig();
            fHub.Send("UpdateDocPath", fDocPath);

            return true;
        }

        /// <summary>
        /// Reparses the full text and passes the result to both highlighters before a redraw. Any
        /// exception is logged and shown as a syntax error alert, and Document then keeps its
        /// previous value. The null-conditional calls let this run before the highlighters are
        /// created.
        /// </summary>
        private void _UpdateWithMarkdig()
        {
            try
            {
                Document = MarkdigDoc.Parse(Text, true);
                fMarkdigColorizer?.Update(Document);
                fMarkdigBlockBackgroundRenderer?.Update(Document);
                _Redraw();
            }
            catch (Exception ex)
            {
                Notify.Log(ex);
                Notify.Alert(Nls.Error_Syntax + " " + ex);
            }
        }

        /// <summary>
        /// Tells the hub that the content changed only when live update is on; otherwise the change
        /// stays local.
        /// </summary>
        private void _NotifyUpdate()
        {
            if (LiveUpdate)
                fHub.Notify("UpdateContent");
        }

        private void _OnIdle()
        {
            _EndTyping();
        }

        private void _RestyleScrollBar()
        {
            var grid = Utility.GetDescendantByType<Grid>(uxEditor);
            var side = 16;
            grid.ColumnDefinitions[1].Width = new GridLength(side);
            grid.RowDefinitions[1].Height = new GridLength(side);
        }

        /// <summary>
        /// Returns the ScrollableHeight of the ScrollViewer found inside the editor: the extent
        /// height minus the viewport height, which is 0 when the whole text fits.
        /// </summary>
        private double _GetScrollMax()
        {
            var sv = Utility.GetDescendantByType<ScrollViewer>(uxEditor);
            return sv.ScrollableHeight;
        }

        private static TextEditor _ToEditor(object sender)
        {
            return (sender as SourceView)?.uxEditor;
        }

        #region Commands

        /// <summary>
        /// Creates every bindable command. Cut, Copy, Paste and PasteRaw ask the focus-aware
        /// properties on each query, and editing commands require a writable document through
        /// _CanExecute. Navigation, selection, export, settings and the spelling actions that do
        /// not edit text use _True and are always enabled. Parameterized commands ignore their
        /// argument when deciding.
        /// </summary>
        private void _InitializeCommands()
        {
            CutCommand = new DelegateCommand(_Cut, () => { return _CanCut; });
            CopyCommand = new DelegateCommand(_Copy, () => { return _CanCopy; });
            PasteCommand = new DelegateCommand(_Paste, () => { return _CanPaste; });

            ToggleBoldCommand = new DelegateCommand(_ToggleBold, _CanExecute);
            ToggleItalicCommand = new DelegateCommand(_ToggleItalic, _CanExecute);
            ToggleUnderlineCommand = new DelegateCommand(_ToggleUnderline, _CanExecute);
            ToggleStrikethroughCommand = new DelegateCommand(_ToggleStrikethrough, _CanExecute);
            ToggleCodeSpanCommand = new DelegateCommand(_ToggleCodeSpan, _CanExecute);

            InsertHeadingCommand = new DelegateCommand<string>(_InsertHeading, _ => _CanExecute());
            InsertCodeBlockCommand = new DelegateCommand(_InsertCodeBlock, _CanExecute);
            InsertBlockQuoteCommand = new DelegateCommand(_InsertBlockQuote, _CanExecute);
            InsertHorizontalRuleCommand = new DelegateCommand(_InsertHorizontalRule, _CanExecute);
            InsertLineBreakCommand = new DelegateCommand(_InsertLineBreak, _CanExecute);
            InsertLinkCommand = new DelegateCommand(_InsertLink, _CanExecute);
            InsertImageCommand = new DelegateCommand(_InsertImage, _CanExecute);

            ApplyBulletedListCommand = new DelegateCommand(_ApplyBulletedList, _CanExecute);
            ApplyNumberedListCommand = new DelegateCommand(_ApplyNumberedList, _CanExecute);
            ApplyTaskListCommand = new DelegateCommand(_ApplyTaskList, _CanExecute);

            InsertTableCommand = new DelegateCommand(_InsertTable, _CanExecute);

            SelectAllCommand = new DelegateCommand(_SelectAll, _True);

            PasteRawCommand = new DelegateCommand(_PasteRaw, () => { return _CanPaste; });

            CopyHtmlToClipboardCommand = new DelegateCommand(_CopyHtmlToClipboard, _True);

            InsertSnippetCommand = new DelegateCommand(_InsertSnippet, _CanExecute);

            MoveLineUpCommand = new DelegateCommand(_MoveLineUp, _CanExecute);
            MoveLineDownCommand = new DelegateCommand(_MoveLineDown, _CanExecute);

            GotoLineCommand = new DelegateCommand(_GotoLine, _True);
            GotoPrevHeadingCommand = new DelegateCommand(_GotoPrevHeading, _True);
            GotoNextHeadingCommand = new DelegateCommand(_GotoNextHeading, _True);

            RestoreFontSizeCommand = new DelegateCommand(_RestoreFontSize, _True);

            SyncPreviewCommand = new DelegateCommand(_SyncPreview, _True);

            CorrectSpellingErrorCommand = new DelegateCommand<TextReplacement>(_CorrectSpellingError, _ => _CanExecute());
            IgnoreOnceCommand = new DelegateCommand<ISegment>(_IgnoreOnce, _ => _True());
            IgnoreAllCommand = new DelegateCommand<string>(_IgnoreAll, _ => _True());
            AddToDictionaryCommand = new DelegateCommand<string>(_AddToDictionary, _ => _True());
            ShowSuggestionsCommand = new DelegateCommand(_ShowSuggestions, _CanExecute);
            SpellingCheckCommand = new DelegateCommand(_SpellingCheck, _True);

            ReplaceTextCommand = new DelegateCommand<TextReplacement>(_ReplaceText, _ => _CanExecute());

            EditConfigCommand = new DelegateCommand(_EditConfig, _True);
            ExportCommand = new DelegateCommand(_ExportCommand, _True);
        }

        private bool _True()
        {
            return true;
        }

        /// <summary>
        /// _CanEdit and _CanExecute give the same writable test, as a property for CanExecute and
        /// as a method for the delegate commands.
        /// </summary>
        private bool _CanEdit => _IsEditable;

        private bool _CanExecute()
        {
            return _IsEditable;
        }

        public ICommand CutCommand { get; private set; }
        public ICommand CopyCommand { get; private set; }
        public ICommand PasteCommand { get; private set; }

        public ICommand ToggleBoldCommand { get; private set; }

        /// <summary>
        /// Each formatting and insertion command runs its editor edit inside a BatchScope over the
        /// editor. The using block disposes the scope when the edit finishes or throws.
        /// </summary>
        private void _ToggleBold()
        {
            using (var batch = new BatchScope(uxEditor))
            {
                uxEditor.ToggleStrongEmphasis();
            }
        }

        public ICommand ToggleItalicCommand { get; private set; }

        private void _ToggleItalic()
        {
            using (var batch = new BatchScope(uxEditor))
            {
                uxEditor.ToggleEmphasis();
            }
        }

        public ICommand ToggleUnderlineCommand { get; private set; }

        private void _ToggleUnderline()
        {
            using (var batch = new BatchScope(uxEditor))
            {
                uxEditor.ToggleInsertion();
            }
        }

        public ICommand ToggleStrikethroughCommand { get; private set; }

        private void _ToggleStrikethrough()
        {
            using (var batch = new BatchScope(uxEditor))
            {
                uxEditor.ToggleStrikethrough();
            }
        }

        public ICommand ToggleCodeSpanCommand { get; private set; }

        private void _ToggleCodeSpan()
        {
            using (var batch = new BatchScope(uxEditor))
            {
                uxEditor.ToggleCodeSpan();
            }
        }

        public ICommand InsertHeadingCommand { get; private set; }

        /// <summary>
        /// Non-numeric levels fall back to 1: "3" gives a level-3 heading, while null or "h2" gives
        /// level 1.
        /// </summary>
        private void _InsertHeading(string level)
        {
            int iLevel;
            if (!int.TryParse(level, out iLevel))
                iLevel = 1;

            using (var batch = new BatchScope(uxEditor))
            {
                uxEditor.InsertHeading(iLevel);
            }
        }

        public ICommand InsertCodeBlockCommand { get; private set; }

        private void _InsertCodeBlock()
        {
            using (var batch = new BatchScope(uxEditor))
            {
                uxEditor.InsertCodeBlock();
            }
        }

        public ICommand InsertBlockQuoteCommand { get; private set; }

        private void _InsertBlockQuote()
        {
            using (var batch = new BatchScope(uxEditor))
            {
                uxEditor.InsertBlockQuote(1);
            }
        }

        public ICommand InsertHorizontalRuleCommand { get; private set; }

        private void _InsertHorizontalRule()
        {
            using (var batch = new BatchScope(uxEditor))
            {
                uxEditor.InsertHorizontalRule();
            }
        }

        public ICommand InsertLineBreakCommand { get; private set; }

        private void _InsertLineBreak()
        {
            using (var batch = new BatchScope(uxEditor))
            {
                uxEditor.InsertLineBreak();
            }
        }

        public ICommand InsertLinkCommand { get; private set; }

        /// <summary>
        /// Needs a parsed Document. When none exists, for example because the first parse failed,
        /// the command does nothing inside its batch.
        /// </summary>
        private void _InsertLink()
        {
            using (var batch = new BatchScope(uxEditor))
            {
                if (Document != null)
                    uxEditor.InsertLink(fLocator, fCallback, fDocPath, Document, fViewService);
            }
        }

        public ICommand InsertImageCommand { get; private set; }

        /// <summary>
        /// Uses the same Document guard as _InsertLink.
        /// </summary>
        private void _InsertImage()
        {
            using (var batch = new BatchScope(uxEditor))
            {
                if (Document != null)
                    uxEditor.InsertImage(fLocator, fCallback, fDocPath, Document, fViewService);
            }
        }

        public ICommand ApplyBulletedListCommand { get; private set; }

        /// <summary>
        /// The list commands receive the last parsed Document, which is null if no parse has
        /// succeeded yet and older than the text if the latest parse threw.
        /// </summary>
        private void _ApplyBulletedList()
        {
            using (var batch = new BatchScope(uxEditor))
            {
                uxEditor.ApplyBulletedList(Document);
            }
        }

        public ICommand ApplyNumberedListCommand { get; private set; }

        private void _ApplyNumberedList()
        {
            using (var batch = new BatchScope(uxEditor))
            {
                uxEditor.ApplyNumberedList(Document);
            }
        }

        public ICommand ApplyTaskListCommand { get; private set; }

        private void _ApplyTaskList()
        {
            using (var batch = new BatchScope(uxEditor))
            {
                uxEditor.ApplyTaskList(Document);
            }
        }

        public ICommand InsertTableCommand { get; private set; }

        private void _InsertTable()
        {
            using (var batch = new BatchScope(uxEditor))
            {
                uxEditor.InsertTable(fViewService);
            }
        }

        public ICommand SelectAllCommand { get; private set; }

        /// <summary>
        /// Changes only the selection, not the text, so it runs outside a BatchScope.
        /// </summary>
        private void _SelectAll()
        {
            uxEditor.SelectAll();
        }

        public ICommand PasteRawCommand { get; private set; }

        private void _PasteRaw()
        {
            using (var batch = new BatchScope(uxEditor))
            {
                uxEditor.PasteRaw();
            }
        }

        public ICommand CopyHtmlToClipboardCommand { get; private set; }

        /// <summary>
        /// Parses a fresh copy of the text, passing false as the second argument where the live
        /// parse passes true. The rendered HTML goes on the clipboard as both plain and Unicode
        /// text. An empty result leaves the clipboard as it was, and any parse, render or clipboard
        /// error is only logged.
        /// </summary>
        private void _CopyHtmlToClipboard()
        {
            try
            {
                var doc = MarkdigDoc.Parse(Text, false);
                var html = doc.ToHtml();
                if (html.HasValue())
                {
                    var data = new DataObject();
                    data.SetData(DataFormats.Text, html);
                    data.SetData(DataFormats.UnicodeText, html);

                    Clipboard.SetDataObject(data);
                }
            }
            catch (Exception ex)
            {
                Notify.Log(ex);
            }
        }

        public ICommand InsertSnippetCommand { get; private set; }

        private void _InsertSnippet()
        {
            using (var batch = new BatchScope(uxEditor))
            {
                uxEditor.InsertSnippet();
            }
        }

        public ICommand MoveLineUpCommand { get; private set; }

        private void _MoveLineUp()
        {
            uxEditor.MoveLineUp();
        }

        public ICommand MoveLineDownCommand { get; private set; }

        private void _MoveLineDown()
        {
            uxEditor.MoveLineDown();
        }

        public ICommand GotoLineCommand { get; private set; }

        /// <summary>
        /// The dialog is shown modally through the view service; a negative LineNumber skips the
        /// jump.
        /// </summary>
        private void _GotoLine()
        {
            var dlg = new GotoLineView();
            fViewService.ShowDialog(dlg, null);
            if (dlg.LineNumber >= 0)
                uxEditor.GotoLine(dlg.LineNumber);
        }

        public ICommand GotoPrevHeadingCommand { get; private set; }

        private void _GotoPrevHeading()
        {
            uxEditor.GotoPrevHeading();
        }

        public ICommand GotoNextHeadingCommand { get; private set; }

        private void _GotoNextHeading()
        {
            uxEditor.GotoNextHeading();
        }

        public ICommand RestoreFontSizeCommand { get; private set; }

        /// <summary>
        /// Resets to the size recorded by the first load; before any load the command does nothing.
        /// </summary>
        private void _RestoreFontSize()
        {
            if (!double.IsNaN(fFontSize))
                uxEditor.RestoreFontSize(fFontSize);
        }

        public ICommand SyncPreviewCommand { get; private set; }

        /// <summary>
        /// Requests a preview scroll even when LiveScroll is off.
        /// </summary>
        private void _SyncPreview()
        {
            fHub.Notify("ScrollContent");
        }

        public ICommand CorrectSpellingErrorCommand { get; private set; }

        /// <summary>
        /// Each spelling action below finishes with _PostSpellCheck, which removes leftover marks
        /// when checking is off and then redraws.
        /// </summary>
        private void _CorrectSpellingError(TextReplacement suggestion)
        {
            uxEditor.CorrectSpellingError(fSpellChecker, suggestion);
            _PostSpellCheck();
        }

        public ICommand IgnoreOnceCommand { get; private set; }

        /// <summary>
        /// Ignoring once only moves the caret past the word; the checker is not told about it.
        /// </summary>
        private void _IgnoreOnce(ISegment segment)
        {
            uxEditor.TextArea.Caret.Offset = segment.EndOffset;
            _PostSpellCheck();
        }

        public ICommand IgnoreAllCommand { get; private set; }

        private void _IgnoreAll(string word)
        {
            uxEditor.IgnoreSpellingError(fSpellChecker, word);
            _PostSpellCheck();
        }

        public ICommand AddToDictionaryCommand { get; private set; }

        private void _AddToDictionary(string word)
        {
            uxEditor.AddToDictionary(fSpellChecker, word);
            _PostSpellCheck();
        }

        public ICommand ShowSuggestionsCommand { get; private set; }

        /// <summary>
        /// Asking for suggestions turns spell checking on first, which redraws and raises
        /// PropertyChanged if checking was off.
        /// </summary>
        private void _ShowSuggestions()
        {
            EnableSpellingCheck = true;
            uxEditor.ShowSuggestions(fSpellChecker, _SpellingCommands);
        }

        /// <summary>
        /// Built anew on each read. The same bundle serves the Spelling command and the suggestions
        /// added to the context menu.
        /// </summary>
        private object _SpellingCommands => new
        {
            Replace = CorrectSpellingErrorCommand,
            IgnoreOnce = IgnoreOnceCommand,
            IgnoreAll = IgnoreAllCommand,
            AddToDictionary = AddToDictionaryCommand
        };

        public ICommand SpellingCheckCommand { get; private set; }

        private void _SpellingCheck()
        {
            _SpellCheckAll();
        }

        /// <summary>
        /// Scans the whole document for errors, then schedules a repaint so the marks appear.
        /// </summary>
        private void _SpellCheckAll()
        {
            fSpellChecker.FindAllErrors();
            _Redraw();
        }

        /// <summary>
        /// When spelling is disabled, marks produced by the preceding action are removed before the
        /// repaint.
        /// </summary>
        private void _PostSpellCheck()
        {
            if (!fSpellChecker.IsEnabled)
                fSpellChecker.Clear();
            _Redraw();
        }

        public ICommand ReplaceTextCommand { get; private set; }

        private void _ReplaceText(TextReplacement replacement)
        {
            uxEditor.ReplaceText(replacement);
        }

        public ICommand EditConfigCommand { get; private set; }

        private void _EditConfig()
        {
            _EditConfig(null);
        }

        /// <summary>
        /// Opens the settings dialog, with one property preselected when a name is given. On OK,
        /// the view model writes into the shared spelling setting, the checker is told, the editor
        /// options are applied, and the hub receives the preview flag; Cancel leaves everything
        /// unchanged.
        /// </summary>
        private void _EditConfig(string selectedProperty)
        {
            var viewModel = new SettingViewModel(fUserDataPath, fTheme.FilePath, fSpellChecker);

            var editDlg = new SettingView() { SelectedProperty = selectedProperty };
            editDlg.uxSetting.SelectedObject = viewModel;

            if (fViewService.ShowDialog(editDlg, null))
            {
                // UpdateAll has to run before OnSettingChanged so the checker receives the new
                // values.
                viewModel.UpdateAll(fSpellCheckSetting);
                fSpellChecker.OnSettingChanged(fSpellCheckSetting);

                _OnConfigChanged(viewModel);

                var showPreview = new { viewModel.ShowPreview };
                fHub.Notify("UpdateUserData", showPreview);
            }
        }

        /// <summary>
        /// Applies the editor settings of the dialog as Setup does; word wrap and line numbers
        /// are kept in the theme.
        /// </summary>
        private void _OnConfigChanged(SettingViewModel viewModel)
        {
            uxEditor.WordWrap = fTheme.EditorWordWrap = viewModel.WordWrap;
            uxEditor.ShowLineNumbers = fTheme.EditorShowLineNumbers = viewModel.LineNumber;
            ShowPreview = viewModel.ShowPreview;
        }

        public ICommand ExportCommand { get; private set; }

        /// <summary>
        /// Passes _EditConfig as a callback, so the export flow can open the settings dialog at a
        /// chosen property.
        /// </summary>
        private void _ExportCommand()
        {
            uxEditor.Export(fDocPath, _EditConfig);
        }

        #endregion

        #region ISource Members

        /// <summary>
        /// Answers host queries as strings: the file path, the zoom percentage, the JSON state, or
        /// "1"/"0" for whether the editor holds unsaved changes. Unknown messages get an empty
        /// string.
        /// </summary>
        public string Send(string msg, string payload)
        {
            switch (msg)
            {
                case "GetFilePath":
                    return fDocPath;
                case "GetZoomRatio":
                    return uxEditor.ZoomPercentage(fZoomRatio).ToString();
                case "GetState":
                    return _GetState();
                case "CanSave":
                    return !uxEditor.IsModified ? "0" : "1";
            }

            return string.Empty;
        }

        /// <summary>
        /// Unknown command names return false. Editing commands follow _CanEdit, clipboard commands
        /// follow the focus-aware properties, and Thesaurus also needs a loaded thesaurus.
        /// </summary>
        public bool CanExecute(string cmd)
        {
            switch (cmd)
            {
                case "Close":
                case "CloseAll":
                    return true;
                case "Save":
                    return _CanSave;
                case "SaveAll":
                case "SaveAs":
                    return true;
                case "Print":
                    return true;

                case "Undo":
                    return _CanUndo;
                case "Redo":
                    return _CanRedo;
                case "Cut":
                    return _CanCut;
                case "Copy":
                    return _CanCopy;
                case "Paste":
                    return _CanPaste;
                case "Delete":
                    return _CanDelete;
                case "Bold":
                    return _CanEdit;
                case "Italic":
                    return _CanEdit;
                case "Underline":
                    return _CanEdit;
                case "Strikethrough":
                    return _CanEdit;
                case "SelectAll":
                    return true;
                case "GotoLine":
                    return true;

                case "InsertLineBreak":
                    return _CanEdit;

                case "ZoomIn":
                case "ZoomOut":
                case "Zoom50":
                case "Zoom75":
                case "Zoom100":
                case "Zoom125":
                case "Zoom150":
                case "Zoom175":
                case "Zoom200":
                case "Zoom250":
                case "Zoom300":
                case "Zoom400":
                    return true;

                case "Spelling":
                    return _CanEdit;
                case "Thesaurus":
                    return _CanLookup;

                case "FindReplace":
                case "FindNext":
                case "FindNextReverse":
                    return true;

                case "InsertSpecialChar":
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Runs a host command by name, and every command first ends the current typing session.
        /// Close and SaveAs return their own result; the other listed commands report Handled, and
        /// unknown names report Pass.
        /// </summary>
        public OpResult Execute(string cmd, string payload)
        {
            _EndTyping();

            var success = true;
            switch (cmd)
            {
                case "SetFocus":
                    _SetFocus();
                    break;
                case "KillFocus":
                    _KillFocus();
                    break;

                case "Close":
                case "CloseAll":
                    return _Close();
                case "Save":
                    _Save();
                    break;
                case "SaveAll":
                    _Save();
                    break;
                case "SaveAs":
                    return _SaveAs(payload);
                case "Print":
                    _Print();
                    break;

                case "Undo":
                    _Undo();
                    break;
                case "Redo":
                    _Redo();
                    break;
                case "Cut":
                    _Cut();
                    break;
                case "Copy":
                    _Copy();
                    break;
                case "Paste":
                    _Paste();
                    break;
                case "Delete":
                    _Delete();
                    break;
                case "Bold":
                    _ToggleBold();
                    break;
                case "Italic":
                    _ToggleItalic();
                    break;
                case "Underline":
                    _ToggleUnderline();
                    break;
                case "Strikethrough":
                    _ToggleStrikethrough();
                    break;
                case "SelectAll":
                    _SelectAll();
                    break;

                case "GotoLine":
                    _GotoLine();
                    break;

                case "InsertLineBreak":
                    _InsertLineBreak();
                    break;

                case "ZoomIn":
                    // Zoom commands compute the new size from the base fFontSize and store the
                    // ratio the helper returns, so ZoomIn and ZoomOut step from the last stored
                    // ratio.
                    fZoomRatio = uxEditor.IncreaseFontSize(fFontSize, fZoomRatio);
                    break;
                case "ZoomOut":
                    fZoomRatio = uxEditor.DecreaseFontSize(fFontSize, fZoomRatio);
                    break;
                case "Zoom50":
                    fZoomRatio = uxEditor.ChangeFontSize(fFontSize, ZoomRatio.Z50);
                    break;
                case "Zoom75":
                    fZoomRatio = uxEditor.ChangeFontSize(fFontSize, ZoomRatio.Z75);
                    break;
                case "Zoom100":
                    fZoomRatio = uxEditor.ChangeFontSize(fFontSize, ZoomRatio.Z100);
                    break;
                case "Zoom125":
                    fZoomRatio = uxEditor.ChangeFontSize(fFontSize, ZoomRatio.Z125);
                    break;
                case "Zoom150":
                    fZoomRatio = uxEditor.ChangeFontSize(fFontSize, ZoomRatio.Z150);
                    break;
                case "Zoom175":
                    fZoomRatio = uxEditor.ChangeFontSize(fFontSize, ZoomRatio.Z175);
                    break;
                case "Zoom200":
                    fZoomRatio = uxEditor.ChangeFontSize(fFontSize, ZoomRatio.Z200);
                    break;
                case "Zoom250":
                    fZoomRatio = uxEditor.ChangeFontSize(fFontSize, ZoomRatio.Z250);
                    break;
                case "Zoom300":
                    fZoomRatio = uxEditor.ChangeFontSize(fFontSize, ZoomRatio.Z300);
                    break;
                case "Zoom400":
                    fZoomRatio = uxEditor.ChangeFontSize(fFontSize, ZoomRatio.Z400);
                    break;

                case "Spelling":
                    _ShowSuggestions();
                    break;
                case "Thesaurus":
                    _Thesaurus();
                    break;

                case "FindReplace":
                    _FindReplace();
                    break;
                case "FindNext":
                    _FindNext();
                    break;
                case "FindNextReverse":
                    _FindPrevious();
                    break;

                case "InsertSpecialChar":
                    _InsertSpecialChar(payload);
                    break;

                default:
                    success = false;
                    break;
            }

            return success ? OpResult.Handled : OpResult.Pass;
        }

        private void _SetFocus()
        {
            BeginFocus();
        }

        /// <summary>
        /// Only closes an open completion popup; keyboard focus itself is left alone.
        /// </summary>
        private void _KillFocus()
        {
            uxEditor?.CloseCompletionWindow();
        }

        /// <summary>
        /// Closing means offering to save; Abort from the prompt or the file dialog stops the
        /// close.
        /// </summary>
        private OpResult _Close()
        {
            return _TrySave();
        }

        /// <summary>
        /// True for a writable document that is either modified or has no path yet, so a new
        /// document can be saved even with no edits.
        /// </summary>
        private bool _CanSave
        {
            get
            {
                if (fReadonly)
                    return false;

                return uxEditor.IsModified || _IsNew;
            }
        }

        /// <summary>
        /// Read-only documents are skipped. A document without a path goes through Save As, which
        /// asks for a location, and its result is dropped.
        /// </summary>
        private void _Save()
        {
            if (fReadonly)
                return;

            if (_IsNew)
                _SaveAs(string.Empty);
            else
                uxEditor.Save(fDocPath);
        }

        /// <summary>
        /// Returns Handled when there is nothing to save. Yes saves, going through the file dialog
        /// for a new document, where cancelling turns into Abort. No clears the modified flag, so
        /// nothing is written. Cancel returns Abort.
        /// </summary>
        private OpResult _TrySave()
        {
            if (!_CanSave)
                return OpResult.Handled;

            switch (Notify.ConfirmYesNoCancel(Nls.Prompt_SaveChanges))
            {
                case MessageBoxResult.Yes:
                    if (_IsNew)
                        return _SaveAs(string.Empty);
                    _Save();
                    break;
                case MessageBoxResult.No:
                    _Discard();
                    break;
                case MessageBoxResult.Cancel:
                    return OpResult.Abort;
            }

            return OpResult.Handled;
        }

        private void _Discard()
        {
            uxEditor.IsModified = false;
        }

        /// <summary>
        /// Saves to a new path and then reloads from it, so the path, the parse and the hub all
        /// switch to the new file. An empty path prompts for one, and a cancelled prompt gives
        /// Abort. A path equal to the current one, ignoring case, is a plain save.
        /// </summary>
        private OpResult _SaveAs(string filepath)
        {
            if (string.IsNullOrEmpty(filepath))
                filepath = _AskSaveLocation();

            if (string.IsNullOrEmpty(filepath))
                return OpResult.Abort;

            if (string.Compare(filepath, fDocPath, true) == 0)
            {
                _Save();
                return OpResult.Handled;
            }

            // The selection start is captured before the reload clears and refills the editor.
            // Math.Min keeps it inside the text: a start of 40 in a 500-character text comes back
            // as 40.
            var iStart = uxEditor.SelectionStart;
            var textLen = uxEditor.Text.Length;

            uxEditor.Save(filepath);

            // The reload uses writable = true, so the document is editable under its new path. If
            // the file is not found, the editor is left cleared and Pass is returned.
            if (!_Load(filepath))
                return OpResult.Pass;

            uxEditor.SelectionStart = Math.Min(textLen, iStart);
            return OpResult.Handled;
        }

        /// <summary>
        /// Suggests the current file name, lists Markdown files first, and returns the chosen path,
        /// or an empty string when the dialog is cancelled.
        /// </summary>
        private string _AskSaveLocation()
        {
            var dlg = new Microsoft.Win32.SaveFileDialog
            {
                FilterIndex = 1,
                OverwritePrompt = true,
                RestoreDirectory = true,
                FileName = Path.GetFileName(fDocPath),
                Filter = "Markdown files (*.md)|*.md|All files (*.*)|*.*"
            };
            if (dlg.ShowDialog() == true)
                return dlg.FileNames[0];
            return string.Empty;
        }

        private void _Print()
        {
            uxEditor.Print(fDocPath, fTheme, fViewService);
        }

        private bool _CanUndo
        {
            get { return uxEditor.CanUndo; }
        }

        private void _Undo()
        {
            uxEditor.Undo();
        }

        private bool _CanRedo
        {
            get { return uxEditor.CanRedo; }
        }

        private void _Redo()
        {
            uxEditor.Redo();
        }

        /// <summary>
        /// When the text area lacks focus, the command is routed to the hub and is therefore
        /// offered as enabled. With focus, it needs a selection in a writable document.
        /// </summary>
        private bool _CanCut
        {
            get
            {
                if (!_HasKeyboardFocus)
                    return true;

                return _CanModifySelection;
            }
        }

        private void _Cut()
        {
            if (_HasKeyboardFocus)
                uxEditor.Cut();
            else
                fHub.Send("RouteCommand", "Cut");
        }

        /// <summary>
        /// With focus, Copy needs only a selection, so it also works in read-only documents.
        /// </summary>
        private bool _CanCopy
        {
            get
            {
                if (!_HasKeyboardFocus)
                    return true;

                return _HasSelection;
            }
        }

        private void _Copy()
        {
            if (_HasKeyboardFocus)
                uxEditor.Copy();
            else
                fHub.Send("RouteCommand", "Copy");
        }

        /// <summary>
        /// With focus, paste is enabled when the document is writable and the clipboard holds text,
        /// or whenever the clipboard holds a file drop list.
        /// </summary>
        private bool _CanPaste
        {
            get
            {
                if (!_HasKeyboardFocus)
                    return true;

                return (_CanExecute() && Clipboard.ContainsText()) || Clipboard.ContainsFileDropList();
            }
        }

        /// <summary>
        /// SmartPaste receives the document path, whereas PasteRawCommand calls PasteRaw without
        /// it.
        /// </summary>
        private void _Paste()
        {
            if (_HasKeyboardFocus)
                uxEditor.SmartPaste(fDocPath);
            else
                fHub.Send("RouteCommand", "Paste");
        }

        private bool _CanDelete
        {
            get { return _HasKeyboardFocus && !fReadonly; }
        }

        /// <summary>
        /// A selection in a writable document is deleted directly. Otherwise the text area's own
        /// EditingCommands.Delete binding runs, which covers the caret case with no selection.
        /// Without focus, the hub handles it.
        /// </summary>
        private void _Delete()
        {
            if (_HasKeyboardFocus)
            {
                if (_CanModifySelection)
                {
                    uxEditor.Delete();
                }
                else
                {
                    var bindings = uxEditor.TextArea.CommandBindings.Cast<CommandBinding>();
                    foreach (var c in bindings)
                    {
                        if (c.Command == EditingCommands.Delete)
                            c.Command.Execute(uxEditor);
                    }
                }
            }
            else
            {
                fHub.Send("RouteCommand", "Delete");
            }
        }

        /// <summary>
        /// False when no spell checker exists, as after teardown.
        /// </summary>
        private bool _CanLookup
        {
            get { return _CanEdit && (fSpellChecker?.HasThesaurus ?? false); }
        }

        private void _Thesaurus()
        {
            uxEditor.ShowSynonyms(fSpellChecker, ReplaceTextCommand);
        }

        /// <summary>
        /// Prepares the search view for this editor, then asks the hub to show the search panel.
        /// </summary>
        private void _FindReplace()
        {
            fSearcher.SetupView(uxEditor, false);
            fHub.Send("ShowSearch", string.Empty);
        }

        private void _FindNext()
        {
            fSearcher.FindNext();
        }

        private void _FindPrevious()
        {
            fSearcher.FindPrevious();
        }

        /// <summary>
        /// Serializes the two flags as indented JSON, e.g. {"CanEdit": true, "CanSave": false} for
        /// a writable file with no unsaved changes.
        /// </summary>
        private string _GetState()
        {
            var obj = new { CanEdit = _CanEdit, CanSave = _CanSave };
            return JsonConvert.SerializeObject(obj, Formatting.Indented);
        }

        #endregion

        /// <summary>
        /// Inserts the payload as if typed at the caret; read-only documents get an alert instead.
        /// </summary>
        private void _InsertSpecialChar(string c)
        {
            if (fReadonly)
            {
                Notify.Alert(Nls.Error_Readonly);
                return;
            }

            uxEditor.Type(c);
        }

        #region Context menu

        /// <summary>
        /// The menu is rebuilt each time it opens. Spelling suggestions are looked up only when it
        /// is opened by the mouse. Opening by keyboard reports -1 for both cursor coordinates, and
        /// then only the clipboard items appear.
        /// </summary>
        private void SourceView_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var contextMenu = uxContextMenu;
            contextMenu.Items.Clear();

            var generic = e.CursorLeft == -1 && e.CursorTop == -1;
            var anyError = false;
            if (!generic)
                anyError = uxEditor.AddSpellingSuggestions(contextMenu, fSpellChecker, _SpellingCommands);

            if (anyError)
                contextMenu.Items.Add(new Separator());

            _AddCCPMenuItems(contextMenu);

            // Only menus opened by the mouse get bottom placement.
            if (!generic)
                contextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
        }

        /// <summary>
        /// InputGestureText is display text only; it does not register a shortcut.
        /// </summary>
        private void _AddMenuItem(ContextMenu menu, string header, ICommand command, string gesture = null)
        {
            menu.Items.Add(new MenuItem() { Header = header, Command = command, InputGestureText = gesture });
        }

        private void _AddCCPMenuItems(ContextMenu contextMenu)
        {
            _AddMenuItem(contextMenu, Nls.Menu_Cut, CutCommand, "Ctrl+X");
            _AddMenuItem(contextMenu, Nls.Menu_Copy, CopyCommand, "Ctrl+C");
            _AddMenuItem(contextMenu, Nls.Menu_Paste, PasteCommand, "Ctrl+V");

            _AddMenuItem(contextMenu, Nls.Menu_PasteRaw, PasteRawCommand, "Ctrl+Alt+V");
            _AddMenuItem(contextMenu, Nls.Menu_CopyHtmlToClipboard, CopyHtmlToClipboardCommand);
        }

        private Rect _AdjustPosition(ContextMenu contextMenu)
        {
            var document = uxEditor.Document;
            var textArea = uxEditor.TextArea;
            var textView = textArea.TextView;

            var oldOffset = textArea.Caret.Offset;
            Window.GetWindow(textArea);
            var caretPosition = document == null || oldOffset == textArea.Caret.Offset ? textArea.Caret.Position : new TextViewPosition(document.GetLocation(oldOffset));
            var ptTop = textView.GetVisualPosition(caretPosition, VisualYPosition.LineBottom);
            var ptBottom = textView.GetVisualPosition(caretPosition, VisualYPosition.LineTop);
            var ptScreenTop = textView.PointToScreen(ptTop - textView.ScrollOffset);
            var ptScreenBottom = textView.PointToScreen(ptBottom - textView.ScrollOffset);
            var menuWidth = contextMenu.ActualWidth;
            var menuHeight = contextMenu.ActualHeight;

            var size = new Size(menuWidth, menuHeight).TransformToDevice(textView);
            var target = new Rect(ptScreenTop, size);
            // see https://msdn.microsoft.com/en-us/library/ms147765.aspx
            var area = System.Windows.Forms.Screen.GetWorkingArea(ptScreenTop.ToSystemDrawing()).ToWpf();
            if (!area.Contains(target))
            {
                if (target.Left < area.Left)
                    target.X = area.Left;
                else if (target.Right > area.Right)
                    target.X = area.Right - target.Width;

                if (target.Bottom > area.Bottom)
                    target.Y = ptScreenBottom.Y - target.Height;

                if (target.Y < area.Top)
                    target.Y = area.Top;
            }

            return target.TransformFromDevice(textView);
        }

        #endregion

        #region Markdown format status

        /// <summary>
        /// Formatting flags at the caret or selection, recomputed by _UpdateState. Their private
        /// setters raise nothing; _NotifyStateChanged does that afterwards.
        /// </summary>
        public bool IsBold { get; private set; }

        public bool IsItalic { get; private set; }

        public bool IsUnderline { get; private set; }

        public bool IsStrikethrough { get; private set; }

        public bool IsCodeSpan { get; private set; }

        public bool IsBulletedList { get; private set; }

        public bool IsNumberedList { get; private set; }

        public bool IsTaskList { get; private set; }

        #endregion

        #region Show invisibles

        /// <summary>
        /// One flag drives the end-of-line, tab and space markers together; nothing changes when
        /// the value is the same.
        /// </summary>
        public bool ShowInvisibles
        {
            get { return fShowInvisibles; }
            set
            {
                if (!Set(ref fShowInvisibles, value))
                    return;
                Options.ShowEndOfLine = fShowInvisibles;
                Options.ShowTabs = fShowInvisibles;
                Options.ShowSpaces = fShowInvisibles;
            }
        }

        private bool fShowInvisibles;

        #endregion

        #region Spelling check

        /// <summary>
        /// Backed by the checker itself rather than by a field. An unchanged value returns before
        /// the repaint and the notification.
        /// </summary>
        public bool EnableSpellingCheck
        {
            get { return fSpellChecker.IsEnabled; }
            set
            {
                if (fSpellChecker.IsEnabled == value)
                    return;
                fSpellChecker.IsEnabled = value;
                _OnSpellingCheckChange();
            }
        }

        private void _OnSpellingCheckChange()
        {
            _Redraw();
            _NotifyStateChanged(nameof(EnableSpellingCheck));
        }

        #endregion

        #region Preview

        /// <summary>
        /// Sends TogglePreview with the new value only on an actual change; the ?. covers a change
        /// made before Setup(IHub).
        /// </summary>
        public bool ShowPreview
        {
            get { return fShowPreview; }
            set
            {
                if (!Set(ref fShowPreview, value))
                    return;
                fHub?.Notify("TogglePreview", fShowPreview);
            }
        }
        #endregion

        /// <summary>
        /// Queried anew on each access, from the editor's current caret and selection.
        /// </summary>
        public RangeContext SelectionContext => uxEditor.QuerySelectionContext();

        #region Update state

        private void OnSelectionChanged()
        {
            _RefreshState();
        }

        private void OnCaretPositionChanged()
        {
            _RefreshState();
        }

        /// <summary>
        /// Runs on every caret and selection change and raises PropertyChanged for all eight flags,
        /// whether or not each one changed.
        /// </summary>
        private void _RefreshState()
        {
            _UpdateState();
            _NotifyStateChanged();
        }

        /// <summary>
        /// A null context sets every flag to false. Otherwise each flag is true when the matching
        /// element is present in the selection context.
        /// </summary>
        private void _UpdateState()
        {
            var context = SelectionContext;

            IsBold = context?.StrongEmphasis != null;
            IsItalic = context?.Emphasis != null;
            IsUnderline = context?.Insertion != null;
            IsStrikethrough = context?.Strikethrough != null;
            IsCodeSpan = context?.CodeSpan != null;

            IsBulletedList = context?.BulletedList != null;
            IsNumberedList = context?.NumberedList != null;
            IsTaskList = context?.Task != null;
        }

        private void _NotifyStateChanged()
        {
            var props = new List<string> {nameof(IsBold), nameof(IsItalic), nameof(IsUnderline), nameof(IsStrikethrough), nameof(IsCodeSpan), nameof(IsBulletedList), nameof(IsNumberedList), nameof(IsTaskList) };
            _NotifyStateChanged(props);
        }

        private void _NotifyStateChanged(IEnumerable<string> propNames)
        {
            foreach (var name in propNames)
            {
                _NotifyStateChanged(name);
            }
        }

        private void _NotifyStateChanged(string propName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }


        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Assigns and raises PropertyChanged only when the value differs, and returns whether it
        /// did; ShowInvisibles and ShowPreview use that result to skip their side effects.
        /// </summary>
        private bool Set<T>(ref T property, T value, string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(property, value))
                return false;

            property = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }

        #endregion

        #region Private
        /// <summary>
        /// Starts at the given line and moves down one line at a time while the found object has no
        /// id. It stops at the first object with an id, at a null result, or at the last line; in
        /// that last case it returns the final result even without an id.
        /// </summary>
        private static ObjectPosition _GetObjectWithIdPosition(MarkdigDoc doc, DocumentLine line)
        {
            var pos = doc.FindObjectWithId(line.Offset, line.LineNumber);
            while (pos != null && pos.Id == null && line != null)
            {
                line = line.NextLine;
                if (line != null)
                    pos = doc.FindObjectWithId(line.Offset, line.LineNumber);
            }
            return pos;
        }

        /// <summary>
        /// Inverse of fReadonly, which _Load sets from its writable flag.
        /// </summary>
        public bool _IsEditable => !fReadonly;

        /// <summary>
        /// Takes the line at the top pixel of the viewport and skips empty lines downward. Returns
        /// null when that line and every line after it are empty.
        /// </summary>
        private static DocumentLine _LocateTopTextLine(TextView textView)
        {
            var line = textView.GetDocumentLineByVisualTop(textView.ScrollOffset.Y);
            while (line != null)
            {
                if (line.Length > 0)
                    break;
                line = line.NextLine;
            }

            return line;
        }

        private void _ForceRedraw()
        {
            uxEditor.Document.Insert(0, " ");
            uxEditor.Document.UndoStack.Undo();
        }

        /// <summary>
        /// Queued at ApplicationIdle priority, so the repaint waits until the input and layout work
        /// queued ahead of it is done.
        /// </summary>
        private void _Redraw()
        {
            uxEditor.TextArea.TextView.Redraw(DispatcherPriority.ApplicationIdle);
        }

        private void _MoveCaret(Point pt)
        {
            var pos = uxEditor.GetPositionFromPoint(pt);
            var offset = pos.HasValue ? uxEditor.Document.GetOffset(pos.Value.Location) : uxEditor.Document.TextLength;

            uxEditor.Select(offset, 0);
            uxEditor.CaretOffset = offset;
        }

        /// <summary>
        /// Null-safe because events can arrive before _Load creates the Typing helper or after
        /// _Dispose clears it.
        /// </summary>
        private void _EndTyping()
        {
            fTyping?.End();
        }

        /// <summary>
        /// True for a document without a path. fDocPath is set only by a _Load that finds its file.
        /// </summary>
        private bool _IsNew => !fDocPath.HasValue();

        private bool _HasSelection => uxEditor.SelectionLength > 0;

        private bool _CanModifySelection => !fReadonly && _HasSelection;

        private bool _HasKeyboardFocus { get; set; }
        #endregion
    }
}
