using System.Windows.Forms;
using sessioninterfaces.ComputerCollectionTypes;

namespace sessioninterfaces.DiscoveryControls
{
    /// <summary>
    /// Base of the editor controls whose source checks itself: an invalid source is shown to the user in a message box.
    /// </summary>
    public abstract class SourceUserControl : UserControl, ISharedObjectSourceUserControl
    {
        private string caption = IPDSettings.MessageBoxCaption;

        public string ErrorMessageCaption
        {
            get { return caption; }
            set { caption = value; }
        }

        public abstract SharedObjectSource Source { get; }

        public bool ValidateSource()
        {
            string error;
            bool valid = Source.Validate(out error);
            if (!valid)
                MessageBox.Show(error, ErrorMessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return valid;
        }
    }
}
