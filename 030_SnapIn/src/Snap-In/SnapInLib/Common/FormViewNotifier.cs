using Microsoft.ManagementConsole;

namespace EllaVan.SnapInLib
{
    /// <summary>
    /// Lets a form view hear the notifications of the other nodes and views while it is subscribed
    /// (from OnShow to OnHide); the view's own notifications are not passed back to it.
    /// </summary>
    public class FormViewNotifier : IFormViewNotifier
    {
        private readonly FormView view;
        private readonly BaseScopeNode.NotifyEventHandler handler;
        private bool subscribed;

        public FormViewNotifier(FormView view, BaseScopeNode.NotifyEventHandler handler)
        {
            this.view = view;
            this.handler = handler;
        }

        public void Subscribe()
        {
            if (subscribed)
                return;
            BaseScopeNode.Notify += OnNotify;
            subscribed = true;
        }

        public void Unsubscribe()
        {
            BaseScopeNode.Notify -= OnNotify;
            subscribed = false;
        }

        private void OnNotify(object sender, NotifyEventArgs e)
        {
            if (sender != view)
                handler(sender, e);
        }
    }
}
