/*
 * Holds advanced search inputs as settable properties: Trigger, text, Where, object type,
 * condition packages and an untyped DfsQuery.
 */
using System.Collections.Generic;

namespace DalveRo.DS.Common.Packages
{
    public sealed class AdvSearchPackage
    {
        public string Trigger { get; set; }
        public string Text { get; set; }
        public string Where { get; set; }
        public string ObjectType { get; set; }
        public IEnumerable<ConditionPackage> Conditions { get; set; }
        public object DfsQuery { get; set; }
    }
}
