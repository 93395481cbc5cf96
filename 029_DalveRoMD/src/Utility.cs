using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using Newtonsoft.Json;

namespace DalveRo.MD
{
    public static class Utility
    {
        /// <summary>The JSON file as a dynamic object, or null when it is missing or unreadable.</summary>
        public static dynamic LoadJson(string path)
        {
            if (!File.Exists(path)) return null;
            try
            {
                return JsonConvert.DeserializeObject(File.ReadAllText(path));
            }
            catch (Exception ex)
            {
                Notify.Log(ex);
                return null;
            }
        }

        /// <summary>
        /// An action that runs the given one once calls have paused for the given milliseconds;
        /// each call restarts the wait.
        /// </summary>
        public static Action Debounce(Action action, int milliseconds)
        {
            Timer timer = null;
            return () =>
            {
                timer?.Dispose();
                timer = new Timer(_ => action(), null, milliseconds, Timeout.Infinite);
            };
        }

        /// <summary>The first visual descendant of the given type, searched depth first.</summary>
        public static T GetDescendantByType<T>(Visual element) where T : Visual
        {
            if (element == null) return null;
            if (element is T found) return found;
            (element as FrameworkElement)?.ApplyTemplate();
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var result = GetDescendantByType<T>(VisualTreeHelper.GetChild(element, i) as Visual);
                if (result != null) return result;
            }
            return null;
        }
    }
}
