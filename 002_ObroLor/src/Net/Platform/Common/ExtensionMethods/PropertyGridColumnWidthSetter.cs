/*
 * Sets a PropertyGrid's label column width by using reflection to reach its non-public gridView
 * control and call that control's MoveSplitterTo method.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace ObroLor.Net.Platform.Common.ExtensionMethods
{
    public static class PropertyGridColumnWidthSetter
    {
        public static void SetLabelColumnWidth(this PropertyGrid grid, int width)
        {
            if (grid == null)
                return;

            // Each lookup that finds nothing returns quietly, so a grid without these private
            // members is left unchanged instead of throwing.
            var viewField = grid.GetType().GetField("gridView", BindingFlags.NonPublic | BindingFlags.Instance);
            if (viewField == null)
                return;

            var view = viewField.GetValue(grid) as Control;
            if (view == null)
                return;

            var moveSplitterTo = view.GetType().GetMethod("MoveSplitterTo", BindingFlags.NonPublic | BindingFlags.Instance);
            if (moveSplitterTo == null)
                return;

            moveSplitterTo.Invoke(view, new Object[] { width });
        }
    }
}
