/*
 * Lists the objects to configure for check-in, each as a string-keyed dictionary of values.
 */
using System.Collections.Generic;

namespace DalveRo.DS.Addin
{
    public interface IConfigureCheckinRequest
    {
        IList<IDictionary<string, object>> ObjectItems { get; }
    }
}
