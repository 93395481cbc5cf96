/*
 * Hosts a WebBrowser that shows rendered markdown inside an HTML template page and keeps its
 * scroll position in step with the source document. Setup loads the template, stores the document
 * path, locator and callback, and builds debounced update and scroll actions that post their work
 * back to the dispatcher. An update re-renders only when the document version changes: it injects
 * the HTML into the content div, runs page scripts, rewrites link and image references, and may
 * dump the page to disk. References are rewritten through the callback when a locator is set,
 * otherwise against the local file system. Clicked links are cancelled and routed to in-page
 * scrolling, the hub or the shell, and unloading stops all later work.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Navigation;
using DalveRo.Kit.Extensions;

namespace DalveRo.MD
{
	/// <summary>
	/// Previewer pane.
	/// </summary>
	internal partial class Preview : UserControl, IPreview
	{
		//
		// Fields
		//

		private const int ScrollDelta = 50;
		/// <summary>
		/// Id of the template element whose innerHTML receives the rendered markdown; _Display does
		/// nothing when the template lacks it.
		/// </summary>
		private const string ContentDivId = "___markdown-content___";

		private IHub fHub;
		/// <summary>
		/// Set once the base tag points at the document's folder; SyncDocPath clears it so the next
		/// render rewrites the base for a new path.
		/// </summary>
		private bool fBaseLatch;
		/// <summary>
		/// True only inside _LoadTemplate, so the Navigating handler lets the template load through
		/// and records its URL instead of cancelling it.
		/// </summary>
		private bool fNavLatch;
		private bool fUnloaded;
		private string fDocPath;
		/// <summary>
		/// A non-null locator switches every reference rewrite to callback mode (see _FromCms) and
		/// is passed on each callback call.
		/// </summary>
		private object fLocator;
		private object fCallback;
		/// <summary>
		/// Absolute URL of the loaded template, used to tell in-page links from links to other
		/// files.
		/// </summary>
		private string fPageUrl;
		private string fBaseHref;
		private string fHtmlDumpDir;
		/// <summary>
		/// Starts at -1 so the first document whose version differs triggers a full render.
		/// </summary>
		private int fVersion = -1;

		//
		// Constructors
		//

		public Preview()
		{
			InitializeComponent();
			_Subscribe();
		}

		private void _Subscribe()
		{
			Loaded += Preview_Loaded;
			Unloaded += Preview_Unloaded;

			uxBrowser.Unloaded += UxBrowser_Unloaded;
			uxBrowser.Navigating += UxBrowser_Navigating;
			uxBrowser.PreviewKeyDown += UxBrowser_PreviewKeyDown;
			uxBrowser.MessageHook += UxBrowser_MessageHook;
		}

		private void _Unsubscribe()
		{
			uxBrowser.Unloaded -= UxBrowser_Unloaded;
			uxBrowser.Navigating -= UxBrowser_Navigating;
			uxBrowser.PreviewKeyDown -= UxBrowser_PreviewKeyDown;
			uxBrowser.MessageHook -= UxBrowser_MessageHook;
		}

		private void _Dispose()
		{
			fHub = null;
			fLocator = null;
			fCallback = null;
			Source = null;
		}

		//
		// IPreview
		//

		public void Save(dynamic data)
		{
			// no op
		}

		public string TemplateUri { private get; set; }
		public int LineHeight { private get; set; }
		public ISource Source { private get; set; }
		public Action Update { get; private set; }
		public Action Scroll { get; private set; }

		public void Setup(IHub hub)
		{
			fHub = hub;
		}

		public void Setup(dynamic args)
		{
			fDocPath = args.doc_path;
			fLocator = args.doc_locator;
			fCallback = args.doc_callback;

			_LoadTemplate(args.preview_html_tmpl);
			LineHeight = args.preview_html_line_height;

			_SetupHtmlDump(args);
			_SetupUpdateHandler(args);
			_SetupScrollHandler(args);
		}

		private void _SetupHtmlDump(dynamic args)
		{
			fHtmlDumpDir = args.preview_html_dump_dir;
		}

		private void _SetupUpdateHandler(dynamic args)
		{
			// With a zero or negative delta Update stays null, and SyncContent falls back to
			// queuing an idle-priority update on each call.
			if (args.preview_update_delta <= 0) return;

			// Posting through the Dispatcher keeps _Update on the UI thread whatever thread the
			// debounced action runs on.
			Action action = () => this.Dispatcher.InvokeAsync(() => _Update());
			Update = Utility.Debounce(action, args.preview_update_delta);
		}

		private void _SetupScrollHandler(dynamic args)
		{
			// The scroll debounce is clamped to at least ScrollDelta: a configured 20 becomes 50,
			// while 80 stays 80.
			var delta = args.preview_scroll_delta > ScrollDelta ? args.preview_scroll_delta : ScrollDelta;
			Action action = () => this.Dispatcher.InvokeAsync(() => _Scroll());
			Scroll = Utility.Debounce(action, delta);
		}

		public void SyncDocPath(string docPath)
		{
			// A new path clears the locator, which leaves callback mode, and resets the base latch
			// so relative links resolve against the new folder.
			if (fDocPath != docPath)
			{
				fDocPath = docPath;
				fLocator = null;
				fBaseLatch = false;
			}
		}

		public void SyncContent()
		{
			if (Update == null)
			{
				_UpdateBrowserAsync();
				return;
			}
			Update();
		}

		#region Event Handlers

		private void Preview_Loaded(object sender, RoutedEventArgs e)
		{
			Loaded -= Preview_Loaded;

			// Sets Silent on the browser's ActiveX instance, read through the non-public
			// ActiveXInstance property, so script errors in the page do not raise dialogs.
			System.Threading.Tasks.Task.Factory.StartNew(() =>
			{
				dynamic axIWebBrowser2 = uxBrowser.GetType()
					.InvokeMember("ActiveXInstance", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetProperty, null, uxBrowser, new object[] { });
				axIWebBrowser2.Silent = true;
			});
		}

		private void Preview_Unloaded(object sender, RoutedEventArgs e)
		{
			// The flag makes any update or scroll already queued on the dispatcher return without
			// touching the released browser.
			fUnloaded = true;
			Unloaded -= Preview_Unloaded;
			_Unsubscribe();
			_Dispose();
		}

		private void UxBrowser_Unloaded(object sender, RoutedEventArgs e)
		{
			fUnloaded = true;
			Source = null;
			_Unsubscribe();
		}

		private void UxBrowser_Navigating(object sender, NavigatingCancelEventArgs e)
		{
			// Only the template load gets through; its URL becomes the page URL that in-page links
			// are compared with.
			if (fNavLatch)
			{
				fPageUrl = e.Uri.AbsoluteUri;
				return;
			}

			// Every other navigation, such as a clicked link, is cancelled so the template stays
			// loaded, and the target is handled by _Navigate.
			e.Cancel = true;
			if (e.Uri != null)
			{
				_Navigate(e.Uri);
			}
		}

		private void UxBrowser_PreviewKeyDown(object sender, KeyEventArgs e)
		{
		}

		private IntPtr UxBrowser_MessageHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			// Marks mouse activation messages as handled so they are not passed on to the hosted
			// browser.
			if (msg ==  0x0021 /*WM_MOUSEACTIVATE*/)
			{
				handled = true;
			}
			return hwnd;
		}

		#endregion

		public async System.Threading.Tasks.Task _UpdateBrowserAsync()
		{
			// ApplicationIdle priority lets pending input and layout finish before the page is
			// rebuilt.
			await uxBrowser.Dispatcher.BeginInvoke(
				System.Windows.Threading.DispatcherPriority.ApplicationIdle,
				new Action(() => _Update()));
		}

		private void _Update()
		{
			if (fUnloaded || Source == null) return;

			var doc = Source.Document;

			if (doc == null) return;

			// Rebuilding the DOM only on a version change keeps repeated syncs cheap; position
			// sync still runs on every call.
			if (doc.Version != fVersion)
			{
				_SetupBase();

				fVersion = doc.Version;
				var html = doc.ToHtml();
				_Display(html);
			}

			_SyncPosition(doc);
		}

		private void _SetupBase()
		{
			// Callback mode rewrites references itself and needs no base tag; the latch limits the
			// work to once per document path.
			if (_FromCms || fBaseLatch) return;

			var htmlDoc = uxBrowser.Document as mshtml.IHTMLDocument3;
			// An existing base tag from an earlier render is reused rather than duplicated.
			var baTag = htmlDoc?.getElementById("base-tag-id");
			if (baTag == null)
			{
				baTag = (uxBrowser.Document as mshtml.IHTMLDocument2)?.createElement("base");
				if (baTag == null) return;

				baTag.id = "base-tag-id";
				dynamic head = htmlDoc?.getElementsByTagName("head").item(0);
				if (head == null) return;
				head.appendChild(baTag);
			}

			var baseUri = new Uri(Directory.GetParent(fDocPath).FullName);
			fBaseHref = baseUri.AbsoluteUri + "/";
			baTag.setAttribute("href", (baseUri.AbsoluteUri + "/"), 1);
			baTag.setAttribute("target", "_self", 1);
			fBaseLatch = true;
		}

		private void _Display(string html)
		{
			var contentDiv = _ContentDiv;
			if (contentDiv == null) return;

			contentDiv.innerHTML = html;

			// Scripts run after the content is injected so highlighting and diagrams see the new
			// elements.
			_RunScript();

			// The anchor and image rewrites are wrapped in one callback operation group, and
			// EndOpGroup is sent only when StartOpGroup succeeded.
			var started = _StartCmsOpGroup();
			try
			{
				_AdjustAnchors();
				_AdjustImages();
			}
			finally
			{
				if (started)
				{
					_EndCmsOpGroup();
				}
			}

			// The dump runs last so the file holds the final, rewritten DOM.
			Dump();
		}

		private bool _StartCmsOpGroup()
		{
			try
			{
				dynamic cb = fCallback;
				if (_FromCms)
				{
					cb?.Invoke("StartOpGroup", null, fLocator);
					return true;
				}
			}
			catch (Exception e)
			{
				// A failing callback is logged and returns false, so no EndOpGroup follows.
				Notify.Log(e);
			}

			return false;
		}

		private void _EndCmsOpGroup()
		{
			try
			{
				dynamic cb = fCallback;
				if (_FromCms)
				{
					cb?.Invoke("EndOpGroup", null, fLocator);
				}
			}
			catch (Exception e)
			{
				Notify.Log(e);
			}
		}

		private void _AdjustAnchors()
		{
			foreach (dynamic link in (uxBrowser.Document as mshtml.IHTMLDocument3).getElementsByTagName("A"))
			{
				if (_FromCms)
				{
					_AdjustRefCMS(link, "href");
				}
				else
				{
					_AdjustAnchorLFS(link);
				}
			}
		}

		private void _AdjustAnchorLFS(dynamic link)
		{
			string href = link.href;
			string hash = link.hash;

			if (href == fBaseHref + hash)
			{
				link.setAttribute("href", fPageUrl + hash);
				return;
			}

			// Links carrying a hash to another location are left unchanged; only links without one
			// are normalized.
			if (!DalveRo.Kit.Extensions.StringExtensions.HasValue(hash))
			{
				_NormalizeUrl(link, "href");
			}
		}

		private void _AdjustImages()
		{
			foreach (dynamic img in (uxBrowser.Document as mshtml.IHTMLDocument3).getElementsByTagName("IMG"))
			{
				if (_FromCms)
				{
					_AdjustRefCMS(img, "src");
				}
				else
				{
					_AdjustImageLFS(img);
				}
			}
		}

		private void _AdjustRefCMS(dynamic elem, string att)
		{
			string val = elem.getAttribute(att);
			if (string.IsNullOrEmpty(val)) return;

			Uri uri;
			// Absolute file URIs are already resolved; relative paths and other schemes are passed
			// to the callback's Fetch.
			if (Uri.TryCreate(val, UriKind.Absolute, out uri) && uri.IsFile) return;

			string refPath;

			dynamic cb = fCallback;
			refPath = cb?.Invoke("Fetch", val, fLocator) as string;

			// The original value is kept when Fetch returns nothing.
			if (DalveRo.Kit.Extensions.StringExtensions.HasValue(refPath))
			{
				elem.setAttribute(att, refPath);
			}
		}

		private void _AdjustImageLFS(dynamic img)
		{
			_NormalizeUrl(img, "src");
		}

		private void _NormalizeUrl(dynamic elem, string att)
		{
			string value = elem.getAttribute(att) as string;
			if (value == null) return;
			// Replaces each %2520 sequence with a plain space so the file path matches.
			elem.setAttribute(att, value.Replace("%2520", " "));
		}

		private void _RunScript()
		{
			var htmlWindow = _HtmlDoc.parentWindow;
			// Each script runs in its own try so a missing library or handler does not stop the
			// later ones.
			try
			{
				htmlWindow.execScript("Prism.highlightAll();", "javascript");
			}
			catch (Exception e)
			{
				Notify.Log(e);
			}
			try
			{
				htmlWindow.execScript("mermaid.init(undefined, document.querySelectorAll('.mermaid'));", "javascript");
			}
			catch (Exception e)
			{
				Notify.Log(e);
			}
			try
			{
				htmlWindow.execScript("if (typeof onMarkdownUpdate == 'function') onMarkdownUpdate();", "javascript");
			}
			catch (Exception e)
			{
				Notify.Log(e);
			}
		}

		private mshtml.HTMLDocument _HtmlDoc =>
			(mshtml.HTMLDocument)uxBrowser.Document;

		private mshtml.IHTMLElement _ContentDiv
		{
			get
			{
				return _HtmlDoc?.getElementById(ContentDivId);
			}
		}

		private void _Scroll()
		{
			if (fUnloaded || Source == null) return;

			if (!this.IsVisible)
			{
				return;
			}

			_SyncPosition(Source.Document);
		}

		private void _SyncPosition(MarkdigDoc doc)
		{
			if (doc != null)
			{
				// Locate maps the document's current position to an element id, a count of extra
				// lines and a pixel offset.
				var pos = Source.Locate(doc);
				_Scroll(pos.Id, pos.ExtraLines, pos.VisualOffset);
			}
		}

		private void _Scroll(string id, int extraLines, double visualOffset)
		{
			if (fUnloaded || Source == null) return;

			if (!this.IsVisible)
			{
				return;
			}

			var doc = uxBrowser.Document as mshtml.IHTMLDocument3;
			if (doc?.documentElement == null)
			{
				return;
			}

			var bodyDoc = uxBrowser.Document as mshtml.IHTMLDocument2;
			var bodyElem = bodyDoc?.body as mshtml.IHTMLElement2;
			if (bodyElem == null)
			{
				return;
			}

			int height = bodyElem.scrollHeight;
			int position;

			// int.MaxValue as extraLines means scrolling to the very bottom.
			if (extraLines == int.MaxValue)
			{
				position = height;
			}
			else
			{
				if (string.IsNullOrEmpty(id)) return;
				var pos = doc.getElementById(id);
				if (pos == null)
				{
					return;
				}

				if (extraLines > 0)
				{
					position = pos.offsetTop + (int)visualOffset;
				}
				else
				{
					position = pos.offsetTop;
				}
			}

			// The target is clamped to the scroll height so it never passes the end of the page.
			position = position > height ? height : position;
			bodyDoc?.parentWindow.scroll(0, position);
		}

		//
		// Hyper Navigation
		//

		private void _Navigate(Uri uri)
		{
			if (uri.IsFile)
			{
				var path = uri.LocalPath;
				var frag = uri.Fragment;
				// A link matches the in-page case when it equals the template URL plus its own
				// fragment, as produced by _AdjustAnchorLFS.
				if (uri.AbsoluteUri == (fPageUrl + frag))
				{
					// in-page link
					_NavigateToElement(uri.OriginalString);
					return;
				}
				// File links whose target does not exist are ignored.
				if (File.Exists(path))
				{
					var fileType = path.ToFileType();
					// Markdown and XML files open through the hub; any other existing file goes to
					// the shell.
					if (fileType == FileType.Xml || fileType == DalveRo.Kit.Extensions.FileType.Markdown)
					{
						_OpenInDalveRo(path);
						return;
					}
					System.Diagnostics.Process.Start(uri.ToString());
					return;
				}
			}
			else
			{
				System.Diagnostics.Process.Start(uri.ToString());
			}
		}

		private void _OpenInDalveRo(string path)
		{
			fHub?.Notify("OpenFile", path);
		}

		private void _NavigateToElement(string url)
		{
			// The target name follows the last '#'; it is looked up first as an element id, then
			// as the name of an anchor.
			int i = url.LastIndexOf("#", StringComparison.Ordinal);
			if (i == -1)
			{
				return;
			}

			string pageName = url.Substring(i + 1);
			var htmlDoc = uxBrowser.Document as mshtml.IHTMLDocument3;
			if (htmlDoc == null) return;

			var currentElement = htmlDoc.getElementById(pageName)
								 ?? htmlDoc.getElementsByTagName("a").Cast<mshtml.IHTMLElement>().FirstOrDefault(e => (e.getAttribute("name") as string) == pageName);
			if (currentElement == null) return;

			(uxBrowser.Document as mshtml.IHTMLDocument2)?.parentWindow.scroll(0, currentElement.offsetTop);
		}

		private void _LoadTemplate(string uriValue)
		{
			try
			{
				fNavLatch = true;
				uxBrowser.Navigate(new Uri(uriValue));
			}
			finally
			{
				// The finally clears the latch even when the URI is invalid and new Uri throws.
				fNavLatch = false;
			}
		}

		private bool _FromCms => fLocator != null;

		//
		// Dump
		//

		public void Dump()
		{
			// A dump needs both a directory and a document path, since the file is named after the
			// document.
			if (string.IsNullOrEmpty(fHtmlDumpDir) || string.IsNullOrEmpty(fDocPath))
			{
				return;
			}

			try
			{
				// File.CreateText overwrites an earlier dump of the same document.
				var name = Path.GetFileNameWithoutExtension(fDocPath) + ".html";
				using (var sw = File.CreateText(Path.Combine(fHtmlDumpDir, name)))
				{
					var html = _HtmlDoc?.documentElement?.outerHTML ?? "";
					sw.Write(html);
					sw.Flush();
				}
			}
			catch (Exception e)
			{
				Notify.Log(e);
			}
		}
	}
}
