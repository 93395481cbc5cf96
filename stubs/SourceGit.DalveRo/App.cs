// Stand-in for the SourceGit.DalveRo Git client application (not in the tree, served by no registry):
// a plain host program that is not rebuilt. Only the members DalveRo.Git.App's Runner calls.
namespace SourceGit.DalveRo
{
    public static class App
    {
        private static object sEnv;
        private static bool sStarted;
        private static bool sVisible;

        public static void LoadResources()
        {
        }

        public static void Initialize(dynamic env)
        {
            sEnv = env;
        }

        public static void StartUp()
        {
            sStarted = true;
        }

        public static void ShutDown()
        {
            sStarted = false;
            sEnv = null;
        }

        // The stand-in has no client settings of its own.
        public static string ClientSettings()
        {
            return "{}";
        }

        public static void UpdateClientState(bool visible)
        {
            sVisible = visible;
        }
    }
}
