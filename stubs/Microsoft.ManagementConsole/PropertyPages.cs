// MMC 3.0 stand-in: property pages, which scope nodes add to the property sheet the console opens for them.
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Microsoft.ManagementConsole.Advanced;

namespace Microsoft.ManagementConsole
{
    /// <summary>
    /// A page of a property sheet: a title and a control. OK calls OnOK, Apply calls OnApply; a page that returns
    /// false keeps the sheet open.
    /// </summary>
    public class PropertyPage
    {
        private bool dirty;

        public string Title { get; set; }

        public Control Control { get; set; }

        /// <summary>
        /// Set when the page holds changes not applied yet; it enables the sheet's Apply button.
        /// </summary>
        public bool Dirty
        {
            get { return dirty; }
            set
            {
                dirty = value;
                if (ParentSheet != null)
                    ParentSheet.OnDirtyChanged();
            }
        }

        public PropertySheet ParentSheet { get; internal set; }

        protected virtual bool OnApply()
        {
            return true;
        }

        protected virtual bool OnOK()
        {
            return true;
        }

        internal bool DoApply()
        {
            return OnApply();
        }

        internal bool DoOK()
        {
            return OnOK();
        }
    }

    public sealed class PropertyPageCollection : Collection<PropertyPage>
    {
        internal PropertyPageCollection()
        {
        }
    }

    /// <summary>
    /// The property sheet that holds the pages; its window is the console's property sheet dialog.
    /// </summary>
    public sealed class PropertySheet
    {
        internal PropertySheet()
        {
        }

        internal IWin32Window Window { get; set; }

        internal event EventHandler DirtyChanged;

        public DialogResult ShowDialog(MessageBoxParameters parameters)
        {
            return Advanced.Console.Show(parameters, Window);
        }

        internal void OnDirtyChanged()
        {
            EventHandler handler = DirtyChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
