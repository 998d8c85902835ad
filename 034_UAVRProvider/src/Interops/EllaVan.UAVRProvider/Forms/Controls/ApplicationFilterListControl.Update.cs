using System.Windows.Forms;
using Configuration;

namespace EllaVan.UAVRProvider.Forms.Controls {
    public partial class ApplicationFilterListControl {
        /// <summary>
        /// Puts the edited filter into its row.
        /// </summary>
        private void UpdateListViewItem(ListViewItem item, ApplicationFilterItem filter) {
            item.Text = filter.application;
            item.SubItems[1].Text = filter.windowName;
            item.Name = filter.ToString().ToLower();
        }
    }
}
