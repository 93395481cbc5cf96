using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.Kit.Wpf.Extensions
{
    /// <summary>
    /// WPF helpers: application styles, the UI thread, focus, the visual tree and data grids.
    /// </summary>
    public static class WpfExtensions
    {
        /// <summary>
        /// Merges a resource dictionary file into the application resources, creating the
        /// Application object when the host has none.
        /// </summary>
        public static void MergeAsStyle(string path)
        {
            var app = Application.Current ?? new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };
            var dict = new ResourceDictionary { Source = new Uri(path, UriKind.RelativeOrAbsolute) };
            app.Resources.MergedDictionaries.Add(dict);
        }

        /// <summary>
        /// Runs the action on the UI thread: at once when already there, else through the
        /// dispatcher, waiting unless async is set.
        /// </summary>
        public static void InvokeOnMain(this Action action, bool async = false)
        {
            var dispatcher = _MainDispatcher();
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
            }
            else if (async)
            {
                dispatcher.BeginInvoke((Delegate)action);
            }
            else
            {
                dispatcher.Invoke((Delegate)action);
            }
        }

        private static Dispatcher _MainDispatcher()
        {
            try
            {
                return _AppDispatcher();
            }
            catch (FileNotFoundException)
            {
                // No PresentationFramework (Mono): there is no UI thread to go to.
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dispatcher _AppDispatcher() => Application.Current?.Dispatcher;

        /// <summary>
        /// Focuses the element once the dispatcher is idle, after pending layout.
        /// </summary>
        public static void BeginFocus(this UIElement element)
        {
            element.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() =>
            {
                element.Focus();
                Keyboard.Focus(element);
            }));
        }

        public static void HideMinMaxButtons(this Window window)
        {
            var hwnd = new WindowInteropHelper(window).Handle;
            var style = GetWindowLong(hwnd, GWL_STYLE);
            SetWindowLong(hwnd, GWL_STYLE, style & ~WS_MINIMIZEBOX & ~WS_MAXIMIZEBOX);
        }

        public static T FindVisualChild<T>(this DependencyObject d) where T : DependencyObject
        {
            return d.GetVisualDescendents<T>().FirstOrDefault();
        }

        /// <summary>
        /// Every descendant of type T, breadth first.
        /// </summary>
        public static IEnumerable<T> GetVisualDescendents<T>(this DependencyObject d) where T : DependencyObject
        {
            var queue = new Queue<DependencyObject>();
            queue.Enqueue(d);
            while (queue.Count > 0)
            {
                var parent = queue.Dequeue();
                for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
                {
                    var child = VisualTreeHelper.GetChild(parent, i);
                    if (child is T t)
                    {
                        yield return t;
                    }
                    queue.Enqueue(child);
                }
            }
        }

        private static T _FindVisualAncestor<T>(DependencyObject d) where T : DependencyObject
        {
            while (d != null && !(d is T))
            {
                d = d is Visual || d is System.Windows.Media.Media3D.Visual3D
                    ? VisualTreeHelper.GetParent(d)
                    : LogicalTreeHelper.GetParent(d);
            }
            return d as T;
        }

        /// <summary>
        /// The data grid row that holds the source of an event, or null outside any row.
        /// </summary>
        public static DataGridRow FindDataGridRow(this object source)
        {
            return _FindVisualAncestor<DataGridRow>(source as DependencyObject);
        }

        /// <summary>
        /// The element of type T under the point, given in the control's coordinates.
        /// </summary>
        public static T TryFindFromPoint<T>(this UIElement reference, Point point) where T : DependencyObject
        {
            var hit = reference.InputHitTest(point) as DependencyObject;
            return _FindVisualAncestor<T>(hit);
        }

        public static void FocusNextRow(this DataGrid grid)
        {
            _FocusRow(grid, +1);
        }

        public static void FocusPrevRow(this DataGrid grid)
        {
            _FocusRow(grid, -1);
        }

        /// <summary>
        /// Puts the keyboard focus on the grid's current row, selecting the first row when none is.
        /// </summary>
        public static void InitializeFocus(this DataGrid grid)
        {
            if (grid.SelectedIndex < 0 && grid.Items.Count > 0)
            {
                grid.SelectedIndex = 0;
            }
            grid.Focus();
        }

        /// <summary>
        /// Drops the grid's sort and rebuilds its view from the source.
        /// </summary>
        public static void Reload(this DataGrid grid)
        {
            var view = CollectionViewSource.GetDefaultView(grid.ItemsSource);
            foreach (var column in grid.Columns)
            {
                column.SortDirection = null;
            }
            if (view != null)
            {
                view.SortDescriptions.Clear();
                if (view is ListCollectionView list)
                {
                    list.CustomSort = null;
                }
                view.Refresh();
            }
        }

        /// <summary>
        /// Tells the bindings of each bindable item that all its properties changed.
        /// </summary>
        public static void InvokePropertyChanged(this IList items)
        {
            foreach (var item in items.OfType<BindableBase>())
            {
                item.OnAllPropertiesChanged();
            }
        }

        public static Binding ToOneTimeBinding(this string path)
        {
            return new Binding(path) { Mode = BindingMode.OneTime };
        }

        public static Binding ToOneWayBinding(this string path)
        {
            return new Binding(path) { Mode = BindingMode.OneWay };
        }

        /// <summary>
        /// The grid items of a WinForms property grid, from its root down.
        /// </summary>
        public static IEnumerable<System.Windows.Forms.GridItem> EnumerateAllItems(this System.Windows.Forms.PropertyGrid grid)
        {
            var root = grid.SelectedGridItem;
            while (root?.Parent != null)
            {
                root = root.Parent;
            }
            return root == null ? Enumerable.Empty<System.Windows.Forms.GridItem>() : _Descend(root);
        }

        private static IEnumerable<System.Windows.Forms.GridItem> _Descend(System.Windows.Forms.GridItem item)
        {
            yield return item;
            foreach (System.Windows.Forms.GridItem child in item.GridItems)
            {
                foreach (var x in _Descend(child))
                {
                    yield return x;
                }
            }
        }

        private static void _FocusRow(DataGrid grid, int step)
        {
            var index = grid.SelectedIndex + step;
            if (index < 0 || index >= grid.Items.Count)
            {
                return;
            }
            grid.SelectedIndex = index;
            grid.ScrollIntoView(grid.Items[index]);
            var row = grid.ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
            row?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        private const int GWL_STYLE = -16;
        private const int WS_MAXIMIZEBOX = 0x10000;
        private const int WS_MINIMIZEBOX = 0x20000;

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hwnd, int index);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hwnd, int index, int value);
    }
}
