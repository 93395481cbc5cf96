using System.Collections.Generic;

using DalveRo.Kit;

namespace DalveRo.Media
{
    /// <summary>
    /// A player of the media panel. Load shows a media ready to play, Play starts it; Reset stops
    /// and unloads. Broken tells that the player cannot work on this machine.
    /// </summary>
    interface IPlayer : IPurgeable
    {
        bool Broken { get; }

        void Reset();

        void Hide();

        void Show();

        void Load(string path);

        void Play(string path);

        /// <summary>
        /// Caption tracks for the media loaded next.
        /// </summary>
        void SetTracks(IList<TrackItem> tracks);
    }
}
