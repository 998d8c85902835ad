/*
 * Shows and edits the repository settings of an MMC form view: the database folder, the long-term
 * archiving flag and period, and the session debug data retention. Initialize binds the pane to a
 * ConfigurationScopeNode, and SetInitialData copies its settings into the controls. Edits flow
 * through TextChanged, CheckBoxChecked and BrowseButtonClick into ShowApplyButton, which compares
 * the controls with the stored settings; Apply validates the folder and calls SaveData. When the
 * folder changes and the user confirms, ProcessChangingDBPath starts backgroundWorker1. Its DoWork
 * handler runs MoveDB on its own thread while a modal waiting form is shown, and
 * BackgroundWorker1_RunWorkerCompleted reports the result. The oldPath and exception fields carry
 * state between these steps, and Settings.StoreDataPath already holds the new folder while the
 * move runs.
 */
namespace EllaVan.ChangeReporterSnapIn
{
    #region Using Statements

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Threading;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    using Microsoft.ManagementConsole;
    using sessioninterfaces;
    using EllaVan.ChangeReporterConfigurator;
    using EllaVan.SnapInLib;
    using EllaVanLib.Controls;
    using EllaVanLib;

    #endregion

    /// <summary>
    /// Repository settings pane.
    /// </summary>
    public class RepositorySettingsUserControl : EllavanUserControl, IFormViewControl
    {
        #region Fields

        /// <summary>
        /// Stores exception raised while moving DB.
        /// </summary>
        private Exception exception;

        /// <summary>
        /// FormView object.
        /// </summary>
        private ConfigurationScopeNode formView;

        /// <summary>
        /// Stores path to old storage settings.
        /// </summary>
        private string oldPath;

        /// <summary>
        /// Represents initial state of repository settings pane.
        /// </summary>
        private InitialStateHolder initialState = new InitialStateHolder();

        /// <summary>
        /// Represents waiting form.
        /// </summary>
        private WaitingForm waitingForm;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Label shown when the database can not be changed.
        /// </summary>
        private System.Windows.Forms.Label lblConnectionError;

        /// <summary>
        /// CheckBox with label "Enable long-term archiving."
        /// </summary>
        private System.Windows.Forms.CheckBox enableLongTermArchivingCheckBox;

        /// <summary>
        /// Button with label >"Browse...
        /// </summary>
        private System.Windows.Forms.Button browseButton;

        /// <summary>
        /// TextBox with releveant to DB path.
        /// </summary>
        private System.Windows.Forms.TextBox dbPathTextBox;

        /// <summary>
        /// Label below the pane title.
        /// </summary>
        private System.Windows.Forms.Label dbPathLabel;

        /// <summary>
        /// Label with text "Repository Settings".
        /// </summary>
        private System.Windows.Forms.Label repositorySettingsLabel;

        /// <summary>
        /// Separado label.
        /// </summary>
        private System.Windows.Forms.Label separatorLabel;

        /// <summary>
        /// Picture of flash.
        /// </summary>
        private System.Windows.Forms.PictureBox pictureBox6;

        /// <summary>
        /// CNumericTextBox archivingPeriod with default value "0".
        /// </summary>
        private CNumericTextBox archivingPeriod;

        /// <summary>
        /// CNumericTextBox daysStorageTextBox with default value "7".
        /// </summary>
        private CNumericTextBox daysStorageTextBox;

        /// <summary>
        /// Button "Apply".
        /// </summary>
        private System.Windows.Forms.Button applyButton;

        /// <summary>
        /// Label "All changes were saved".
        /// </summary>
        private System.Windows.Forms.Label allChangesSavedLabel;

        /// <summary>
        /// Background worker thread.
        /// </summary>
        private BackgroundWorker backgroundWorker1;

        /// <summary>
        /// Label describing the session debug data retention.
        /// </summary>
        private System.Windows.Forms.Label label1;

        /// <summary>
        /// Separator line next to the pane title.
        /// </summary>
        private System.Windows.Forms.Label label2;

        /// <summary>
        /// Label with text "Database folder:".
        /// </summary>
        private System.Windows.Forms.Label label4;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <c>RepositorySettingsUserControl</c> module.
        /// </summary>
        public RepositorySettingsUserControl()
        {
            ShowLicense = true;
            this.InitializeComponent();
            Dock = DockStyle.Fill;
        }

        #endregion

        #region IFormViewControl Members

        /// <summary>
        /// This method is called with object
        /// to allow greater manipulation with out default object.
        /// </summary>
        /// <param name="formView">FormView object.</param>
        void IFormViewControl.Initialize(FormView formView)
        {
            // Settings and Configurator both read through formView, so the cast must be assigned
            // before SetInitialData runs; any FormView that is not a ConfigurationScopeNode makes
            // the cast throw InvalidCastException.
            this.LicenseClickSender = formView;
            this.formView = (ConfigurationScopeNode)formView;
            this.SetInitialData();
        }
        #endregion

        #region Helper Members

        /// <summary>
        /// Sets data to gui elements.
        /// </summary>
        private void SetInitialData()
        {
            // The finally clears initialState even if reading the settings throws, so
            // CheckBoxChecked and ApplyButton_Click still react afterwards.
            try
            {
                // Assigning Text raises TextChanged, which validates both numeric boxes and calls
                // ShowApplyButton; that is why the Apply button and label are reset again at the
                // end of this block.
                dbPathTextBox.Text = this.Settings.StoreDataPath;
                
                // Setting Checked in code does not raise the Click event that CheckBoxChecked is
                // wired to, so no warning dialog appears while loading.
                enableLongTermArchivingCheckBox.Checked = Settings.LongTermArchivingPeriodEnabled;
                archivingPeriod.Text = Settings.LongTermArchivingPeriod.ToString();
                this.daysStorageTextBox.Text = Settings.SessionRetension.ToString();
                this.OnCheckBoxChecked(enableLongTermArchivingCheckBox.Checked);
                // Undoes whatever the TextChanged calls raised by the assignments above did to the
                // Apply state, so a freshly loaded pane starts with no pending changes.
                applyButton.Enabled = false;
                this.allChangesSavedLabel.Visible = false;
            }
            finally
            {
                initialState.InitialState = false;
            }
        }
        
        /// <summary>
        /// Method to be executed when checking checkbox.
        /// </summary>
        /// <param name="isChecked">true if checkbox is checked.</param>
        private void OnCheckBoxChecked(bool isChecked)
        {
            // The folder text box and the Browse button follow the archiving checkbox, so the
            // database folder can be edited only while long-term archiving is enabled.
            archivingPeriod.Enabled = isChecked;
            dbPathTextBox.Enabled = isChecked;
            browseButton.Enabled = isChecked;
        }

        /// <summary>
        /// Enables applyButton if changes were made.
        /// </summary>
        private void ShowApplyButton()
        {
            // The label and the button are both driven by the same comparison, so they are shown
            // or enabled exactly while the controls differ from the stored settings.
            allChangesSavedLabel.Visible = IsChangesWereMade();
            applyButton.Enabled = IsChangesWereMade();
        }

        /// <summary>
        /// Restores the previous DB path.
        /// </summary>
        private void GetOldPath()
        {
            // The chained assignment writes oldPath into Settings and then into the text box.
            // SaveData stores the new path in Settings before any move, so this is how a cancelled
            // or failed move is undone. The text assignment also raises TextChanged.
            dbPathTextBox.Text = this.Settings.StoreDataPath = oldPath;
        }

        /// <summary>
        /// Saves the new changes.
        /// </summary>
        public void SaveData()
        {
            // process becomes true only when the folder changed and the user answered Yes; only
            // then are the files moved.
            bool process = false;
            // Case-insensitive comparison, so "C:\Data" and "c:\data" count as the same folder and
            // no prompt is shown.
            if (!dbPathTextBox.Text.Equals(Settings.StoreDataPath, StringComparison.OrdinalIgnoreCase))
            {
                DialogResult result = MessageBox.Show(UiResources.GetText126(), ResourcesEx.MessageBoxCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                // Trailing backslashes are trimmed before storing, e.g. "D:\Repo\\" becomes
                // "D:\Repo".
                dbPathTextBox.Text = dbPathTextBox.Text.TrimEnd(new char[] { '\\' });
                // The new path is written to Settings for every answer: Cancel restores it through
                // GetOldPath, No keeps the new path without moving any data, and Yes moves the
                // data.
                oldPath = Settings.StoreDataPath;
                this.Settings.StoreDataPath = dbPathTextBox.Text;
                switch (result)
                {
                    case DialogResult.Cancel:
                        {
                            this.GetOldPath();
                            break;
                        }
                    case DialogResult.Yes:
                        {
                            process = true;
                            break;
                        }
                }
            }

            // ProcessChangingDBPath returns only after its modal waiting form closes, so the
            // settings below are saved after the move has finished, failed or been cancelled.
            if (process)
            {
                this.ProcessChangingDBPath();
            }

            // The archiving and retention values are saved whatever was answered about the folder;
            // Convert.ToInt32 throws FormatException on non-numeric text, which ApplyButton_Click
            // catches and shows.
            using (WaitCursor waitCursor = new WaitCursor())
            {
                Settings.LongTermArchivingPeriodEnabled = enableLongTermArchivingCheckBox.Checked;
                Settings.LongTermArchivingPeriod = Convert.ToInt32(archivingPeriod.Text);
                Settings.SessionRetension = Convert.ToInt32(daysStorageTextBox.Text);
                // The configuration is persisted first, and only then is the archive settings
                // update published from the same Configurator.
                Configurator.Save();
                UpdateCommonSettingsEventPublisher.UpdateAuditArchiveSettings(this.Configurator);
            }

            allChangesSavedLabel.Visible = false;
        }

        /// <summary>
        /// Gets Repository settings.
        /// </summary>
        /// <returns>Repository settings.</returns>
        private RepositorySettings Settings
        {
            // Read through formView on every access, so Initialize must have run first; before
            // that formView is null and any access throws NullReferenceException.
            get { return formView.GetConfiguration().Settings.RepositorySettings; }
        }

        /// <summary>
        /// Gets Configurator.
        /// </summary>
        /// <returns>ChangeReporter Configurator.</returns>
        private ChangeReporterConfigurator Configurator
        {
            get { return formView.GetConfiguration().Configurator; }
        }

        /// <summary>
        /// Method of processing click on browse button.
        /// </summary>
        /// <param name="sender">Represents sender.</param>
        /// <param name="e">Event data.</param>
        private void BrowseButtonClick(object sender, EventArgs e)
        {
            // The dialog opens on the current text. On OK the chosen folder replaces the text,
            // which also raises TextChanged, and the Apply state is refreshed.
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.SelectedPath = dbPathTextBox.Text;
            dialog.Description = RepositorySettingsUserControlStrings.ChooseDirectoryForStoringData;
            if (DialogResult.OK == dialog.ShowDialog(this))
            {
                string path = dialog.SelectedPath;
                dbPathTextBox.Text = path;
                this.ShowApplyButton();
            }
        }

        /// <summary>
        /// If isConnected is false - gray all controls.
        /// </summary>
        private void GrayAllControlsIfNotConnected()
        {
            // Dependent controls are disabled first. Setting Checked afterwards does not raise
            // Click, so CheckBoxChecked and its warning are not triggered.
            this.OnCheckBoxChecked(false);
            this.enableLongTermArchivingCheckBox.Checked = false;
            this.enableLongTermArchivingCheckBox.Enabled = false;
        }

        /// <summary>
        /// Processes situation when CheckBox checked.
        /// </summary>
        /// <param name="sender">Represents sender.</param>
        /// <param name="e">Event data.</param>
        private void CheckBoxChecked(object sender, EventArgs e)
        {
            // Click fires after Checked has already toggled. A false result means the user refused
            // to uncheck and the box was checked again, so nothing is updated.
            if (false == this.showWarningIfNotChecked())
            {
                return;
            }

            if (!initialState.InitialState)
            {
                this.OnCheckBoxChecked(enableLongTermArchivingCheckBox.Checked);
                this.ShowApplyButton();
            }
        }

        /// <summary>
        /// Shows MessageBox If CheckBox in unchecked.
        /// </summary>
        /// <returns>true if checked, otherwise false.</returns>
        private bool showWarningIfNotChecked()
        {
            // Only unchecking asks for confirmation. Yes keeps the box unchecked; any other answer
            // checks it again in code, which does not raise Click again.
            if (!enableLongTermArchivingCheckBox.Checked)
            {
                if (System.Windows.Forms.DialogResult.Yes == MessageBox.Show(this, UiResources.GetText050(), UiResources.GetText084(), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation))
                {
                    return true;
                }

                enableLongTermArchivingCheckBox.Checked = true;
                return false;
            }

            return true;
        }

        /// <summary>
        /// This function shows is changes were made.
        /// </summary>
        /// <returns>true, if chages were made, false otherwise.</returns>
        public bool IsChangesWereMade()
        {
            // Unlike SaveData, this path comparison is case-sensitive, so "C:\Data" against
            // "c:\data" counts as a change here. Convert.ToInt32 throws on text that is not a
            // number.
            if (!this.Settings.StoreDataPath.Equals(dbPathTextBox.Text) ||
                Settings.LongTermArchivingPeriodEnabled != enableLongTermArchivingCheckBox.Checked ||
                Settings.LongTermArchivingPeriod != Convert.ToInt32(archivingPeriod.Text) ||
                Settings.SessionRetension != Convert.ToInt32(daysStorageTextBox.Text))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Processes situation when Apply button clicked.
        /// </summary>
        /// <param name="sender">Represents sender.</param>
        /// <param name="e">Event data.</param>
        private void ApplyButton_Click(object sender, EventArgs e)
        {
            // Does nothing until SetInitialData has cleared initialState; every exception from the
            // validation or from SaveData is caught below and shown on this control.
            try
            {
                if (false == initialState.InitialState)
                {
                    bool result = true;
                    // The error branch is taken only when the trimmed path differs from the saved
                    // one and either contains invalid path characters or names a folder that does
                    // not exist. For example, a new "E:\NewRepo" that does not exist yet takes the
                    // branch.
                    if (!(dbPathTextBox.Text.Trim().Equals(Settings.StoreDataPath, StringComparison.OrdinalIgnoreCase)
                        || ((-1 == dbPathTextBox.Text.IndexOfAny(Path.GetInvalidPathChars()))
                        && Directory.Exists(dbPathTextBox.Text.Trim()))))
                    {
                        // A missing folder is accepted only when the text equals one of the two
                        // resource-formatted paths under %ProgramFiles%; that folder is created
                        // here. Any other missing folder is rejected.
                        if (dbPathTextBox.Text == string.Format(SecondaryResources.GetSecondaryText018(), Environment.GetEnvironmentVariable("ProgramFiles"))
                            || dbPathTextBox.Text == string.Format(SecondaryResources.GetSecondaryText019(), Environment.GetEnvironmentVariable("ProgramFiles")))
                        {
                            Directory.CreateDirectory(dbPathTextBox.Text);
                        }
                        else
                        {
                            result = false;

                            MessageBox.Show(this,
                                    string.Format(UiResources.GetText016(), dbPathTextBox.Text), 
                                    UiResources.GetText084(),
                                    MessageBoxButtons.OK, 
                                    MessageBoxIcon.Error);
                        }
                    }

                    // Saves only when validation passed; after a rejected folder nothing is saved
                    // and Apply stays enabled.
                    if (result)
                    {
                        SaveData();
                        this.applyButton.Enabled = false;
                        this.allChangesSavedLabel.Visible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageDisplay.ShowExceptionOnControl(UiResources.GetText027(), ex, this);
            }
        }

        /// <summary>
        /// TextChanged handler for archivingPeriod and daysStorageTextBox textboxes.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event data.</param>
        private void TextChanged(object sender, EventArgs e)
        {
            // Runs when either numeric box or the folder box changes and always checks both
            // numeric boxes. Text passes if it parses as uint or int, e.g. "-5" fails uint but
            // passes int; longnumber is then 0, so the limit check lets it through.
            uint longnumber;
            int number;
            if (!uint.TryParse(this.daysStorageTextBox.Text, out longnumber) && !int.TryParse(this.daysStorageTextBox.Text, out number))
            {
                // Empty or non-numeric text is replaced with "7". The replacement raises
                // TextChanged again, and the nested call validates the new value and refreshes the
                // Apply state.
                this.daysStorageTextBox.Text = "7";
                this.daysStorageTextBox.SelectAll();
                return;
            }
            else
            {
                // Values above 1000 are reset, e.g. "1500" becomes "7" while "1000" is kept.
                if (((long)longnumber) > 1000)
                {
                    this.daysStorageTextBox.Text = "7";
                    this.daysStorageTextBox.SelectAll();
                    return;
                }
            }

            if (!uint.TryParse(this.archivingPeriod.Text, out longnumber) && !int.TryParse(this.archivingPeriod.Text, out number))
            {
                // archivingPeriod is also reset to "7", not to its designer default of "0".
                this.archivingPeriod.Text = "7";
                this.archivingPeriod.SelectAll();
                return;
            }
            else
            {
                if (((long)longnumber) > 1000)
                {
                    this.archivingPeriod.Text = "7";
                    this.archivingPeriod.SelectAll();
                    return;
                }
            }

            // Reached only when both boxes hold accepted values.
            this.ShowApplyButton();
        }

        /// <summary>
        /// Leave handler for archivingPeriod and daysStorageTextBox textboxes.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event data.</param>
        private void LeaveTexBox(object sender, EventArgs e)
        {
            // An empty archiving period becomes "0"; any other text triggers an apply with null
            // arguments, which goes through the same validation as a click.
            if (this.archivingPeriod.Text.Trim().Length == 0)
            {
                this.archivingPeriod.Text = "0";
                this.archivingPeriod.SelectAll();
            }
            else
            {
                this.ApplyButton_Click(null, null);
            }
        }

        /// <summary>
        /// Handles the Load event.
        /// </summary>
        /// <param name="sender">Represents sender.</param>
        /// <param name="e">Event data.</param>
        private void RepositorySettingsUserControl_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Navigates to the licensing node when the link is clicked.
        /// </summary>
        /// <param name="sender">Represents sender.</param>
        /// <param name="e">Event data.</param>
        private void CredentialsForGPOCollectionLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Asks the scope node to select the licensing node; the command action value is cast
            // to ActionType for SendNotification.
            this.formView.SendNotification((ActionType)SelectNodeActionType.CommandAction, SelectNodeAction.snLicensing);
        }

        #endregion Helper Members

        #region Private Methods

        /// <summary>
        /// Moves DB to new location.
        /// </summary>
        /// <param name="directory">DB.</param>
        private void MoveDB(object directory)
        {
            // Runs on the thread started by the worker's DoWork handler. The argument is a
            // KeyValuePair of the old folder (Key) and the new folder (Value).
            try
            {
                System.Diagnostics.Trace.TraceInformation("In MoveDB thread.");
                KeyValuePair<string, string> paths = (KeyValuePair<string, string>)directory;
                DirectoryInfo oldDb = new DirectoryInfo(paths.Key);
                DirectoryInfo newDb = new DirectoryInfo(paths.Value);
                // Clears the read-only attribute on both folders so they can be moved, deleted or
                // copied into.
                oldDb.Attributes = oldDb.Attributes & ~FileAttributes.ReadOnly;
                newDb.Attributes = newDb.Attributes & ~FileAttributes.ReadOnly;

                // Frees the destination name first: a non-empty existing folder is renamed to
                // "<path>_<first 5 GUID chars>_old", e.g. "D:\Repo_3f2a1_old"; an empty one is
                // deleted.
                if (newDb.Exists)
                {
                    if (newDb.GetFileSystemInfos("*").Length != 0)
                    {
                        string newGuid = Guid.NewGuid().ToString();
                        string newPath = string.Format("{0}_{1}_old", newDb.ToString(), newGuid.Substring(0, 5));
                        Directory.Move(newDb.ToString(), newPath);
                    }
                    else
                    {
                        newDb.Delete();
                    }
                }

                // On the same root, e.g. both on "C:\", the folder is moved in place. Across roots
                // it is copied recursively and the old tree is deleted through the oldPath field,
                // which here holds the same path as paths.Key.
                if (oldDb.Root.ToString().Equals(newDb.Root.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    oldDb.MoveTo(newDb.ToString());
                }
                else
                {
                    CopyDirectory(oldDb, newDb);
                    Directory.Delete(oldPath, true);
                }

                System.Diagnostics.Trace.TraceInformation("In MoveDB thread. Directory moved");
            }
            catch (Exception e) 
            {
                // BackgroundWorker only reports exceptions thrown by DoWork itself, not by this
                // separate thread, so the failure is handed to RunWorkerCompleted through this
                // field.
                this.exception = e;
                // When the last Win32 error is access denied, the failure is wrapped as
                // UnauthorizedAccessException so that IsFileAccessException selects the
                // file-access message.
                if (UnauthorizedAccessException(Marshal.GetHRForLastWin32Error()))
                {
                    System.Diagnostics.Trace.TraceInformation("It is UnauthorizedAccessException");
                    this.exception = new UnauthorizedAccessException(e.Message, e);
                }

                System.Diagnostics.Trace.TraceError("Exception raised in MoveDB thread. {0}", e.Message);
                // Ends this thread, so the DoWork polling loop sees it is no longer alive and the
                // worker completes.
                Thread.CurrentThread.Abort();
            }
        }

        /// <summary>
        /// Method indicates that exception occured and displays it.
        /// </summary>
        /// <param name="e">Exception.</param>
        /// <returns>true if exception occured, otherwise false.</returns>
        private bool IsExceptionOccurred(Exception e)
        {
            // Returns false only when neither the worker nor MoveDB reported an error. A worker
            // error takes precedence over the stored field.
            if (e == null && exception == null)
            {
                return false;
            }

            if (e != null)
            {
                exception = e;
            }

            if (IsFileAccessException(exception))
            {
                string faileAccessException = string.Format(UiResources.GetText024(), exception.Message);
                MessageDisplay.ShowErrorMessage(UiResources.GetText023(), faileAccessException, this);
                return true;
            }

            MessageDisplay.ShowExceptionOnControl(UiResources.GetText055(), exception, this);
            return true;
        }

        /// <summary>
        /// Return is given exception - UnauthorizedAccessException.
        /// </summary>
        /// <param name="e">Represents exception.</param>
        /// <returns>true, if exception is UnauthorizedAccessException.</returns>
        private bool IsFileAccessException(Exception e)
        {
            // Exact type comparison: an exception derived from UnauthorizedAccessException does
            // not match. e must be non-null, which IsExceptionOccurred ensures.
            Exception exTmp = e;
            if (exTmp.GetType() == typeof(UnauthorizedAccessException))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns is HRESULT == 80070005/ACCESS DENIED.
        /// </summary>
        /// <param name="hresult">HRESULT.</param>
        /// <returns>True if HRESULT == 80070005, otherwise false.</returns>
        private bool UnauthorizedAccessException(int hresult)
        {
            // The literal's decimal text and the HRESULT's hex text are compared as strings. For
            // example, -2147024891 formats as "80070005" and matches.
            string unauthorizedAccessException = (80070005).ToString();
            string hres = hresult.ToString("x");
            System.Diagnostics.Trace.TraceInformation("HRESULT is - {0}", hres);
            return unauthorizedAccessException.Equals(hres, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// RunWorkerCompleted for background worker thread.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event data.</param>
        private void BackgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread. The waiting form may already have been closed, so it is
            // closed only while visible.
            Cursor.Current = Cursors.Default;
            if (waitingForm.Visible)
            {
                waitingForm.Close();
            }

            // On failure, the settings and the text box go back to the old folder.
            if (IsExceptionOccurred(e.Error))
            {
                this.GetOldPath();
                return;
            }
            else
            {
                if (!e.Cancelled)
                {
                    MessageBox.Show(UiResources.GetText125(), ResourcesEx.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    // A cancelled move also reverts to the old folder; the settings saved
                    // afterwards in SaveData then keep the old path.
                    this.GetOldPath();
                }
            }
        }

        /// <summary>
        /// Indicates the Process Changing DB path.
        /// </summary>
        private void ProcessChangingDBPath()
        {
            // The move needs an existing source. Without one, the user is told and the path
            // reverts before any work starts.
            if (!Directory.Exists(oldPath))
            {
                MessageBox.Show(UiResources.GetText017(), ResourcesEx.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.GetOldPath();
                return;
            }

            try
            {
                try
                {
                    // Clears any failure left over from an earlier move so that
                    // IsExceptionOccurred sees only this run.
                    this.exception = null;
                    Cursor.Current = Cursors.WaitCursor;
                    // The worker starts before the waiting form exists. Its completion is posted
                    // to the UI thread and is handled only once ShowDialog pumps messages, by
                    // which time waitingForm is assigned.
                    backgroundWorker1.RunWorkerAsync();
                    waitingForm = new WaitingForm();
                    waitingForm.StartPosition = FormStartPosition.CenterParent;
                    waitingForm.ShowCancel = true;
                    waitingForm.DescriptionText = NameConvertor.FormatName(UiResources.GetText127(), NameFormat.Full);
                    // Cancel only requests cancellation; the DoWork loop polls
                    // CancellationPending, aborts the MoveDB thread and marks the result as
                    // cancelled.
                    waitingForm.CancelClicked += new EventHandler((s, a) =>
                    {
                        backgroundWorker1.CancelAsync(); 
                    });
                    waitingForm.ShowDialog(this);
                }
                catch (Exception ex)
                {
                    MessageDisplay.ShowExceptionOnControl(UiResources.GetText055(), ex, this);
                }
            }
            finally
            {
                // Restores the cursor even when starting the worker or showing the dialog throws.
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Copies files and folders to new location.
        /// </summary>
        /// <param name="source">Source path.</param>
        /// <param name="target">Destination path.</param>
        private void CopyDirectory(DirectoryInfo source, DirectoryInfo target)
        {
            // Creates the target when missing. Existing files with the same name are overwritten,
            // and each subdirectory is created and then filled recursively.
            if (!Directory.Exists(target.FullName))
            {
                Directory.CreateDirectory(target.FullName);
            }

            // Copy each file into it’s new directory.
            foreach (FileInfo fi in source.GetFiles())
            {
                Console.WriteLine(@"Copying {0}\{1}", target.FullName, fi.Name);
                fi.CopyTo(Path.Combine(target.ToString(), fi.Name), true);
            }

            // Copy each subdirectory using recursion.
            foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
            {
                DirectoryInfo nextTargetSubDir =
                    target.CreateSubdirectory(diSourceSubDir.Name);
                this.CopyDirectory(diSourceSubDir, nextTargetSubDir);
            }
        }

        #endregion

        #region Component Designer Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if resource should be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer components container, then lets the base class release its own
            // resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify.
        /// The contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RepositorySettingsUserControl));
            this.lblConnectionError = new System.Windows.Forms.Label();
            this.enableLongTermArchivingCheckBox = new System.Windows.Forms.CheckBox();
            this.browseButton = new System.Windows.Forms.Button();
            this.dbPathTextBox = new System.Windows.Forms.TextBox();
            this.dbPathLabel = new System.Windows.Forms.Label();
            this.repositorySettingsLabel = new System.Windows.Forms.Label();
            this.separatorLabel = new System.Windows.Forms.Label();
            this.pictureBox6 = new System.Windows.Forms.PictureBox();
            this.applyButton = new System.Windows.Forms.Button();
            this.daysStorageTextBox = new EllaVanLib.CNumericTextBox();
            this.archivingPeriod = new EllaVanLib.CNumericTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.allChangesSavedLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.EllavanEMC)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
            this.SuspendLayout();
            // 
            // panel
            // 
            this.panel.Size = new System.Drawing.Size(847, 478);
            // 
            // lblConnectionError
            // 
            this.lblConnectionError.AutoSize = true;
            this.lblConnectionError.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblConnectionError.ForeColor = System.Drawing.Color.Black;
            this.lblConnectionError.Location = new System.Drawing.Point(96, 221);
            this.lblConnectionError.Name = "lblConnectionError";
            this.lblConnectionError.Size = new System.Drawing.Size(295, 15);
            this.lblConnectionError.TabIndex = 111;
            this.lblConnectionError.Text = "You are not able to change database while using console in SQL mode.";
            // 
            // enableLongTermArchivingCheckBox
            // 
            this.enableLongTermArchivingCheckBox.AutoSize = true;
            this.enableLongTermArchivingCheckBox.Font = new System.Drawing.Font("Tahoma", 9F);
            this.enableLongTermArchivingCheckBox.Location = new System.Drawing.Point(79, 131);
            this.enableLongTermArchivingCheckBox.Name = "enableLongTermArchivingCheckBox";
            this.enableLongTermArchivingCheckBox.Size = new System.Drawing.Size(189, 19);
            this.enableLongTermArchivingCheckBox.TabIndex = 108;
            this.enableLongTermArchivingCheckBox.Text = "Enable long-term archiving for";
            this.enableLongTermArchivingCheckBox.UseVisualStyleBackColor = true;
            this.enableLongTermArchivingCheckBox.Click += new System.EventHandler(this.CheckBoxChecked);
            // 
            // browseButton
            // 
            this.browseButton.Location = new System.Drawing.Point(760, 178);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new System.Drawing.Size(76, 23);
            this.browseButton.TabIndex = 107;
            this.browseButton.Text = "Browse...";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(this.BrowseButtonClick);
            // 
            // dbPathTextBox
            // 
            this.dbPathTextBox.Location = new System.Drawing.Point(99, 180);
            this.dbPathTextBox.Name = "dbPathTextBox";
            this.dbPathTextBox.Size = new System.Drawing.Size(654, 20);
            this.dbPathTextBox.TabIndex = 106;
            this.dbPathTextBox.Text = "1857196690";
            this.dbPathTextBox.TextChanged += new System.EventHandler(this.TextChanged);
            // 
            // dbPathLabel
            // 
            this.dbPathLabel.AutoSize = true;
            this.dbPathLabel.Font = new System.Drawing.Font("Tahoma", 9F);
            this.dbPathLabel.ForeColor = System.Drawing.Color.Black;
            this.dbPathLabel.Location = new System.Drawing.Point(76, 96);
            this.dbPathLabel.Name = "dbPathLabel";
            this.dbPathLabel.Size = new System.Drawing.Size(297, 15);
            this.dbPathLabel.TabIndex = 105;
            this.dbPathLabel.Text = "Database folder:";
            // 
            // repositorySettingsLabel
            // 
            this.repositorySettingsLabel.AutoSize = true;
            this.repositorySettingsLabel.Font = new System.Drawing.Font("Tahoma", 12F);
            this.repositorySettingsLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))));
            this.repositorySettingsLabel.Location = new System.Drawing.Point(75, 65);
            this.repositorySettingsLabel.Name = "repositorySettingsLabel";
            this.repositorySettingsLabel.Size = new System.Drawing.Size(103, 21);
            this.repositorySettingsLabel.TabIndex = 104;
            this.repositorySettingsLabel.Text = "Repository Settings";
            // 
            // separatorLabel
            // 
            this.separatorLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.separatorLabel.Location = new System.Drawing.Point(75, 406);
            this.separatorLabel.Name = "separatorLabel";
            this.separatorLabel.Size = new System.Drawing.Size(760, 2);
            this.separatorLabel.TabIndex = 103;
            this.separatorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pictureBox6
            // 
            this.pictureBox6.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox6.Image")));
            this.pictureBox6.Location = new System.Drawing.Point(23, 63);
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.Size = new System.Drawing.Size(48, 48);
            this.pictureBox6.TabIndex = 102;
            this.pictureBox6.TabStop = false;
            // 
            // applyButton
            // 
            this.applyButton.Enabled = false;
            this.applyButton.Location = new System.Drawing.Point(760, 442);
            this.applyButton.Name = "applyButton";
            this.applyButton.Size = new System.Drawing.Size(75, 23);
            this.applyButton.TabIndex = 111;
            this.applyButton.Text = "Apply";
            this.applyButton.UseVisualStyleBackColor = true;
            this.applyButton.Click += new System.EventHandler(this.ApplyButton_Click);
            // 
            // daysStorageTextBox
            // 
            this.daysStorageTextBox.Location = new System.Drawing.Point(401, 265);
            this.daysStorageTextBox.Name = "daysStorageTextBox";
            this.daysStorageTextBox.Size = new System.Drawing.Size(35, 20);
            this.daysStorageTextBox.TabIndex = 110;
            this.daysStorageTextBox.Text = "7";
            this.daysStorageTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.daysStorageTextBox.TextChanged += new System.EventHandler(this.TextChanged);
            this.daysStorageTextBox.Leave += new System.EventHandler(this.TextChanged);
            // 
            // archivingPeriod
            // 
            this.archivingPeriod.Location = new System.Drawing.Point(401, 221);
            this.archivingPeriod.Name = "archivingPeriod";
            this.archivingPeriod.Size = new System.Drawing.Size(35, 20);
            this.archivingPeriod.TabIndex = 109;
            this.archivingPeriod.Text = "0";
            this.archivingPeriod.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.archivingPeriod.TextChanged += new System.EventHandler(this.TextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label1.Location = new System.Drawing.Point(96, 265);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(269, 15);
            this.label1.TabIndex = 120;
            this.label1.Text = "Store session debug data for after your subscription has expired for";
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.WorkerSupportsCancellation = true;
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler((s, a) =>
            {
                Thread t1 = new Thread(new System.Threading.ParameterizedThreadStart(this.MoveDB));
                KeyValuePair<string, string> directories = new KeyValuePair<string, string>(this.oldPath, this.Settings.StoreDataPath);
                t1.Start(directories);

                do 
                {
                } while (t1.IsAlive && false == this.backgroundWorker1.CancellationPending);

                if ((this.backgroundWorker1.CancellationPending) && (t1.IsAlive))
                {
                    t1.Abort();
                    a.Cancel = true;
                }                
            });

            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.BackgroundWorker1_RunWorkerCompleted);
            // 
            // allChangesSavedLabel
            // 
            this.allChangesSavedLabel.AutoSize = true;
            this.allChangesSavedLabel.Font = new System.Drawing.Font("Tahoma", 9F);
            this.allChangesSavedLabel.ForeColor = System.Drawing.Color.Red;
            this.allChangesSavedLabel.Location = new System.Drawing.Point(354, 445);
            this.allChangesSavedLabel.Name = "allChangesSavedLabel";
            this.allChangesSavedLabel.Size = new System.Drawing.Size(271, 15);
            this.allChangesSavedLabel.TabIndex = 144;
            this.allChangesSavedLabel.Text = "All changes saved.";
            this.allChangesSavedLabel.Visible = false;
            // 
            // label2
            // 
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label2.Location = new System.Drawing.Point(190, 76);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(645, 2);
            this.label2.TabIndex = 145;
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Location = new System.Drawing.Point(96, 162);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(108, 15);
            this.label4.TabIndex = 110;
            this.label4.Text = "Database folder:";
            // 
            // RepositorySettingsUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.allChangesSavedLabel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.daysStorageTextBox);
            this.Controls.Add(this.archivingPeriod);
            this.Controls.Add(this.applyButton);
            this.Controls.Add(this.lblConnectionError);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.enableLongTermArchivingCheckBox);
            this.Controls.Add(this.browseButton);
            this.Controls.Add(this.dbPathTextBox);
            this.Controls.Add(this.dbPathLabel);
            this.Controls.Add(this.repositorySettingsLabel);
            this.Controls.Add(this.separatorLabel);
            this.Controls.Add(this.pictureBox6);
            this.Name = "RepositorySettingsUserControl";
            this.Size = new System.Drawing.Size(847, 478);
            this.Load += new System.EventHandler(this.RepositorySettingsUserControl_Load);
            this.Controls.SetChildIndex(this.panel, 0);
            this.Controls.SetChildIndex(this.pictureBox6, 0);
            this.Controls.SetChildIndex(this.separatorLabel, 0);
            this.Controls.SetChildIndex(this.repositorySettingsLabel, 0);
            this.Controls.SetChildIndex(this.dbPathLabel, 0);
            this.Controls.SetChildIndex(this.dbPathTextBox, 0);
            this.Controls.SetChildIndex(this.browseButton, 0);
            this.Controls.SetChildIndex(this.enableLongTermArchivingCheckBox, 0);
            this.Controls.SetChildIndex(this.label4, 0);
            this.Controls.SetChildIndex(this.lblConnectionError, 0);
            this.Controls.SetChildIndex(this.applyButton, 0);
            this.Controls.SetChildIndex(this.archivingPeriod, 0);
            this.Controls.SetChildIndex(this.daysStorageTextBox, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.allChangesSavedLabel, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.EllavanEMC)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion Component Designer Methods
    }
}
