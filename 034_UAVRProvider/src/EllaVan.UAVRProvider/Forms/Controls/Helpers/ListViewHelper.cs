using System;
using System.Windows.Forms;

namespace EllaVan.UAVRProvider.Forms.Controls.Helpers {
    public static class ListViewHelper {
        /// <summary>
        /// Resizes all column width evenly.
        /// </summary>
        /// <param name="listView">The current list view control.</param>
        /// <param name="margin">The margin size of each column.</param>
        public static void ResizeAllColumnEvenly(this ListView listView, int margin) {
            if (listView.Columns.Count > 0) {
                // Integer division truncates, e.g. width 300, margin 15, two columns: (300 - 30) /
                // 2 = 135 per column. The count check above keeps the divisor from being zero.
                int buffer = (listView.Width - (margin * listView.Columns.Count)) / listView.Columns.Count;
                foreach (ColumnHeader column in listView.Columns) {
                    column.Width = buffer;
                }
            }
        }
        
        /// <summary>
        /// Resize the first column's width.
        /// </summary>
        /// <param name="listView">The current list view control.</param>
        /// <param name="margin">The margin size of each column.</param>
        public static void ResizeFirstColumn(this ListView listView, int margin) {
            if (listView.Columns.Count > 0) {
                // Every column gets the same width by the same formula as ResizeAllColumnEvenly.
                // An empty column list is left alone.
                int buffer = (listView.Width - (margin * listView.Columns.Count)) / listView.Columns.Count;
                foreach (ColumnHeader column in listView.Columns) {
                    column.Width = buffer;
                }
            }
        }

        /// <summary>
        /// Updates the latest modifications to ListView control without redraw.
        /// </summary>
        /// <param name="listView">The list view control to be redrawed.</param>
        /// <param name="updateAction">The modification to be updated to control.</param>
        public static void UpdateListViewWithoutRedraw(this ListView listView, Action<ListView> updateAction) {
            // EndUpdate sits in finally so the control is not left suspended if updateAction
            // throws.
            try {
                listView.BeginUpdate();
                updateAction(listView);
            }
            finally {
                listView.EndUpdate();
            }
        }
    }
}
