/*
 * Edits a name-based source as plain text. Initialize records which NameSource subtype to build
 * and sets up the hint and an optional network browse dialog. Source builds a new instance of that
 * type from the trimmed text on every read, and ValidateSource validates such an instance,
 * reporting failures in a message box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EllaVanLib;
using sessioninterfaces.ComputerCollectionTypes;
using sessioninterfaces.DiscoveryControls;

namespace EllaVan.ComputerCollectionCRProviderType.Wizard
{
	public class CustomNameUserControl : UserControl, ISharedObjectSourceUserControl
	{
	
		private IContainer components;
		private Label hintLabel;
		private TextBox nameTextBox;
		private Button browseButton;
		private Type sourceType;
		private string errorMessageCaption = ResStrings.CH;
		private EllaVanLib.FolderBrowser folderBrowser = new EllaVanLib.FolderBrowser();
		
		public CustomNameUserControl()
		{
			InitializeComponent();
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			hintLabel = new Label();
			nameTextBox = new TextBox();
			browseButton = new Button();
			SuspendLayout();
			hintLabel.AutoSize = true;
			hintLabel.Location = new Point(0, 25);
			hintLabel.Name = "PA";
			hintLabel.Size = new Size(345, 13);
			hintLabel.TabIndex = 3;
			hintLabel.Text = "Hint";
			nameTextBox.Anchor = (((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
			nameTextBox.Location = new Point(3, 3);
			nameTextBox.Name = "TB";
			nameTextBox.Size = new Size(313, 20);
			nameTextBox.TabIndex = 1;
			browseButton.Anchor = ((AnchorStyles.Top | AnchorStyles.Right));
			browseButton.Location = new Point(322, 1);
			browseButton.Name = "SE";
			browseButton.Size = new Size(75, 23);
			browseButton.TabIndex = 2;
			browseButton.Text = ResStrings.CI;
			browseButton.UseVisualStyleBackColor = true;
			browseButton.Click += ((object sender, EventArgs args) =>
			{
				if (folderBrowser.ShowDialog(this.FindForm(), CsIdl.CSIDL_NETWORK) == DialogResult.OK)
				{
					nameTextBox.Text = !string.IsNullOrEmpty(folderBrowser.DirectoryPath) ? folderBrowser.DirectoryPath : folderBrowser.DisplayName;
				}
			});
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(browseButton);
			Controls.Add(hintLabel);
			Controls.Add(nameTextBox);
			Name = "SE";
			Size = new Size(400, 46);
			ResumeLayout(false);
			PerformLayout();
		}
		
		public string ErrorMessageCaption
		{
			get
			{
				return errorMessageCaption;
			}
			set
			{
				errorMessageCaption = value;
			}
		}
		
		public void Initialize(NameSource source)
		{
			nameTextBox.Text = source.Name;
			hintLabel.Text = source.Hint;
			// SQL instance sources get no browse button, so the text box is widened to the hint
			// label's width.
			browseButton.Visible = !((source is SQLInstanceSource));
			if (!browseButton.Visible)
			{
				nameTextBox.Width = hintLabel.Width;
			}
			// Kept so Source can create a fresh object; Activator.CreateInstance needs the type to
			// have a public parameterless constructor.
			sourceType = source.GetType();
			// File-share sources browse with default flags; all other kinds restrict the dialog to
			// computers.
			folderBrowser.Flags = source is WindowsFileShareSource ? default(BrowseFlags) : BrowseFlags.BIF_BROWSEFORCOMPUTER;
			if (source is ComputerNameSource)
			{
				folderBrowser.Title = sessioninterfaces.Properties.DiscoveryRes.FolderBrowserWindowsServer;
			}
			else if (source is WindowsFileShareSource)
			{
				folderBrowser.Title = sessioninterfaces.Properties.DiscoveryRes.FolderBrowserFileShare;
			}
		}
		
		public SharedObjectSource Source
		{
			get
			{
				// Reading Source before Initialize throws.
				if (sourceType == null)
				{
					throw new Exception("Shared Object Source Type has not been specified.");
				}
				NameSource nameSource = (NameSource)Activator.CreateInstance(sourceType);
				nameSource.Name = nameTextBox.Text.Trim();
				return nameSource;
			}
		}
		
		public bool ValidateSource()
		{
			string error;
			bool result;
			// Builds a new Source from the current text; when Validate fails, its error text is
			// shown under ErrorMessageCaption.
			if (!(result = this.Source.Validate(out error)))
			{
				MessageBox.Show(error, this.ErrorMessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			return result;
		}
	}
}
