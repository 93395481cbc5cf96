/*
 * Models one node of a term tree, where AddChild sets the child's Parent so that TermPath can
 * climb to the root. PathValue passes the path's names to JoinAll with ":". Equality and hashing
 * rest on Id alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain.Metadata;

namespace DalveRo.SPO.Query.Scheme
{
    internal sealed class TaxTerm : ITaxTerm, IEquatable<ITaxTerm>
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public IList<ITaxTerm> Children { get; set; }

        public string PathValue { get { return TermPath.Select(p => p.Name).ToArray().JoinAll(":"); } }

        public TaxTerm Parent { get; set; }
        public IList<ITaxTerm> TermPath
        {
            get
            {
                // The recursion builds a new list starting at the root and ending with this term,
                // so the cost grows with depth.
                var list = ((Parent == null) ? new List<ITaxTerm>() : Parent.TermPath);
                list.Add(this);
                return list;
            }
        }

        public void AddChild(TaxTerm term)
        {
            // Children is created on the first add.
            Children = Children ?? new List<ITaxTerm>();
            term.Parent = this;
            Children.Add(term);
        }

        public bool Equals(ITaxTerm other)
        {
            // Name is ignored, so two terms with the same Id are equal.
            return other != null && other.Id == Id;
        }

        public override bool Equals(object other)
        {
            return Equals(other as ITaxTerm);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public override string ToString()
        {
            // A null Name gives "-1;#|" followed by the Id.
            return $"-1;#{Name ?? string.Empty}|{Id}";
        }
    }
}
