/*
 * Splits a resource id at '#' into a path and an optional fragment, keeping the original string as
 * Value, and can re-attach that fragment to another path.
 */
using System;
using System.Linq;

namespace DalveRo.SP.Connector.Model
{
    internal sealed class ResourceId
    {
        public ResourceId(string resourceId)
        {
            Value = resourceId;

            // _Initialize runs first so that a null or empty id leaves Path and Fragment empty
            // rather than null.
            _Initialize();
            _Parse(resourceId);
        }

        public string Path { get; private set; }
        public string Fragment { get; private set; }
        public string Value { get; private set; }

        public string ApplyFragment(string path)
        {
            if (!string.IsNullOrEmpty(Fragment))
            {
                return string.Join("#", path, Fragment);
            }

            return path;
        }

        private void _Initialize()
        {
            Path = string.Empty;
            Fragment = string.Empty;
        }

        private void _Parse(string resourceId)
        {
            if (string.IsNullOrEmpty(resourceId))
            {
                return;
            }

            var segments = resourceId.Split('#');

            switch (segments.Count())
            {
                case 1:
                    Path = resourceId;
                    break;

                // "lib/a.xml#t1" gives Path "lib/a.xml" and Fragment "t1"; "a#" gives an empty
                // Fragment, so ApplyFragment later adds no '#'.
                case 2:
                    Path = segments[0];
                    Fragment = segments[1];
                    break;

                // More than one '#' throws, and the exception surfaces from the constructor.
                default:
                    throw new ArgumentException($"resourceId contains multiple # - {resourceId}.");
            }
        }
    }
}
