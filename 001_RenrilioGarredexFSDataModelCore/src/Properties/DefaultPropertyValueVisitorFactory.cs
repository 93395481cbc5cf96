/*
 * Hands out DefaultPropertyValueVisitor instances through one lazily built shared factory. Each
 * createVisitor call returns a new visitor, so no two callers share the m_result that a visitor
 * keeps between visit and getResult.
 */
using System;
using Renrilio.Garredex.FS.DataModel.Core.Properties;

namespace Renrilio.Garredex.FS.DataModel.Core.Properties
{
    /// <summary>
    /// This class is the singleton factory for producing DefaultPropertyVisitors
    /// </summary>
     class DefaultPropertyValueVisitorFactory : IPropertyValueVisitorFactory<Property>
    {
        #region Singleton

        private DefaultPropertyValueVisitorFactory() { }

        private static DefaultPropertyValueVisitorFactory instance = null;
        private static readonly Object padlock = new Object();

        public static DefaultPropertyValueVisitorFactory getInstance
        {
            get
            {
                // Taking the lock on every read makes sure only one instance is created, even when
                // threads race on first use.
                lock(padlock)
                {
                    if (instance == null)
                        instance = new DefaultPropertyValueVisitorFactory();

                    return instance;
                }
            }
        }

        #endregion

        #region Public Methods

         public IPropertyValueVisitor<Property> createVisitor()
         {
             // The new visitor starts with an empty property name.
             return new DefaultPropertyValueVisitor();
         }


         #endregion

    }
}
