/*
 * Holds one import run's start and end times and file counts, deriving its duration from the two
 * times.
 */
using System;

namespace DalveRo.SPO.App.Import
{
    public sealed class Summary
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        /// <summary>
        /// Computed on each read, so it is negative while End precedes Start.
        /// </summary>
        public TimeSpan Duration => this.End - this.Start;

        public int NumOfFilesProcessed { get; set; }
        public int NumOfFilesImported { get; set; }
    }
}
