// Stand-in for MahApps.Metro's SharedResourceDictionary, which no registry serves: a resource
// dictionary whose source is loaded once and then shared by every dictionary naming it, until Purge.
using System;
using System.Collections.Generic;
using System.Windows;

namespace MahApps.Metro.Styles
{
    public class SharedResourceDictionary : ResourceDictionary
    {
        private static readonly Dictionary<Uri, ResourceDictionary> sShared = new Dictionary<Uri, ResourceDictionary>();

        private Uri fSource;

        public new Uri Source
        {
            get { return fSource; }
            set
            {
                fSource = value;
                ResourceDictionary shared;
                lock (sShared)
                {
                    if (!sShared.TryGetValue(value, out shared))
                    {
                        base.Source = value;
                        sShared.Add(value, this);
                        return;
                    }
                }
                MergedDictionaries.Add(shared);
            }
        }

        /// <summary>
        /// Forgets the shared dictionaries, so that they can be collected once no window uses them.
        /// </summary>
        public static void Purge()
        {
            lock (sShared)
            {
                sShared.Clear();
            }
        }
    }
}
