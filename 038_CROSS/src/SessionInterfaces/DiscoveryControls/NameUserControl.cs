using System;
using System.Drawing;
using System.Windows.Forms;
using sessioninterfaces.ComputerCollectionTypes;

namespace sessioninterfaces.DiscoveryControls
{
    /// <summary>
    /// Editor of a source that is one name (a computer, a file share, a SQL Server instance), with the source's hint below.
    /// </summary>
    public class NameUserControl : SourceUserControl
    {
        private TextBox nameTextBox;
        private Label hintLabel;
        private Type sourceType;

        public NameUserControl()
        {
            nameTextBox = new TextBox();
            hintLabel = new Label();
            SuspendLayout();
            nameTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            nameTextBox.Location = new Point(3, 3);
            nameTextBox.Name = "nameTextBox";
            nameTextBox.Size = new Size(390, 20);
            nameTextBox.TabIndex = 0;
            hintLabel.AutoSize = true;
            hintLabel.Location = new Point(0, 26);
            hintLabel.Name = "hintLabel";
            hintLabel.TabIndex = 1;
            Controls.Add(hintLabel);
            Controls.Add(nameTextBox);
            Name = "NameUserControl";
            Size = new Size(397, 46);
            ResumeLayout(false);
            PerformLayout();
        }

        public void Initialize(NameSource source)
        {
            sourceType = source.GetType();
            nameTextBox.Text = source.Name;
            hintLabel.Text = source.Hint;
        }

        public override SharedObjectSource Source
        {
            get
            {
                NameSource source = (NameSource)Activator.CreateInstance(sourceType);
                source.Name = nameTextBox.Text.Trim();
                return source;
            }
        }
    }
}
