using System;

namespace DalveRo.Kit
{
    public static class TypeUtils
    {
        /// <summary>
        /// The declared type of the argument rather than its runtime type.
        /// </summary>
        public static Type GetStaticType<T>(T value) => typeof(T);
    }
}
