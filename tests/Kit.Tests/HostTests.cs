/*
 * Checks two host pieces. BootStrap, driven only through its IBootStrap interface, copies fields
 * of a dynamic environment object into the static X settings; ShutDown then clears the window
 * handle but keeps the SKU. SeriLogger, writing into a temporary folder, records formatted info
 * and error entries and leaves out debug ones.
 */
using System;
using System.Dynamic;
using System.IO;
using DalveRo.Kit;
using DalveRo.Log;
using Xunit;

namespace Kit.Tests
{
    public class HostTests
    {
        [Fact]
        public void BootStrap_IsInitializedThroughItsComInterface()
        {
            // An ExpandoObject serves as the environment, so its members exist only by name at
            // runtime.
            dynamic env = new ExpandoObject();
            env.sku = "pro";
            env.app_dir = "/app";
            env.app_hwnd = 42;
            env.user_dir = "/user";

            IBootStrap boot = new BootStrap();
            boot.Initialize(env);
            Assert.Equal("pro", X.SKU);
            Assert.Equal(new IntPtr(42), X.AppHwnd);
            Assert.Equal("/user", X.UserDir);

            boot.ShutDown();
            Assert.Equal(IntPtr.Zero, X.AppHwnd);
            Assert.Equal("pro", X.SKU);
        }

        [Fact]
        public void SeriLogger_WritesEntriesToItsFile()
        {
            using (var dir = new TempDir())
            {
                var logger = new SeriLogger(dir.Combine("kit.log"));
                logger.Info("Opened {Name}", "a.xml");
                logger.Debug("hidden {N}", 1);
                logger.Error(new InvalidOperationException("boom"), "Failed");
                logger.Dispose();

                // Reads whichever file the folder holds rather than kit.log by name, so the check
                // does not depend on the file name the logger uses.
                var text = File.ReadAllText(Directory.GetFiles(dir.Path)[0]);
                // A string property appears in quotes in the written text.
                Assert.Contains("Opened \"a.xml\"", text);
                Assert.Contains("boom", text);
                Assert.DoesNotContain("hidden", text);
            }
        }
    }
}
