using System;

/// <summary>
/// Helper methods for boxing - prevent GC stress by re-use of boxed value-types
/// </summary>

namespace DalveRo.MD
{
    internal static class Boxes
    {
        public static readonly object True = true;

        public static readonly object False = false;

        public static object Box(bool value)
        {
            // Always returns one of two shared instances, so boxing allocates nothing.
            return value ? Boxes.True : Boxes.False;
        }
    }
}
