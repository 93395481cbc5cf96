/*
 * Carries the reply to a check-in configuration request: one VersionScheme per object identifier,
 * each holding three flags.
 */
using System.Collections.Generic;

namespace DalveRo.DS.Addin
{
    public class ConfigureCheckinResponse
    {
        public IEnumerable<VersionScheme> VersionSchemeItems { get; set; }
    
        public class VersionScheme
        {
            /// <summary>
            /// All three flags start true, so a caller sets only those that should be false.
            /// </summary>
            public VersionScheme()
            {
                Major = true;
                Minor = true;
                Same = true;
            }

            public string ObjectId { get; set; }
            public bool Same { get; set; }
            public bool Major { get; set; }
            public bool Minor { get; set; }
        }
    }
}
