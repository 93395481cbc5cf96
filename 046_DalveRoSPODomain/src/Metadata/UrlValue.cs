/*
 * Holds a URL with its description, null inputs becoming empty strings, and matches two values by
 * URL through MatchUrl and by exact description.
 */
using System;
using DalveRo.Kit.Extensions;

namespace DalveRo.SPO.Domain.Metadata
{
    public sealed class UrlValue : IEquatable<UrlValue>
    {
        public UrlValue(string url, string desc)
        {
            Url = url ?? string.Empty;
            Description = desc ?? string.Empty;
        }

        public string Url { get; }
        public string Description { get; }
        public bool Equals(UrlValue other)
        {
            return other != null && Url.MatchUrl(other.Url) && Description == other.Description;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as UrlValue);
        }

        public override int GetHashCode()
        {
            // Only Description is hashed; equal values must share it exactly, so hashes agree
            // whatever URLs MatchUrl accepts.
            return Description.GetHashCode();
        }

        public override string ToString()
        {
            return Url ?? "";
        }
    }
}
