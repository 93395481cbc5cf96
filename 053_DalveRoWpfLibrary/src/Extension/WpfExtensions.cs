using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Practices.Prism.Regions;

namespace DalveRo.Wpf.Library.Extension
{
    /// <summary>
    /// Extension methods on WPF and framework types the views and view models call.
    /// </summary>
    public static class WpfExtensions
    {
        /// <summary>
        /// The nearest visual ancestor of type T, the object itself not counted; null for none.
        /// </summary>
        public static T FindVisualAncestor<T>(this DependencyObject obj) where T : DependencyObject
        {
            return obj == null ? null : _VisualParent(obj).FindVisualSelfOrAncestor<T>();
        }

        public static T FindVisualSelfOrAncestor<T>(this DependencyObject obj) where T : DependencyObject
        {
            for (var node = obj; node != null; node = _VisualParent(node))
            {
                var match = node as T;
                if (match != null)
                {
                    return match;
                }
            }
            return null;
        }

        /// <summary>
        /// The first visual descendant of type T, nearest levels first; null for none.
        /// </summary>
        public static T FindVisualChild<T>(this DependencyObject obj) where T : DependencyObject
        {
            var queue = new Queue<DependencyObject>();
            queue.Enqueue(obj);
            while (queue.Count > 0)
            {
                var node = queue.Dequeue();
                for (var i = 0; i < VisualTreeHelper.GetChildrenCount(node); i++)
                {
                    var child = VisualTreeHelper.GetChild(node, i);
                    var match = child as T;
                    if (match != null)
                    {
                        return match;
                    }
                    queue.Enqueue(child);
                }
            }
            return null;
        }

        /// <summary>
        /// The object itself when it is a T, else its first visual descendant that is one.
        /// </summary>
        public static T GetVisualDescendent<T>(this DependencyObject obj) where T : DependencyObject
        {
            return obj as T ?? obj.FindVisualChild<T>();
        }

        /// <summary>
        /// The column header the mouse event happened on; null off the headers.
        /// </summary>
        public static DataGridColumnHeader FindColumnHeader(this MouseButtonEventArgs e)
        {
            return (e.OriginalSource as DependencyObject).FindVisualSelfOrAncestor<DataGridColumnHeader>();
        }

        public static Binding ToOneWayBinding(this string path)
        {
            return new Binding(path) { Mode = BindingMode.OneWay };
        }

        /// <summary>
        /// A bound value read as a flag: a bool as it is, text that parses as one, else false.
        /// </summary>
        public static bool ConvertPropertyToBoolean(this object value)
        {
            bool result;
            return value is bool ? (bool)value : value != null && bool.TryParse(value.ToString(), out result) && result;
        }

        /// <summary>
        /// Adds the entry unless the key is there already; true when it was added.
        /// </summary>
        public static bool TryAdd(this ResourceDictionary resources, object key, object value)
        {
            if (resources.Contains(key))
            {
                return false;
            }
            resources.Add(key, value);
            return true;
        }

        public static void ApplyFilter(this ICollectionView view, Predicate<object> filter)
        {
            view.Filter = filter;
        }

        public static void RemoveFilter(this ICollectionView view)
        {
            view.Filter = null;
        }

        /// <summary>
        /// Makes each command ask again whether it can run.
        /// </summary>
        public static void UpdateCommandStates(this IEnumerable<ICommand> commands)
        {
            foreach (var command in commands.Where(c => c != null))
            {
                var raise = command.GetType().GetMethod("RaiseCanExecuteChanged", Type.EmptyTypes);
                if (raise != null)
                {
                    raise.Invoke(command, null);
                }
            }
        }

        /// <summary>
        /// Adds the view to the region if needed and makes it the only active one.
        /// </summary>
        public static void ShowSingleActiveView(this IRegion region, object view)
        {
            if (!region.Views.Contains(view))
            {
                region.Add(view);
            }
            foreach (var active in region.ActiveViews.Where(v => !Equals(v, view)).ToList())
            {
                region.Deactivate(active);
            }
            region.Activate(view);
        }

        private static DependencyObject _VisualParent(DependencyObject obj)
        {
            return obj is Visual || obj is System.Windows.Media.Media3D.Visual3D
                ? VisualTreeHelper.GetParent(obj)
                : LogicalTreeHelper.GetParent(obj);
        }
    }
}
