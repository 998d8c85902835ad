using System;
using System.Drawing;
using System.Windows.Forms;
using sessioninterfaces.ComputerCollectionTypes;

namespace sessioninterfaces.DiscoveryControls
{
    /// <summary>
    /// Editor of an IP address range: the first and the last address.
    /// </summary>
    public class IPRangeUserControl : SourceUserControl
    {
        private TextBox fromTextBox;
        private TextBox toTextBox;
        private Label dashLabel;

        public IPRangeUserControl()
        {
            fromTextBox = new TextBox();
            toTextBox = new TextBox();
            dashLabel = new Label();
            SuspendLayout();
            fromTextBox.Location = new Point(3, 3);
            fromTextBox.Name = "fromTextBox";
            fromTextBox.Size = new Size(180, 20);
            fromTextBox.TabIndex = 0;
            dashLabel.Location = new Point(186, 6);
            dashLabel.Name = "dashLabel";
            dashLabel.Size = new Size(12, 13);
            dashLabel.Text = "-";
            toTextBox.Location = new Point(201, 3);
            toTextBox.Name = "toTextBox";
            toTextBox.Size = new Size(180, 20);
            toTextBox.TabIndex = 1;
            Controls.Add(fromTextBox);
            Controls.Add(dashLabel);
            Controls.Add(toTextBox);
            Name = "IPRangeUserControl";
            Size = new Size(406, 29);
            ResumeLayout(false);
            PerformLayout();
        }

        public void Initialize(IPRangeSource source)
        {
            string[] bounds = (source.IncludeRange ?? String.Empty).Split('-');
            fromTextBox.Text = bounds[0].Trim();
            toTextBox.Text = bounds.Length > 1 ? bounds[1].Trim() : String.Empty;
        }

        public override SharedObjectSource Source
        {
            get
            {
                string from = fromTextBox.Text.Trim(), to = toTextBox.Text.Trim();
                return new IPRangeSource(to.Length == 0 ? from : from + "-" + to);
            }
        }

        /// <summary>Checks that the range holds at most <paramref name="maxAddresses"/> addresses; says so when it holds more.</summary>
        public bool ValidateRangeSize(uint maxAddresses)
        {
            IP first, last;
            IP.TryParse(fromTextBox.Text.Trim(), out first);
            if (!IP.TryParse(toTextBox.Text.Trim(), out last))
                last = first;
            bool valid = first != null && last != null && (ulong)last.Address - first.Address < maxAddresses;
            if (!valid)
                MessageBox.Show(String.Format("The range may hold at most {0} addresses.", maxAddresses), ErrorMessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return valid;
        }
    }
}
