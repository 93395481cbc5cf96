/*
 * Plays media by writing a whole HTML page into a WebBrowser on each call: Reset writes an empty
 * page, Load a page with a paused video and Play one with autoplay. Caption tracks given to
 * SetTracks are kept and written into every later page, so they must be set before Load or Play to
 * appear. When the browser could not be built, every call leaves the control empty and Broken
 * reports it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Windows;
using System.Windows.Controls;

namespace DalveRo.Media
{
    /// <summary>
    /// Web player on the WPF WebBrowser: each media is shown in an HTML5 video element with the
    /// playlist's caption tracks. It is broken when the browser cannot be created.
    /// </summary>
    sealed class WebPlayer : UserControl, IPlayer
    {
        public WebPlayer()
        {
            Visibility = Visibility.Collapsed;
            try
            {
                // If creating the browser throws, fBrowser stays null; Broken then reports true
                // and every later navigation does nothing.
                fBrowser = new WebBrowser();
                Content = fBrowser;
            }
            catch (Exception)
            {
                fBrowser = null;
            }
        }

        public bool Broken => fBrowser == null;

        public void Purge()
        {
            fBrowser?.Dispose();
            fBrowser = null;
            fTracks = null;
        }

        public void Reset()
        {
            fBrowser?.NavigateToString(_Page(null, false));
        }

        public void Hide()
        {
            Visibility = Visibility.Collapsed;
        }

        public void Show()
        {
            Visibility = Visibility.Visible;
        }

        public void Load(string path)
        {
            fBrowser?.NavigateToString(_Page(path, false));
        }

        public void Play(string path)
        {
            fBrowser?.NavigateToString(_Page(path, true));
        }

        public void SetTracks(IList<TrackItem> tracks)
        {
            fTracks = tracks;
        }

        /// <summary>
        /// A page holding one video element; no path gives an empty page.
        /// </summary>
        private string _Page(string path, bool autoplay)
        {
            var html = new StringBuilder();
            html.Append("<!DOCTYPE html><html><head><meta http-equiv=\"X-UA-Compatible\" content=\"IE=edge\"/><meta charset=\"utf-8\"/>");
            html.Append("<style>html,body{margin:0;height:100%;background:#000;overflow:hidden}video{width:100%;height:100%}</style></head><body>");
            if (!string.IsNullOrEmpty(path))
            {
                var src = Uri.TryCreate(path, UriKind.Absolute, out var uri) ? uri.AbsoluteUri : path;
                html.Append("<video controls").Append(autoplay ? " autoplay" : string.Empty)
                    .Append(" src=\"").Append(HttpUtility.HtmlAttributeEncode(src)).Append("\">");
                // With no tracks set, the video gets no track elements.
                foreach (var track in fTracks ?? Enumerable.Empty<TrackItem>())
                {
                    html.Append("<track kind=\"").Append(HttpUtility.HtmlAttributeEncode(track.Kind))
                        .Append("\" src=\"").Append(HttpUtility.HtmlAttributeEncode(track.Src))
                        .Append("\" srclang=\"").Append(HttpUtility.HtmlAttributeEncode(track.Lang)).Append("\"/>");
                }
                html.Append("</video>");
            }
            html.Append("</body></html>");
            return html.ToString();
        }

        private WebBrowser fBrowser;
        private IList<TrackItem> fTracks;
    }
}
