/*
 * Lists the objects to validate at check-in, each as a string-keyed dictionary of values.
 */
using System.Collections.Generic;

namespace DalveRo.DS.Addin
{
    public interface IValidateCheckinRequest
    {
        IList<IDictionary<string, object>> ObjectItems { get; }
    }
}
