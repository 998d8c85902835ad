/*
 * Orders list rows by the text of one column, comparing as dates when both texts parse as DateTime
 * and as strings otherwise, then flips the result for descending order.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace EllaVan.UAVRProvider.Forms.Controls
{
    public class ListViewItemComparer : IComparer {
        private int column;
        private SortOrder order;
        /// <summary>
        /// Defaults to the first column in ascending order.
        /// </summary>
        public ListViewItemComparer() {
            column = 0;
            order = SortOrder.Ascending;
        }
        public ListViewItemComparer(int column, SortOrder order) {
            this.column = column;
            this.order = order;
        }
        public int Compare(object x, object y) {
            int returnVal;

            DateTime lhs, rhs;

            // DateTime.Parse uses the current culture. If either text fails to parse, the catch
            // block compares both texts as strings instead.
            try {
                lhs = DateTime.Parse(((ListViewItem)x).SubItems[column].Text);
                rhs = DateTime.Parse(((ListViewItem)y).SubItems[column].Text);
                returnVal = DateTime.Compare(lhs, rhs);
            }
            catch {
                //Otherwise, compare the two items as strings.
                returnVal = String.Compare(((ListViewItem)x).SubItems[column].Text, ((ListViewItem)y).SubItems[column].Text);
            }
            //Determine whether the sort order is descending. 
            if (order == SortOrder.Descending)
                //Invert the value returned by String.Compare. 
                returnVal *= -1;
            // Negative means x sorts before y in the requested order.
            return returnVal;
        }
    }
}
