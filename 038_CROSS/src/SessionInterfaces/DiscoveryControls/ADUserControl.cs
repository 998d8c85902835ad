using System;
using System.Drawing;
using System.Windows.Forms;
using sessioninterfaces.ComputerCollectionTypes;

namespace sessioninterfaces.DiscoveryControls
{
    /// <summary>
    /// Editor of an Active Directory container source: the container's distinguished name, typed or picked with the
    /// directory's container browser.
    /// </summary>
    public class ADUserControl : SourceUserControl
    {
        private TextBox containerTextBox;
        private Button browseButton;
        private Label hintLabel;
        private Type sourceType = typeof(ADContainerSource);

        public ADUserControl()
        {
            containerTextBox = new TextBox();
            browseButton = new Button();
            hintLabel = new Label();
            SuspendLayout();
            containerTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            containerTextBox.Location = new Point(3, 3);
            containerTextBox.Name = "containerTextBox";
            containerTextBox.Size = new Size(313, 20);
            containerTextBox.TabIndex = 0;
            browseButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            browseButton.Location = new Point(322, 1);
            browseButton.Name = "browseButton";
            browseButton.Size = new Size(75, 23);
            browseButton.TabIndex = 1;
            browseButton.Text = "Browse...";
            browseButton.Click += (sender, e) =>
            {
                string path = containerTextBox.Text;
                if (AdContainerBrowser.ToBrowseResult(AdContainerBrowser.Browse(Handle, Properties.DiscoveryRes.BrowseContainerTitle, Properties.DiscoveryRes.BrowseContainerText, ref path)) == BrowseResult.Ok)
                    containerTextBox.Text = path;
            };
            hintLabel.AutoSize = true;
            hintLabel.Location = new Point(0, 26);
            hintLabel.Name = "hintLabel";
            hintLabel.Text = "e.g. OU=Servers,DC=corp,DC=local";
            Controls.Add(hintLabel);
            Controls.Add(browseButton);
            Controls.Add(containerTextBox);
            Name = "ADUserControl";
            Size = new Size(398, 46);
            ResumeLayout(false);
            PerformLayout();
        }

        public string ContainerPath
        {
            get { return containerTextBox.Text.Trim(); }
            set { containerTextBox.Text = value; }
        }

        public void Initialize(ADContainerSource source)
        {
            sourceType = source.GetType();
            ContainerPath = source.Container;
        }

        public override SharedObjectSource Source
        {
            get
            {
                ADContainerSource source = (ADContainerSource)Activator.CreateInstance(sourceType);
                source.Container = ContainerPath;
                return source;
            }
        }
    }
}
