/*
 * Tests an assembly resolver in BootStrap. A helper emits a tiny assembly into a temp folder
 * outside the test's probing path, and Start initializes BootStrap with only a log path. Each test
 * then collects a folder, or a name and path, and checks two things: whether Assembly.Load returns
 * the collected file, and whether an unknown name fails and is written to the log. ShutDown runs
 * in a finally block, so it runs even when an assertion throws.
 */
using System;
using System.Dynamic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using DalveRo;
using Xunit;

namespace Foundation.Tests
{
    public class BootStrapTests
    {
        /// <summary>Writes a small assembly of that name into dir, away from the test's probing path.</summary>
        static string MakeAssembly(string dir, string name)
        {
            // AssemblyBuilderAccess.Save with a directory makes the dynamic assembly writable to
            // disk in that folder.
            var asm = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(name), AssemblyBuilderAccess.Save, dir);
            // The public Marker type gives the test a type to look up by name once the file is
            // loaded.
            asm.DefineDynamicModule(name, name + ".dll").DefineType(name + ".Marker", TypeAttributes.Public).CreateType();
            asm.Save(name + ".dll");
            return Path.Combine(dir, name + ".dll");
        }

        static BootStrap Start(TempDir tmp, out string logPath)
        {
            // Initialize takes a dynamic environment, and this one sets only log_path; the path is
            // handed back through the out parameter so tests can read the log.
            dynamic env = new ExpandoObject();
            env.log_path = logPath = Path.Combine(tmp.Path, "boot.log");
            var boot = new BootStrap();
            boot.Initialize(env);
            return boot;
        }

        [Fact]
        public void CollectedFolder_ResolvesAssemblyByName()
        {
            using (var tmp = new TempDir())
            {
                // A GUID suffix keeps the name unique, so no assembly of that name from an earlier
                // test is already loaded in the AppDomain.
                var name = "Probe" + Guid.NewGuid().ToString("N");
                var path = MakeAssembly(tmp.Path, name);
                var boot = Start(tmp, out _);
                try
                {
                    boot.CollectFrom(tmp.Path);

                    // The upper-cased name makes this pass only if IsLoaded matches names without
                    // regard to case.
                    Assert.True(boot.IsLoaded(name.ToUpperInvariant()));
                    var asm = Assembly.Load(name + ", Version=1.2.3.4, Culture=neutral, PublicKeyToken=null");
                    Assert.Equal(Path.GetFullPath(path), Path.GetFullPath(asm.Location));
                    Assert.NotNull(asm.GetType(name + ".Marker"));
                }
                finally
                {
                    boot.ShutDown();
                }
            }
        }

        [Fact]
        public void UnknownName_IsLoggedAndLeftToFail()
        {
            using (var tmp = new TempDir())
            {
                var name = "Missing" + Guid.NewGuid().ToString("N");
                var boot = Start(tmp, out var log);
                try
                {
                    // A folder that does not exist is collected first, and the test expects this
                    // call not to throw.
                    boot.CollectFrom(Path.Combine(tmp.Path, "nowhere"));
                    // The name is collected with a path to a file that was never written.
                    boot.Collect(name, Path.Combine(tmp.Path, name + ".dll"));

                    Assert.False(boot.IsLoaded(name));
                    // FileNotFoundException derives from IOException, so ThrowsAny accepts the
                    // load's failure.
                    Assert.ThrowsAny<IOException>(() => Assembly.Load(name));
                    Assert.Contains("[!Cache] " + name, File.ReadAllText(log));
                }
                finally
                {
                    boot.ShutDown();
                }
            }
        }
    }
}
