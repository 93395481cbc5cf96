/*
 * COM-exposed entry point that a host uses to load assemblies, read configuration and create the
 * application. CreateApp runs the bootstrapper and attaches the shell view to the given UI host.
 * It then takes the app from the container and passes it what the attach step returned.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;

using Microsoft.Practices.Prism.UnityExtensions;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;

using DalveRo.SP.Application;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Connector;
using DalveRo.SP.Data;
using DalveRo.SP.Domain;

namespace DalveRo.SP
{
    [Guid("C170C904-E5B3-49D1-A848-B96E28B98AE1")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class XspFactory : IXspFactory
    {
        public bool LoadAssembly(dynamic assemblyPath)
        {
            // A null or empty path returns false without loading anything. Assembly.LoadFrom
            // throws, rather than returning null, when the file cannot be loaded.
            return !string.IsNullOrEmpty(assemblyPath) && Assembly.LoadFrom(assemblyPath) != null;
        }

        public dynamic LoadConfiguration(string  xmAppDataDir, string configFilePath)
        {
            return new SpConfig(xmAppDataDir,configFilePath);
        }

        public IXspApp CreateApp(dynamic env, dynamic uihost)
        {
            if (env == null) throw new ArgumentNullException("env");

            if (uihost == null) throw new ArgumentNullException("uihost");

            // Bootstrapping has to come first, because _XspApp reaches the container through
            // ServiceLocator.Current.
            dynamic bootStrapper = _Bootstrap(env, uihost);
            var xspApp = _XspApp;
            xspApp.SetShellViewModel(bootStrapper);

            return xspApp;
        }

        private static XspApp _XspApp
        {
            // The cast throws InvalidCastException if the registration for IXspApp yields any type
            // other than XspApp.
            get { return (XspApp)ServiceLocator.Current.GetInstance<IUnityContainer>().Resolve<IXspApp>(); }
        }

        private static dynamic _Bootstrap(dynamic env, dynamic uihost)
        {
            var bootStrapper = new XspBootstrapper(env);
            bootStrapper.Run();
            return bootStrapper.AttachShellViewToUIHost(uihost);
        }
    }
}
