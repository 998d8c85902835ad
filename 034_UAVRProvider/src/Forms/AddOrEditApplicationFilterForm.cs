/*
 * Dialog that collects an application and a window name for a filter item, blank when adding or
 * prefilled from an existing item when updating. The constructor picks the mode, which sets the
 * title and is passed to an optional caller-supplied validation rule along with the trimmed input.
 * The rule only runs when the dialog closes with OK, and a non-empty message keeps it open.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using EllaVan.UAVRProvider.Forms;

namespace EllaVan.UAVRProvider.Forms
{
    public partial class AddOrEditApplicationFilterForm : Form
    {
        /// <summary>
        /// Set by whichever public constructor is used and handed to ValidationRule, so the caller
        /// can check adds and updates differently.
        /// </summary>
        public enum Mode
        {
            Add,
            Update
        }

        private Mode mode;

        /// <summary>
        /// The private constructor runs first, so the text boxes already exist when they are filled
        /// from the item.
        /// </summary>
        public AddOrEditApplicationFilterForm(global::Configuration.ApplicationFilterItem editFilterItem)
            : this(Mode.Update)
        {
            setFieldText(editFilterItem);
        }

        public AddOrEditApplicationFilterForm()
            : this(Mode.Add)
        {
        }

        /// <summary>
        /// InitializeComponent must run before setMode because it assigns its own form title, which
        /// setMode then replaces; in the other order the mode title would be overwritten.
        /// </summary>
        private AddOrEditApplicationFilterForm(Mode mode)
        {
            InitializeComponent();
            setMode(mode);
        }

        private void setFieldText(global::Configuration.ApplicationFilterItem editFilterItem)
        {
            ApplicationTextBox.Text = editFilterItem.application;
            WindowNameTextBox.Text = editFilterItem.windowName;
        }

        private void setMode(Mode mode)
        {
            this.mode = mode;
            switch (mode)
            {
                case Mode.Add:
                    this.Text = LocalizedStrings.LocalizedString03();
                    break;
                case Mode.Update:
                    this.Text = LocalizedStrings.LocalizedString09();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Strips surrounding whitespace, so "  app.exe " yields "app.exe" and an all-blank entry
        /// yields "".
        /// </summary>
        private static string correctItemEmptyValue(string text)
        {
            string trimmedText = text.Trim();
            return string.IsNullOrEmpty(trimmedText) ? "" : trimmedText;
        }

        /// <summary>
        /// Builds a new item from the current text box contents on every read.
        /// </summary>
        public global::Configuration.ApplicationFilterItem InputResult
        {
            get
            {
                return new global::Configuration.ApplicationFilterItem(
                correctItemEmptyValue(ApplicationTextBox.Text), correctItemEmptyValue(WindowNameTextBox.Text));
            }
        }

        private void GeneralLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(LocalizedStrings.LocalizedString07());
        }

        private void SamplesLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(LocalizedStrings.LocalizedString34());
        }

        /// <summary>
        /// Returning null or an empty string accepts the input; any other string is shown as the
        /// error.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Func<global::Configuration.ApplicationFilterItem, Mode, string> ValidationRule { get; set; }

        private void AddOrEditApplicationForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Any close other than the OK button, including Escape through CancelButton, skips
            // validation.
            if (this.DialogResult != DialogResult.OK)
            {
                return;
            }
            if (ValidationRule != null)
            {
                var errorMessage = ValidationRule(InputResult, mode);
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    MessageBox.Show(errorMessage, LocalizedStrings.LocalizedString12());
                    // The dialog stays open with the user's text intact so it can be corrected.
                    e.Cancel = true;
                }
            }
        }
    }
}
