/*
 * Shows two list views of sessions, available and imported, with buttons that move the selected
 * items between them and a checkbox that enables or greys the lower section. Outside code reaches
 * the live lists through AvailableSessions and ImportedSessions, and reaches the starting sets
 * through InitialAvailableSessions and InitialImportedSessions. SetIcons compares each item's text
 * with those starting sets to pick its icon, and it enables the Apply button only when something
 * has moved. Apply, Reset and the checkbox change are not acted on here; they are raised as events
 * for the owner. The FormView arrives through IFormViewControl.Initialize.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using EllaVan.Utilities;
using sessioninterfaces;


namespace EllaVan.SnapInLib
{
	/// <summary>
	/// Class for import session list form
	/// </summary>
	public class SessionImporterUserControl : sessioninterfaces.EllavanUserControl, IFormViewControl, IControlable
	{
		#region variables
		/// <summary>
		/// IFormView
		/// </summary>
		private FormView _formView = null;

		/// <summary>
		/// Contains Controller
		/// </summary>
		private object _controller = null;

		/// <summary>
		/// available sessions collection
		/// </summary>
		private List<object> _availableSessions = new List<object>();

		/// <summary>
		/// imported sessions collection
		/// </summary>
		private List<object> _importedSessions = new List<object>();

		/// <summary>
		/// session import enabled or disabled 
		/// </summary>
		public event EventHandler SessionImportEnabledCheckedChanged;

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Apply button is clicked
		/// </summary>
		public event EventHandler ApplyButtonClicked;

		/// <summary>
		/// Reset button is clicked
		/// </summary>
		public event EventHandler ResetButtonClicked;

		private PictureBox picture;
		private Label label1;
		private Label label2;
		private CheckBox chkEnable;
		private Label lblEnable;
		private Button btnAdd;
		private Button btnRemove;
		/// <summary>
		/// Its text is "Apply &gt;&gt;" and it is wired to btnApply_Click. SetIcons enables it only
		/// when the lists differ from their starting state, and Reset disables it.
		/// </summary>
		private Button btnRemoveAll;
		/// <summary>
		/// Its text is "Reset" and it is wired to btnReset_Click.
		/// </summary>
		private Button btnAddAll;
		private Label lblAvailableSessions;
		private Label lblImportedSessions;
		private Panel panel1;
		private Label label5;
		private Label label6;
		private PictureBox picture0;
		private Label label8;
		/// <summary>
		/// Starts with twelve design-time items of empty text. Items move between this list and
		/// listImportedSessions as the same ListViewItem objects.
		/// </summary>
		private ListView listAvailableSessions;
		private ListView listImportedSessions;
		#endregion

		public SessionImporterUserControl()
		{
			// Must run first, because SetupFormViewDisplayProperties assigns image lists to the
			// list views that InitializeComponent creates.
			InitializeComponent();
			SetupFormViewDisplayProperties();
		}

		#region IFormViewpointControl Members

		/// <summary>
		/// FormView Property
		/// </summary>
		public FormView FormView
		{
			get { return _formView; }
		}


		/// <summary>
		/// Event handler Initialize
		/// </summary>
		/// <param name="formView"></param>
		void IFormViewControl.Initialize(FormView formView)
		{
			// LicenseClickSender is not declared here, so it comes from EllavanUserControl. It
			// receives the same FormView that the FormView property returns.
			LicenseClickSender = formView;
			_formView = formView;
		}

		#endregion

		/// <summary>
		/// Sets imagelist to the ListViews 
		/// </summary>
		private void SetupFormViewDisplayProperties()
		{
			// One 16x16 image list is shared by both list views. SetIcons picks among its keys:
			// "ered" holds the red image, "egreen" an empty icon and "egreen1" the green image.
			ImageList imagelist = new ImageList();
			imagelist.TransparentColor = SystemColors.Window;
			imagelist.ColorDepth = ColorDepth.Depth32Bit;
			imagelist.ImageSize = new Size(16, 16);

			imagelist.Images.Add("ered", Resources.red);
			imagelist.Images.Add("egreen", Resources.EmptyIcon);
			imagelist.Images.Add("egreen1", Resources.green);

			listAvailableSessions.SmallImageList = imagelist;
			listImportedSessions.SmallImageList = imagelist;
		}


		/// <summary>
        /// Enables all controls in the UserControl
		/// </summary>
		/// <param name="value">
		///		true - Allow to Input;
		///		false - Disallow Input; 
		/// </param>
		private void ApplyEnable(bool value)
		{
			// Only the lower section is toggled, so the checkbox and the top heading stay usable.
			// The list views sit inside panel1 and are disabled with it, and their text colour is
			// set to black or grey by hand.
			picture0.Enabled = value;
			label5.Enabled = value;
			label6.Enabled = value;
			label8.Enabled = value;
			panel1.Enabled = value;
			listAvailableSessions.ForeColor = value ? Color.Black : Color.Gray;
			listImportedSessions.ForeColor = value ? Color.Black : Color.Gray;
		}

		/// <summary>
		/// Return & Set value for  session import enabled property
		/// </summary> 
		public bool SessionImportEnabled
		{
			get { return chkEnable.Checked; }
			set
			{
				// Setting Checked in code raises no Click, so SessionImportEnabledCheckedChanged
				// is not raised and ApplyEnable is called directly here.
				chkEnable.Checked = value;
				ApplyEnable(value);
			}
		}

		#region events

		/// <summary>
		/// control is loaded event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SessionImporterUserControl_Load(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Apply button click event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnApply_Click(object sender, EventArgs e)
		{
			// Raised from the button labelled "Apply >>" (btnRemoveAll); nothing is saved in this
			// control.
			if (ApplyButtonClicked != null) ApplyButtonClicked(this, e);
		}


		/// <summary>
		/// Reset button click event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnReset_Click(object sender, EventArgs e)
		{
			// Apply is turned off before the owner is notified, and it stays off until a later
			// SetIcons call finds a difference.
			btnRemoveAll.Enabled = false;
			if (ResetButtonClicked != null) ResetButtonClicked(this, e);
		}

		/// <summary>
		/// collection of available sessions is available
		/// </summary>
		public System.Collections.IList AvailableSessions
		{
			// Returns the list view's own item collection, so adding or removing through it
			// changes what is shown. AddSessions and RemoveSessions move items through these
			// properties.
			get { return listAvailableSessions.Items; }
		}

		/// <summary>
		/// collection of imported sessions is available
		/// </summary>
		public System.Collections.IList ImportedSessions
		{
			get { return listImportedSessions.Items; }
		}

		/// <summary>
		/// Available sessions list
		/// </summary>
		public System.Collections.IList InitialAvailableSessions
		{
			// The starting set is kept apart from the list views. SetIcons compares each item's
			// text with the ToString of these entries, so the entries must render the same text as
			// the items.
			get { return _availableSessions; }
		}

		/// <summary>
		/// imported sessions list
		/// </summary>
		public System.Collections.IList InitialImportedSessions
		{
			get { return _importedSessions; }
		}

		/// <summary>
		/// Add session button clik event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnAdd_Click(object sender, EventArgs e)
		{
			// A double-click on the available list also lands here. With nothing selected, the
			// loop in AddSessions has nothing to move.
			if (listAvailableSessions.SelectedItems != null)
				AddSessions(listAvailableSessions.SelectedItems);
		}

		/// <summary>
		/// Moves one or more sessions from the available to the imported session collection
		/// </summary>
		/// <param name="selectedItems"></param>
		private void AddSessions(object selectedItems)
		{
			// Each selected item is moved as the same ListViewItem object, so its text and
			// ImageKey go with it. An item not found in the available list stays where it is.
			foreach (ListViewItem selectedItem in (ListView.SelectedListViewItemCollection)selectedItems)
			{
				ListViewItem item = selectedItem;
				if (item != null)
					if (AvailableSessions.Contains(item))
					{
						AvailableSessions.Remove(item);
						ImportedSessions.Add(item);
					}
				// Icons are recomputed after every item, so each moved item is recoloured against
				// the starting state.
				SetIcons();
			}
		}

		/// <summary>
		/// Remove session button click event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnRemove_Click(object sender, EventArgs e)
		{
			if (listImportedSessions.SelectedItems != null)
				RemoveSessions(listImportedSessions.SelectedItems);
		}

		/// <summary>
		/// Removes the selected session 
		/// </summary>
		/// <param name="selectedItems">selected session object</param>
		private void RemoveSessions(object selectedItems)
		{
			// Mirrors AddSessions, returning items from the imported list to the available list. A
			// double-click on the imported list also comes here.
			foreach (ListViewItem selectedItem in (ListView.SelectedListViewItemCollection)selectedItems)
			{
				ListViewItem item = selectedItem;
				if (item != null)
					if (ImportedSessions.Contains(item))
					{
						ImportedSessions.Remove(item);
						AvailableSessions.Add(item);
					}
				SetIcons();
			}
		}

		private void listAvailableSessions_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Selecting in one list clears the other list's selection, so only one of Add and
			// Remove is enabled at a time. When the selection becomes empty, both buttons keep
			// their last state.
			if (listAvailableSessions.SelectedItems.Count > 0)
			{
				listImportedSessions.SelectedItems.Clear();
				btnAdd.Enabled = true;
				btnRemove.Enabled = false;
			}
			this.Refresh();
		}

		/// <summary>
		/// selection changed event for the imported sessions list
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void listImportedSessions_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Same rule as the available list, with the two button states reversed.
			if (listImportedSessions.SelectedItems.Count > 0)
			{
				listAvailableSessions.SelectedItems.Clear();
				btnAdd.Enabled = false;
				btnRemove.Enabled = true;
			}
			this.Refresh();
		}

		/// <summary>
		/// Gets or sets the controller object
		/// </summary>
		public object Controller
		{
			get { return _controller; }
			set { _controller = value; }
		}

		/// <summary>
		/// mouse move event for the available sessions list
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void listAvailableSessions_MouseMove(object sender, MouseEventArgs e)
		{
			// Repaints while the pointer moves with the left button held down.
			if (e.Button == MouseButtons.Left)
				this.Refresh();
		}

		/// <summary>
		/// sets the icon to the list view item, which is in active session  list view & imported session list view
		/// </summary>
		public void SetIcons()
		{
			// Worked case: the starting available set is {A, B} and the starting imported set is
			// empty. After A is moved, available item B matches and gets egreen1. Imported item A
			// is not in the starting imported set, so it gets ered and Apply is enabled. Moving A
			// back restores the starting layout, and Apply is disabled again.
			object item = null;
			bool enabled = false;
			List<String> tempList = new List<string>();
			foreach (object item_loopVariable in _availableSessions)
			{
				item = item_loopVariable;
				tempList.Add(item.ToString());

			}//end foreach
			List<String> tempList1 = new List<string>();
			foreach (object item_loopVariable in _importedSessions)
			{
				tempList1.Add(item_loopVariable.ToString());
			} // foreach

			foreach (ListViewItem listItem in listAvailableSessions.Items)
			{
				// An available item missing from the starting available set has come back from the
				// imported side. It gets the empty icon and counts as a change.
				if (tempList.Contains(listItem.Text.ToString()))
				{
					listItem.ImageKey = "egreen1";
				}
				else
				{
					listItem.ImageKey = "egreen";
					enabled = true;
				} // IfElse

			}//end foreach

			foreach (ListViewItem listItem in listImportedSessions.Items)
			{
				// An imported item missing from the starting imported set was added by the user,
				// so it is marked red and counts as a change.
				if (tempList1.Contains(listItem.Text.ToString()))
				{
					listItem.ImageKey = "egreen1";
				}
				else
				{
					listItem.ImageKey = "ered";
					enabled = true;
				} // IfElse

			}// foreach
			// Apply is enabled exactly when at least one item in either list is on a different
			// side from where it started.
			btnRemoveAll.Enabled = enabled;
		}

		/// <summary>
		/// dispose is called
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// Designer-owned components are disposed before the base control releases its
			// children.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		/// <summary>
		/// Initialize the variables
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SessionImporterUserControl));
			this.picture = new PictureBox();
			this.label1 = new Label();
			this.label2 = new Label();
			this.chkEnable = new CheckBox();
			this.lblEnable = new Label();
			this.btnAdd = new Button();
			this.btnRemove = new Button();
			this.btnRemoveAll = new Button();
			this.btnAddAll = new Button();
			this.lblAvailableSessions = new Label();
			this.lblImportedSessions = new Label();
			this.panel1 = new Panel();
			this.listImportedSessions = new ListView();
			this.listAvailableSessions = new ListView();
			this.label5 = new Label();
			this.label6 = new Label();
			this.picture0 = new PictureBox();
			this.label8 = new Label();
			((ISupportInitialize)(this.picture)).BeginInit();
			this.panel1.SuspendLayout();
			((ISupportInitialize)(this.picture0)).BeginInit();
			this.SuspendLayout();
			// 
			// picture
			// 
			this.picture.Image = ((System.Drawing.Image)(Resources.stop4));
			this.picture.Location = new System.Drawing.Point(23, 74);
			this.picture.Name = "picture";
			this.picture.Size = new System.Drawing.Size(48, 48);
			this.picture.SizeMode = PictureBoxSizeMode.AutoSize;
			this.picture.TabIndex = 127;
			this.picture.TabStop = false;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))));
			this.label1.Location = new System.Drawing.Point(77, 88);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(202, 20);
			this.label1.TabIndex = 128;
			this.label1.Text = "Event Log Forwarding";
			// 
			// label2
			// 
			this.label2.BorderStyle = BorderStyle.Fixed3D;
			this.label2.Location = new System.Drawing.Point(165, 100);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(653, 2);
			this.label2.TabIndex = 129;
			this.label2.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// chkEnable
			// 
			this.chkEnable.AutoSize = true;
			this.chkEnable.Checked = true;
			this.chkEnable.CheckState = CheckState.Checked;
			this.chkEnable.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.chkEnable.Location = new System.Drawing.Point(98, 162);
			this.chkEnable.Name = "chkEnable";
			this.chkEnable.Size = new System.Drawing.Size(189, 19);
			this.chkEnable.TabIndex = 130;
			this.chkEnable.Text = "Enable Event Log Forwarding";
			this.chkEnable.UseVisualStyleBackColor = true;
			this.chkEnable.Click += new EventHandler((object sender, EventArgs e) =>
			{
				if (SessionImportEnabledCheckedChanged != null)
				{
					SessionImportEnabledCheckedChanged(this, e);
					ApplyEnable(chkEnable.Checked);
				}
			});
			// 
			// lblEnable
			// 
			this.lblEnable.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			this.lblEnable.ForeColor = System.Drawing.Color.Black;
			this.lblEnable.Location = new System.Drawing.Point(98, 124);
			this.lblEnable.Name = "lblEnable";
			this.lblEnable.Size = new System.Drawing.Size(720, 34);
			this.lblEnable.TabIndex = 131;
			this.lblEnable.Text = resources.GetString("lblEnable.Text");
			// 
			// btnAdd
			// 
			this.btnAdd.Enabled = false;
			this.btnAdd.Location = new System.Drawing.Point(239, 60);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(75, 23);
			this.btnAdd.TabIndex = 134;
			this.btnAdd.Text = "Add ->";
			this.btnAdd.UseVisualStyleBackColor = true;
			this.btnAdd.Click += new EventHandler(btnAdd_Click);
			// 
			// btnRemove
			// 
			this.btnRemove.Enabled = false;
			this.btnRemove.Location = new System.Drawing.Point(239, 89);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size(75, 23);
			this.btnRemove.TabIndex = 135;
			this.btnRemove.Text = "<- Remove";
			this.btnRemove.UseVisualStyleBackColor = true;
			this.btnRemove.Click += new EventHandler(btnRemove_Click);
			// 
			// btnRemoveAll
			// 
			this.btnRemoveAll.Enabled = false;
			this.btnRemoveAll.Location = new System.Drawing.Point(239, 118);
			this.btnRemoveAll.Name = "btnRemoveAll";
			this.btnRemoveAll.Size = new System.Drawing.Size(75, 23);
			this.btnRemoveAll.TabIndex = 136;
			this.btnRemoveAll.Text = "Apply >>";
			this.btnRemoveAll.UseVisualStyleBackColor = true;
			this.btnRemoveAll.Click += new EventHandler(btnApply_Click);
			// 
			// btnAddAll
			// 
			this.btnAddAll.Location = new System.Drawing.Point(239, 147);
			this.btnAddAll.Name = "btnAddAll";
			this.btnAddAll.Size = new System.Drawing.Size(75, 23);
			this.btnAddAll.TabIndex = 137;
			this.btnAddAll.Text = "Reset";
			this.btnAddAll.UseVisualStyleBackColor = true;
			this.btnAddAll.Click += new EventHandler(btnReset_Click);
			// 
			// lblAvailableSessions
			// 
			this.lblAvailableSessions.AutoSize = true;
			this.lblAvailableSessions.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			this.lblAvailableSessions.Location = new System.Drawing.Point(-3, 0);
			this.lblAvailableSessions.Name = "lblAvailableSessions";
			this.lblAvailableSessions.Size = new System.Drawing.Size(134, 15);
			this.lblAvailableSessions.TabIndex = 138;
			this.lblAvailableSessions.Text = "Available Sessions:";
			// 
			// lblImportedSessions
			// 
			this.lblImportedSessions.AutoSize = true;
			this.lblImportedSessions.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			this.lblImportedSessions.Location = new System.Drawing.Point(347, 0);
			this.lblImportedSessions.Name = "lblImportedSessions";
			this.lblImportedSessions.Size = new System.Drawing.Size(189, 15);
			this.lblImportedSessions.TabIndex = 139;
			this.lblImportedSessions.Text = "Domain to Scan for Sessions:";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.lblAvailableSessions);
			this.panel1.Controls.Add(this.btnAddAll);
			this.panel1.Controls.Add(this.listImportedSessions);
			this.panel1.Controls.Add(this.btnRemoveAll);
			this.panel1.Controls.Add(this.btnAdd);
			this.panel1.Controls.Add(this.listAvailableSessions);
			this.panel1.Controls.Add(this.lblImportedSessions);
			this.panel1.Controls.Add(this.btnRemove);
			this.panel1.Location = new System.Drawing.Point(101, 309);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(579, 233);
			this.panel1.TabIndex = 141;
			// 
			// listImportedSessions
			// 
			this.listImportedSessions.Location = new System.Drawing.Point(350, 18);
			this.listImportedSessions.Name = "listImportedSessions";
			this.listImportedSessions.Size = new System.Drawing.Size(202, 190);
			this.listImportedSessions.TabIndex = 146;
			this.listImportedSessions.UseCompatibleStateImageBehavior = false;
			this.listImportedSessions.View = System.Windows.Forms.View.SmallIcon;
			this.listImportedSessions.SelectedIndexChanged += new EventHandler(listImportedSessions_SelectedIndexChanged);
			this.listImportedSessions.DoubleClick += new EventHandler(btnRemove_Click);
			// 
			// listAvailableSessions
			// 
			this.listAvailableSessions.FullRowSelect = true;
			this.listAvailableSessions.GridLines = true;
			this.listAvailableSessions.Items.AddRange(new ListViewItem[] {
            new ListViewItem(string.Empty),
            new ListViewItem(string.Empty),
            new ListViewItem(string.Empty),
            new ListViewItem(string.Empty),
            new ListViewItem(string.Empty),
            new ListViewItem(string.Empty),
            new ListViewItem(string.Empty),
            new ListViewItem(string.Empty),
            new ListViewItem(string.Empty),
            new ListViewItem(string.Empty),
            new ListViewItem(string.Empty),
            new ListViewItem(string.Empty)});
			this.listAvailableSessions.Location = new System.Drawing.Point(0, 18);
			this.listAvailableSessions.Name = "listAvailableSessions";
			this.listAvailableSessions.Size = new System.Drawing.Size(202, 190);
			this.listAvailableSessions.TabIndex = 146;
			this.listAvailableSessions.UseCompatibleStateImageBehavior = false;
			this.listAvailableSessions.View = System.Windows.Forms.View.SmallIcon;
			this.listAvailableSessions.SelectedIndexChanged += new EventHandler(listAvailableSessions_SelectedIndexChanged);
			this.listAvailableSessions.DoubleClick += new EventHandler(btnAdd_Click);
			this.listAvailableSessions.MouseMove += new MouseEventHandler(listAvailableSessions_MouseMove);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			this.label5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))));
			this.label5.Location = new System.Drawing.Point(77, 225);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(245, 20);
			this.label5.TabIndex = 142;
			this.label5.Text = "Save Audit Sessions Import Settings?";
			// 
			// label6
			// 
			this.label6.BorderStyle = BorderStyle.Fixed3D;
			this.label6.Location = new System.Drawing.Point(165, 237);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(653, 2);
			this.label6.TabIndex = 143;
			this.label6.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// picture0
			// 
			this.picture0.Image = ((System.Drawing.Image)(Resources.question1));
			this.picture0.Location = new System.Drawing.Point(23, 209);
			this.picture0.Name = "picture0";
			this.picture0.Size = new System.Drawing.Size(48, 48);
			this.picture0.SizeMode = PictureBoxSizeMode.Zoom;
			this.picture0.TabIndex = 144;
			this.picture0.TabStop = false;
			// 
			// label8
			// 
			this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			this.label8.ForeColor = System.Drawing.Color.Black;
			this.label8.Location = new System.Drawing.Point(98, 259);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(705, 34);
			this.label8.TabIndex = 145;
			this.label8.Text = "Click on the Reset button to save current changes to the Audit Sessions Schedule " +
				"or click on the Apply button to discard changes.";
			// 
			// SessionImporterUserControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.AutoScroll = true;
			this.Controls.Add(this.label8);
			this.Controls.Add(this.picture0);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.lblEnable);
			this.Controls.Add(this.chkEnable);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.picture);
			this.Controls.Add(this.panel1);
			this.Name = "SessionImporterUserControl";
			this.Size = new System.Drawing.Size(839, 569);
			this.Load += new EventHandler(SessionImporterUserControl_Load);
			this.Controls.SetChildIndex(this.panel1, 0);
			this.Controls.SetChildIndex(this.picture, 0);
			this.Controls.SetChildIndex(this.label2, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.chkEnable, 0);
			this.Controls.SetChildIndex(this.lblEnable, 0);
			this.Controls.SetChildIndex(this.label6, 0);
			this.Controls.SetChildIndex(this.label5, 0);
			this.Controls.SetChildIndex(this.picture0, 0);
			this.Controls.SetChildIndex(this.label8, 0);
			((ISupportInitialize)(this.picture)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((ISupportInitialize)(this.picture0)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
