// Stand-in for GeckoFX's Xpcom (the Gecko browser engine's start-up), which no registry serves and
// which is not rebuilt: it only remembers the engine folder it was started with.
namespace Gecko
{
    public static class Xpcom
    {
        private static string sBinDirectory;

        public static void Initialize(string binDirectory)
        {
            sBinDirectory = binDirectory;
        }
    }
}
