/*
 * Holds the fields of an insert-link or insert-image dialog. Setters trim values and raise change
 * notifications; Label, Uri and SelectedLinkDef also refresh IsValid, which needs a label or a
 * URI. Initialize filters and sorts LinkDefs before the view shows them, and Browse fills Uri
 * through a late-bound callback. Decompose splits a ';'-joined Uri into one model per URI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.MD
{
    internal sealed class LinkViewModel : BindableBase
    {
        private string fText;
        private string fLabel;
        private string fUri;
        private string fTitle;
        private bool fAppendDef;

        private bool fMultilineVisible;
        private bool fMultiline;

        private LinkDefinition fLinkDef;

        public LinkViewModel()
        {
        }

        /// <summary>
        /// Several URIs are joined with ';', the same separator that Browse writes and Decompose
        /// splits on.
        /// </summary>
        public LinkViewModel(IEnumerable<string> uris)
        {
            if (uris == null)
                return;

            this.Uri = string.Join(";", uris);
        }

        public string ViewTitle
        {
            get
            {
                return InsertLink ? Nls.LinkView_DlgTitle : Nls.ImageView_DlgTitle;
            }
        }

        public string Text
        {
            get { return fText; }
            set
            {
                if (SetProperty(ref fText, value?.Trim()))
                    OnPropertyChanged(() => Text);
            }
        }

        public string Label
        {
            get { return fLabel; }
            set
            {
                if (SetProperty(ref fLabel, value?.CollapseWhitespaces()))
                {
                    OnPropertyChanged(() => Label);
                    OnPropertyChanged(() => IsValid);
                }
            }
        }

        public LinkDefinition SelectedLinkDef
        {
            get { return fLinkDef; }
            set
            {
                if (SetProperty(ref fLinkDef, value))
                {
                    // A new selected definition refreshes the Label and IsValid bindings, though
                    // fLabel itself is not changed here.
                    OnPropertyChanged(() => Label);
                    OnPropertyChanged(() => IsValid);
                }
            }
        }

        public string Uri
        {
            get { return fUri; }
            set
            {
                if (SetProperty(ref fUri, value?.Trim()))
                {
                    OnPropertyChanged(() => Uri);
                    OnPropertyChanged(() => IsValid);
                }
            }
        }

        public string Title
        {
            get { return fTitle; }
            set
            {
                if (SetProperty(ref fTitle, value?.Trim()))
                    OnPropertyChanged(() => Title);
            }
        }

        public bool AppendDef
        {
            get { return fAppendDef; }
            set
            {
                if (SetProperty(ref fAppendDef, value))
                    OnPropertyChanged(() => AppendDef);
            }
        }

        public bool MultilineVisible
        {
            get { return fMultilineVisible; }
            set
            {
                if (SetProperty(ref fMultilineVisible, value))
                    OnPropertyChanged(() => MultilineVisible);
            }
        }

        public bool Multiline
        {
            get { return fMultiline; }
            set
            {
                if (SetProperty(ref fMultiline, value))
                    OnPropertyChanged(() => Multiline);
            }
        }

        public bool IsValid
        {
            get
            {
                // Text and Title are optional; only a label or a URI makes the dialog valid.
                return HasLabel || HasUri;
            }
        }

        public object Locator { get; set; }

        public object Callback { get; set; }

        public string BasePath { get; set; }

        public IEnumerable<LinkDefinition> LinkDefs { get; set; }

        public bool InsertLink { get; set; }

        public bool HasText { get { return fText.HasValue(); } }

        public bool HasLabel { get { return fLabel.HasValue(); } }

        public bool HasUri { get { return fUri.HasValue(); } }

        public bool HasTitle { get { return fTitle.HasValue(); } }

        public void Initialize()
        {
            var refDefs = LinkDefs;
            if (refDefs == null)
                return;

            // Drops definitions without a label. When inserting an image it keeps only those whose
            // URI is an image file type, treating a null URI as empty. The rest are sorted by
            // DisplayString and materialized so the filter runs once.
            LinkDefs = refDefs.Where(
                def =>
                {
                    if (!def.Label.HasValue())
                        return false;
                    if (InsertLink)
                        return true;
                    return (def.Uri ?? string.Empty).ToFileType() == FileType.Image;
                }
                ).OrderBy(def => def.DisplayString).ToArray();
        }

        public void Browse()
        {
            string type = InsertLink ? "BrowseFile" : "BrowseImage";
            // Callback is invoked late-bound with "BrowseFile" or "BrowseImage", a null argument
            // and Locator; a null or empty result leaves Uri unchanged.
            string result = ((dynamic)Callback).invoke(type, null, Locator);
            if (!string.IsNullOrEmpty(result))
            {
                // The result is comma-separated. Each path is made relative to BasePath and
                // rejoined with ';', so picking two files sets Uri to "p1;p2" and makes
                // MultilineVisible true.
                var paths = result.Split(',').Select(p => BasePath.MakeRelativeFilePath(p)).ToArray();
                this.Uri = string.Join(";", paths);
                this.MultilineVisible = paths.Count() > 1;
            }
        }

        public IEnumerable<LinkViewModel> Decompose()
        {
            // With no URI, the model itself is returned as the only element.
            if (!fUri.HasValue())
                return new[] { this };
            // Each token gets a new model carrying the same Text, Label, Title and AppendDef,
            // passed through the setters. Multiline and InsertLink are not copied.
            return fUri.Tokenize(';').Select(uri =>
                new LinkViewModel()
                {
                    Text = fText,
                    Label = fLabel,
                    Uri = uri,
                    Title = fTitle,
                    AppendDef = fAppendDef
                }).ToArray();
        }
    }
}
