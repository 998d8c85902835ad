/*
 * Edits a file server shared-object source: its server name, whether all shares are audited, and
 * an explicit list of UNC share paths. Initialize must be called before the control is used,
 * because the text box, checkbox and button handlers write straight into the stored source. Add
 * and Edit run a share dialog in a loop that reopens it after each invalid entry. A path is
 * accepted only if it starts with two backslashes and names the same server as the source. The
 * control's height follows its parent's client area.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using sessioninterfaces.ComputerCollectionTypes;

namespace sessioninterfaces.DiscoveryControls
{
    public class FileServerUserControl : UserControl, ISharedObjectSourceUserControl
    {
        #region Fields

        private IContainer components;

        private Label label2;
        private Label label1;
        private TextBox serverTextBox;
        private Button select_button;
        private Button addNewShareButton;
        private Button removeButton;
        private ListBox containerListBox;
        private CheckBox requestAllSharesCheck;
        private Button editSareButton;

        /// <summary>
        /// Set by Initialize; UI edits are mirrored into it as they happen, and Source returns it.
        /// </summary>
        private WindowsFileServerSource source;
        private string caption = IPDSettings.MessageBoxCaption;
        private EllaVanLib.FolderBrowser browseDialog = new EllaVanLib.FolderBrowser();

        #region Designer
        /// <summary>
        /// The text box writes ServerName on every change. The checkbox toggles AuditAllShares and
        /// enables the share list and its three buttons only while unchecked, clearing the
        /// selection each time. Browse uses the chosen directory path and falls back to the display
        /// name when that path is empty. Each new parent gets a SizeChanged subscription and an
        /// immediate resize.
        /// </summary>
        private void InitializeComponent()
        {
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.serverTextBox = new System.Windows.Forms.TextBox();
            this.select_button = new System.Windows.Forms.Button();
            this.removeButton = new System.Windows.Forms.Button();
            this.addNewShareButton = new System.Windows.Forms.Button();
            this.containerListBox = new System.Windows.Forms.ListBox();
            this.requestAllSharesCheck = new System.Windows.Forms.CheckBox();
            this.editSareButton = new System.Windows.Forms.Button();
            this.SuspendLayout();

            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(41, 25);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(216, 13);
            this.label2.TabIndex = 19;
            this.label2.Text = "e.g. server.domain.com or netapp-filer.local";
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(38, 13);
            this.label1.TabIndex = 18;
            this.label1.Text = "Server";
            this.serverTextBox.Anchor =
                ((System.Windows.Forms.AnchorStyles)
                 (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                   | System.Windows.Forms.AnchorStyles.Right)));
            this.serverTextBox.Location = new System.Drawing.Point(44, 2);
            this.serverTextBox.Name = "serverTextBox";
            this.serverTextBox.Size = new System.Drawing.Size(303, 20);
            this.serverTextBox.TabIndex = 0;
            this.serverTextBox.TextChanged += (sender, e) =>
            {
                source.ServerName = serverTextBox.Text;
            };
            this.select_button.Anchor =
                ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.select_button.Location = new System.Drawing.Point(353, 0);
            this.select_button.Name = "select_button";
            this.select_button.Size = new System.Drawing.Size(75, 23);
            this.select_button.TabIndex = 20;
            this.select_button.Text = "Browse...";
            this.select_button.UseVisualStyleBackColor = true;
            this.select_button.Click += (sender, e) =>
            { 
                if(browseDialog.ShowDialog(FindForm(), EllaVanLib.CsIdl.Network)==System.Windows.Forms.DialogResult.OK)
                    this.serverTextBox.Text = String.IsNullOrEmpty(browseDialog.DirectoryPath)?browseDialog.DisplayName:browseDialog.DirectoryPath;
            };
            this.removeButton.Anchor =
                ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.removeButton.Enabled = false;
            this.removeButton.Location = new System.Drawing.Point(353, 127);
            this.removeButton.Name = "removeButton";
            this.removeButton.Size = new System.Drawing.Size(75, 23);
            this.removeButton.TabIndex = 66;
            this.removeButton.Text = "Remove";
            this.removeButton.UseVisualStyleBackColor = true;
            this.removeButton.Click += RemoveButton_Click;
            this.addNewShareButton.Anchor =
                ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.addNewShareButton.Enabled = false;
            this.addNewShareButton.Location = new System.Drawing.Point(353, 69);
            this.addNewShareButton.Name = "addNewShareButton";
            this.addNewShareButton.Size = new System.Drawing.Size(75, 23);
            this.addNewShareButton.TabIndex = 65;
            this.addNewShareButton.Text = "Add...";
            this.addNewShareButton.UseVisualStyleBackColor = true;
            this.addNewShareButton.Click += AddNewShareButton_Click;
            this.containerListBox.Anchor =
                ((System.Windows.Forms.AnchorStyles)
                 ((((AnchorStyles.Top | AnchorStyles.Bottom)
                    | AnchorStyles.Left)
                   | AnchorStyles.Right)));
            this.containerListBox.BackColor = System.Drawing.SystemColors.Control;
            this.containerListBox.Enabled = false;
            this.containerListBox.FormattingEnabled = true;
            this.containerListBox.Location = new System.Drawing.Point(6, 69);
            this.containerListBox.Name = "containerListBox";
            this.containerListBox.Size = new System.Drawing.Size(341, 225);
            this.containerListBox.TabIndex = 64;
            this.requestAllSharesCheck.AutoSize = true;
            this.requestAllSharesCheck.Checked = true;
            this.requestAllSharesCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.requestAllSharesCheck.Location = new System.Drawing.Point(6, 46);
            this.requestAllSharesCheck.Name = "requestAllSharesCheck";
            this.requestAllSharesCheck.Size = new System.Drawing.Size(124, 17);
            this.requestAllSharesCheck.TabIndex = 63;
            this.requestAllSharesCheck.Text = "Audit all file shares";
            this.requestAllSharesCheck.UseVisualStyleBackColor = true;
            this.requestAllSharesCheck.CheckedChanged += (sender, e) =>
            {
                this.containerListBox.Enabled = !this.requestAllSharesCheck.Checked;
                this.containerListBox.BackColor = this.requestAllSharesCheck.Checked
                    ? SystemColors.Control
                    : Color.White;
                this.addNewShareButton.Enabled = !this.requestAllSharesCheck.Checked;
                this.removeButton.Enabled = !this.requestAllSharesCheck.Checked;
                this.editSareButton.Enabled = !this.requestAllSharesCheck.Checked;
                this.containerListBox.SelectedIndex = -1;
                this.source.AuditAllShares = this.requestAllSharesCheck.Checked;
            };
            this.editSareButton.Anchor =
                ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.editSareButton.Enabled = false;
            this.editSareButton.Location = new System.Drawing.Point(353, 98);
            this.editSareButton.Name = "editSareButton";
            this.editSareButton.Size = new System.Drawing.Size(75, 23);
            this.editSareButton.TabIndex = 67;
            this.editSareButton.Text = "Edit...";
            this.editSareButton.UseVisualStyleBackColor = true;
            this.editSareButton.Click += EditSareButton_Click;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.editSareButton);
            this.Controls.Add(this.removeButton);
            this.Controls.Add(this.addNewShareButton);
            this.Controls.Add(this.containerListBox);
            this.Controls.Add(this.requestAllSharesCheck);
            this.Controls.Add(this.select_button);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.serverTextBox);
            this.Name = "WindowsFileServerUserControl";
            this.Size = new System.Drawing.Size(428, 299);
            this.ParentChanged += (sender, e) =>
            {
                var control = sender as UserControl;
                if (control != null && control.Parent != null)
                {
                    control.Parent.SizeChanged += ParentControl_SizeChanged;
                    AdjustSize(control.Parent);
                }
            };
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion 
        #endregion

        #region Constructor
        public FileServerUserControl()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Caption for the message box shown by ValidateSource; the add and edit errors use a fixed
        /// caption instead.
        /// </summary>
        public string ErrorMessageCaption
        {
            get { return caption; }
            set { caption = value; }
        }

        /// <summary>
        /// Assigns source first, because setting the text and checkbox below raises their change
        /// handlers, which write back into it. A source of neither derived type checked below keeps
        /// the browse dialog's default title.
        /// </summary>
        public void Initialize(WindowsFileServerSource source)
        {
            this.source = source;
            this.serverTextBox.Text = source.ServerName;
            containerListBox.Items.Clear();
            foreach (var path in source.GetUncPaths())
                containerListBox.Items.Add(path);
            select_button.Visible = true;
            requestAllSharesCheck.Checked = source.AuditAllShares;

            //initialize browse dialog
            browseDialog.Flags = EllaVanLib.BrowseFlags.BrowseForComputer;

            if (source is NetAppFileServerSource)
                browseDialog.Title = Properties.DiscoveryRes.FolderBrowserNetApp;
            else if (source is CelerraFileServerSource)
                browseDialog.Title = Properties.DiscoveryRes.FolderBrowserCelerra;

        }

        /// <summary>
        /// Exposes the same object passed to Initialize, typed as its base class.
        /// </summary>
        public SharedObjectSource Source
        {
            get { return source; }
        }

        /// <summary>
        /// Delegates to the source's own Validate and shows its message on failure, so callers only
        /// need the returned flag.
        /// </summary>
        public bool ValidateSource()
        {
            string msg;
            bool result = this.source.Validate(out msg);
            if (!result)
                MessageBox.Show(msg, ErrorMessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return result;
        }

        #endregion

        #region UncControl

        private void AddNewShareButton_Click(object sender, EventArgs e)
        {
            var dialog = new IPDFileServerDefineSharePoint(new sessioninterfaces.SharedObjectType.ISharedObjectType("", null));
            // Reopens after each rejected entry; closing the dialog with anything other than OK
            // ends the loop without changes.
            while (dialog.ShowDialog() == DialogResult.OK)
            {
                var unc = dialog.GetUnc();

                if (String.IsNullOrEmpty(unc) || !unc.StartsWith(@"\\"))
                {
                    MessageBox.Show(Properties.DiscoveryRes.InvalidUncPath, IPDSettings.MessageBoxCaptionEn, MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                    continue;
                }
                // For example, \\fs01\docs\ trims to fs01\docs, whose first segment fs01 must
                // match ServerName ignoring case.
                var uncPath =  unc.Trim('\\');
                var strings = uncPath.Split('\\');
                if (strings.Length > 0)
                {
                    var server = strings[0];
                    if (!String.Equals(source.ServerName, server, StringComparison.OrdinalIgnoreCase))
                    {
                        MessageBox.Show(Properties.DiscoveryRes.InvalidServerName, IPDSettings.MessageBoxCaptionEn, MessageBoxButtons.OK,
                           MessageBoxIcon.Error);
                        continue;
                    }
                    // Adds the path to both the list and the source so they hold the same paths,
                    // then redisplays the source's server name.
                    containerListBox.Items.Add(unc);
                    source.AddUncPath(unc);
                    serverTextBox.Text = source.ServerName;
                    return;
                }
                MessageBox.Show(Properties.DiscoveryRes.InvalidUncPath, IPDSettings.MessageBoxCaptionEn, MessageBoxButtons.OK,
                       MessageBoxIcon.Error);
            }         
        }

        private void RemoveButton_Click(object sender, EventArgs e)
        {
            // Does nothing without a selection; the item text is the key used to remove the path
            // from the source.
            var i = containerListBox.SelectedIndex;
            if (i != -1)
            {
                source.RemoveUncPath(containerListBox.Items[i].ToString());
                containerListBox.Items.RemoveAt(i);
            }
        }

        /// <summary>
        /// Subscribed to each new parent from the ParentChanged handler set up in
        /// InitializeComponent.
        /// </summary>
        private void ParentControl_SizeChanged(object sender, EventArgs e)
        {
            var conrol = sender as Control;
            if (conrol != null)
                AdjustSize(conrol);
        }

        // Adjust size of form and elements inside according to parent control size 
        private void AdjustSize(Control control)
        {
            var size = Size;
            var parentClientSize = control.ClientSize;

            // Only height changes: a parent client height of 400 with this control at Y 50 gives
            // 350, and the list box at Y 69 then gets 281.
            size.Height = parentClientSize.Height - Location.Y;
            Size = size;
            var rect = containerListBox.Size;
            rect.Height = size.Height - containerListBox.Location.Y;
            containerListBox.Size = rect; 
           
        }
    
        /// <summary>
        /// Uses the same validation loop as adding, seeded with the selected path; does nothing
        /// without a selection.
        /// </summary>
        private void EditSareButton_Click(object sender, EventArgs e)
        {
            if (containerListBox.SelectedIndex == -1)
                return;
            var oldValue = containerListBox.SelectedItem.ToString();
            var dialog = new IPDFileServerEditSharePoint(new sessioninterfaces.SharedObjectType.ISharedObjectType("", null), oldValue);
            while (dialog.ShowDialog() == DialogResult.OK)
            {
                var unc = dialog.GetUnc();

                if (String.IsNullOrEmpty(unc) || !unc.StartsWith(@"\\"))
                {
                    MessageBox.Show(Properties.DiscoveryRes.InvalidUncPath, IPDSettings.MessageBoxCaptionEn, MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                    continue;
                }
                var uncPath = unc.Trim('\\');
                var strings = uncPath.Split('\\');
                if (strings.Length > 0)
                {
                    var server = strings[0];
                    if (!String.Equals(source.ServerName, server, StringComparison.OrdinalIgnoreCase))
                    {
                        MessageBox.Show(Properties.DiscoveryRes.InvalidServerName, IPDSettings.MessageBoxCaptionEn, MessageBoxButtons.OK,
                           MessageBoxIcon.Error);
                        continue;
                    }
                    // Replaces the entry in place so it keeps its position and stays selected,
                    // then swaps the old path for the new one in the source.
                    var index = containerListBox.SelectedIndex;
                    containerListBox.Items.RemoveAt(index);
                    containerListBox.Items.Insert(index, unc);
                    containerListBox.SelectedItem = unc;
                    source.RemoveUncPath(oldValue);
                    source.AddUncPath(unc);
                    serverTextBox.Text = source.ServerName;
                    return;
                }
                MessageBox.Show(Properties.DiscoveryRes.InvalidUncPath, IPDSettings.MessageBoxCaptionEn, MessageBoxButtons.OK,
                       MessageBoxIcon.Error);
            }
        }

        #endregion
    }
}
