/*
 * Shows Windows Forms help for a key by looking up the key's name in a map. The map is loaded
 * once, in the constructor, from the host's help map file. The host's help file then opens at the
 * mapped topic. A key missing from the map opens the table of contents. Errors while showing are
 * logged, not thrown, but errors while loading the map are not caught here.
 */
using DalveRo.Library.Extension;
using DalveRo.Library.Log;
using System;
using System.Windows.Forms;

namespace DalveRo.SP.Common.Service.Core
{
    sealed class HelpService : IHelpService
    {
        #region Public.Methods

        public HelpService(IHostService hostService, IXLogger logger)
        {
            fHelpFile = hostService.HelpFile;
            fLogger = logger;
            _LoadHelp(hostService.HelpMapFile);
        }

        public void Show(HelpKey helpKey)
        {
            try
            {
                var helpValue = string.Empty;
                // When the key is absent, TryGetValue sets helpValue to null, and _ShowHelp treats
                // that the same as an empty topic.
                fHelpMap.TryGetValue(helpKey.ToString(), out helpValue);
                _ShowHelp(helpValue);
            }
            catch (Exception ex)
            {
                fLogger.Error(ex);
            }
        }

        #endregion Public.Methods

        #region Private.Methods

        void _LoadHelp(string mapFile)
        {
            fHelpMap.AddPropertiesFromFile(mapFile);
        }

        void _ShowHelp(string pagePath)
        {
            var hnOption = string.IsNullOrEmpty(pagePath) ? HelpNavigator.TableOfContents : HelpNavigator.Topic;
            // No owner control is passed, so the help window is not tied to a form.
            Help.ShowHelp(null, fHelpFile, hnOption, pagePath);
        }

        #endregion Private.Methods

        #region Private.Variables

        readonly string fHelpFile;
        readonly System.Collections.Generic.IDictionary<string, string> fHelpMap = new System.Collections.Generic.Dictionary<string, string>();

        readonly IXLogger fLogger;

        #endregion Private.Variables
    }
}
