using System;
using System.Runtime.InteropServices;

using DalveRo.Kit.Extensions;

namespace DalveRo.Media
{
    /// <summary>
    /// COM entry of the media panel: builds the settings, both players and the view model, and
    /// hands the host the view; the other calls go to the view model.
    /// </summary>
    [ComVisible(true)]
    [Guid("038B292F-B8D3-416D-892A-374337E36A06")]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class Pane : IPane
    {
        public object CreateView(object env)
        {
            dynamic e = env;
            var settings = Json.ReadText<Settings>((string)e.settings);
            settings.Owner = (IntPtr)e.ownerHandle;

            fViewModel = new ShellViewModel(settings, new WebPlayer(), new WpfPlayer());
            return new ShellView { DataContext = fViewModel };
        }

        public void SetActions(object gActions) => fViewModel.SetActions(gActions);

        public void SetSource(string id, object ksName, object drpdoc, object actions) => fViewModel.SetSource(id, ksName, drpdoc, actions);

        public void SetPlayList(string json) => fViewModel.SetPlayList(json);

        public void Reset(string id) => fViewModel.Reset(id);

        public void ShutDown()
        {
            fViewModel?.Purge();
            fViewModel = null;
        }

        private ShellViewModel fViewModel;
    }
}
