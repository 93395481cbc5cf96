/*
 * Carries a title and a sequence of fields, both of which can be set.
 */
using System.Collections.Generic;
using DalveRo.DS.Common.Models;

namespace DalveRo.DS.Common.Commands {
    public sealed class SelectDocument {
        public string Title { get; set; }

        public IEnumerable<Field> Fields { get; set; }
    }
}
