/*
 * Holds per-object validation outcomes, where a result counts as an error when HasValue holds for
 * its Error text.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit.Extensions;

namespace DalveRo.DS.Addin
{
    public class ValidateCheckinResponse
    {
        public IEnumerable<Result> Results { get; set; }
        /// <summary>
        /// Filtered afresh into a new array on each access, so later changes to Results show up.
        /// </summary>
        public IEnumerable<Result> Errors { get { return Results.Where(r => r.Error.HasValue()).ToArray(); } }

        public class Result
        {
            public string ObjectId { get; set; }
            public string Error { get; set; }
        }
    }
}
