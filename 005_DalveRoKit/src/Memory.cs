/*
 * Forces garbage collection in one, two or three passes. Each pass collects and then waits for
 * finalizers, and a last collect reclaims objects whose finalizers have just run.
 */
using System;

namespace DalveRo.Kit
{
    public static class Memory
    {
        public static void Collect()
        {
            _Collect();

            GC.Collect();
        }

        public static void Collect2()
        {
            _Collect();
            _Collect();

            GC.Collect();
        }

        public static void Collect3()
        {
            _Collect();
            _Collect();
            _Collect();

            GC.Collect();
        }

        private static void _Collect()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
