/*
 * Holds process-wide settings filled in at bootstrap and builds identifiers from a type name plus
 * a suffix. SQId appends the value from StringExtensions.Id, and UUID appends a new GUID.
 */
using System;
using System.Dynamic;
using DalveRo.Kit.Extensions;

namespace DalveRo.Kit
{
    public static class X
    {
        public static int Id => StringExtensions.Id();

        public static string SKU { get; internal set; }

        public static string AppDir { get; internal set; }

        public static IntPtr AppHwnd { get; internal set; } = IntPtr.Zero;

        public static string UserDir { get; internal set; }

        public static string SQId<T>()
        {
            return $"{typeof(T).Name}_{Id}";
        }

        public static string UUID<T>()
        {
            return $"{typeof(T).Name}_{Guid.NewGuid()}";
        }
    }
}
