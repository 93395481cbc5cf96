/*
 * Carries the exported package dictionaries to an add-in's ValidateCheckin call.
 */
using System.Collections.Generic;
using DalveRo.DS.Addin;

namespace DalveRo.DS.Checkin
{
    internal class ValidateCheckinRequest : IValidateCheckinRequest
    {
        public IList<IDictionary<string, object>> ObjectItems { get; set; }
    }
}
