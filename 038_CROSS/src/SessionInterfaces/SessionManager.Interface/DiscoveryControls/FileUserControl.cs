/*
 * Lets the user give a text file path, typed or picked in an open-file dialog, and choose to
 * import from it or export discovered computers to it. Initialize fills the path from a
 * FilePathSource, Source wraps the current text in a new one without checking it, and
 * ValidateSource does the checks, showing errors under ErrorMessageCaption.
 */
using System;
using System.Windows.Forms;

using sessioninterfaces.ComputerCollectionTypes;


namespace sessioninterfaces.DiscoveryControls
{
    public partial class FileUserControl : UserControl, ISharedObjectSourceUserControl
    {
        private string m_caption = "SessionManager Console";

        public FileUserControl()
        {
            this.InitializeComponent();
            ToolTip toolTip = new ToolTip();
            toolTip.SetToolTip(m_picHelp, Properties.DiscoveryRes.SpecifyTxtFile);
            
        }

        #region Properties
        public string ErrorMessageCaption
        {
            get { return m_caption; }
            set { m_caption = value; }
        }

        public bool ImportChecked
        {
            get { return m_rbImport.Checked; }
        }

        public string FileName
        {
            get { return m_tbFileName.Text; }
        }
        #endregion

        #region ISharedObjectSourceUserControl Members
        public bool IsEditMode
        {
            // Edit mode is reported when either radio button is hidden; setting it true hides
            // both, leaving only the path, help icon and browse button.
            get { return !m_rbExport.Visible || !m_rbImport.Visible; }
            set
            {
                m_rbExport.Visible = m_rbExport.Visible = !value;
                m_rbImport.Visible = !value;
            }
        }

        public void Initialize( FilePathSource source )
        {
            m_tbFileName.Text = source.Path;
        }

        public SharedObjectSource Source
        {
            get { return new FilePathSource( m_tbFileName.Text ); }
        }
        #endregion

        #region Event Handlers
        private void m_btnBrowse_Click( object sender, EventArgs e )
        {
            // Cancelling the dialog keeps the typed path.
            if (m_openDialog.ShowDialog() == DialogResult.OK)
                m_tbFileName.Text = m_openDialog.FileName;
        }
        #endregion

        public bool ValidateSource()
        {
            // Checks stop at the first failure, so each call shows at most one message box.
            if (string.IsNullOrEmpty( m_tbFileName.Text ))
            {
                ShowError( Properties.DiscoveryRes.PleaseSpecifyFileName );
                return false;
            }
           
            if (!System.IO.File.Exists( m_tbFileName.Text ))
            {
                ShowError( Properties.DiscoveryRes.FileDoesNotExist );
                return false;
            }

            try
            {
                // The stream is opened and closed at once only to prove the file can be read;
                // FileShare.ReadWrite lets this succeed while another process is writing it.
                using (System.IO.FileStream str = System.IO.File.Open( m_tbFileName.Text,
                                                                       System.IO.FileMode.Open,
                                                                       System.IO.FileAccess.Read,
                                                                       System.IO.FileShare.ReadWrite ))
                {
                }
            }
            catch (Exception)
            {
                // Any exception is reported as a permission problem naming just the file, so
                // "C:\data\hosts.txt" shows "hosts.txt".
                ShowError( String.Format( Properties.DiscoveryRes.DontHavePermissionOpen,
                                          System.IO.Path.GetFileName( m_tbFileName.Text ) ) );
                return false;
            }
            return true;
        }

        private void ShowError( string errorMessage )
        {
            MessageBox.Show( errorMessage, ErrorMessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Error );
        }
    }
}
