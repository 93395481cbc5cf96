using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DalveRo.Kit.Models;

namespace DalveRo.SPO.View
{
    /// <summary>
    /// Builds a grid's columns from its model's Fields, as the object list and the results show
    /// them: icon columns through the cell templates they name (looked up from the grid), the
    /// others bound to their BindingPath; each sorted by SortPath.
    /// </summary>
    internal static class FieldColumns
    {
        public static void Build(DataGrid grid, IEnumerable<Field> fields)
        {
            grid.Columns.Clear();
            foreach (var field in fields.ToArray())
            {
                DataGridColumn column;
                if (field.Type == FieldType.Image)
                {
                    column = new DataGridTemplateColumn { CellTemplate = field.CellTemplate != null ? (DataTemplate)grid.FindResource(field.CellTemplate) : null };
                }
                else
                {
                    column = new DataGridTextColumn { Binding = new Binding(field.BindingPath) { Mode = BindingMode.OneWay } };
                }
                column.Header = field.Display?.Split('|')[0];
                column.SortMemberPath = field.SortPath;
                column.CanUserSort = field.SortPath != null;
                column.CanUserResize = field.Resizable;
                column.CanUserReorder = field.Movable;
                grid.Columns.Add(column);
            }
        }
    }
}
