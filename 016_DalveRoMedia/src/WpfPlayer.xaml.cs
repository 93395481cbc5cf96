using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DalveRo.Media
{
    /// <summary>
    /// Native player on a MediaElement, for the media the web player does not take: local files
    /// when the web player is broken, and the legacy formats.
    /// </summary>
    partial class WpfPlayer : UserControl, IPlayer
    {
        public WpfPlayer()
        {
            InitializeComponent();
        }

        public bool Broken => false;

        public void Purge()
        {
            uxMedia.Close();
            uxMedia.Source = null;
        }

        public void Reset()
        {
            uxMedia.Stop();
            uxMedia.Source = null;
        }

        public void Hide()
        {
            Visibility = Visibility.Collapsed;
        }

        public void Show()
        {
            Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Opens the media paused on its first frame.
        /// </summary>
        public void Load(string path)
        {
            uxMedia.Source = new Uri(path, UriKind.RelativeOrAbsolute);
            uxMedia.Pause();
        }

        public void Play(string path)
        {
            uxMedia.Source = new Uri(path, UriKind.RelativeOrAbsolute);
            uxMedia.Play();
        }

        /// <summary>
        /// MediaElement shows no caption tracks.
        /// </summary>
        public void SetTracks(IList<TrackItem> tracks)
        {
        }

        private void _Play(object sender, RoutedEventArgs e) => uxMedia.Play();

        private void _Pause(object sender, RoutedEventArgs e) => uxMedia.Pause();

        private void _Stop(object sender, RoutedEventArgs e) => uxMedia.Stop();
    }
}
