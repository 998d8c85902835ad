// MMC 3.0 stand-in: the actions a scope node or a view offers in the actions pane.
using System;

namespace Microsoft.ManagementConsole
{
    public abstract class ActionsPaneItem
    {
        public object Tag { get; set; }
    }

    /// <summary>
    /// An action of the actions pane. When the user runs it, the console raises Triggered and then calls the
    /// OnAction of the node or view whose ActionsPaneItems hold it.
    /// </summary>
    public class Action : ActionsPaneItem
    {
        public delegate void ActionEventHandler(object sender, ActionEventArgs e);

        public event ActionEventHandler Triggered;

        public Action(string displayName, string description)
        {
            DisplayName = displayName;
            Description = description;
        }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        internal void Trigger()
        {
            ActionEventHandler handler = Triggered;
            if (handler != null)
                handler(this, new ActionEventArgs(this));
        }
    }

    public sealed class ActionEventArgs : EventArgs
    {
        private readonly Action action;

        internal ActionEventArgs(Action action)
        {
            this.action = action;
        }

        public Action Action
        {
            get { return action; }
        }
    }
}
