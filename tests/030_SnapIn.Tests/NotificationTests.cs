using System;
using System.Collections.Generic;
using EllaVan.SnapInLib.Forms;
using Xunit;

namespace EllaVan.SnapInLib.Tests
{
    public class NotificationTests
    {
        /// <summary>
        /// A node that listens to the others' notifications, as the console's provider and folder nodes do.
        /// </summary>
        private sealed class ListeningNode : BaseScopeNode
        {
            public readonly List<string> Heard = new List<string>();

            public ListeningNode(string name)
                : base(true)
            {
                DisplayName = name;
                BaseScopeNode.Notify += OnNotify;
            }

            public void OnNotify(object sender, NotifyEventArgs e)
            {
                Heard.Add(((BaseScopeNode)sender).DisplayName + " " + e.Action + " " + e.Tag);
            }
        }

        private static NotifyEventArgs Args(ActionType action, object tag)
        {
            NotifyEventArgs args = new NotifyEventArgs();
            args.Action = action;
            args.Tag = tag;
            return args;
        }

        [Fact]
        public void NotificationsReachEverySubscribedNodeUntilItUnsubscribes()
        {
            ListeningNode provider = new ListeningNode("Provider");
            ListeningNode folder = new ListeningNode("Folder");
            try
            {
                folder.NotifyNodes(folder, Args(ActionType.Rename, "Servers"));
                BaseScopeNode.Notify -= provider.OnNotify;
                folder.NotifyFormViews(folder, Args(ActionType.Refresh, null));

                Assert.Equal(new[] { "Folder Rename Servers" }, provider.Heard);
                Assert.Equal(new[] { "Folder Rename Servers", "Folder Refresh " }, folder.Heard);
            }
            finally
            {
                BaseScopeNode.Notify -= provider.OnNotify;
                BaseScopeNode.Notify -= folder.OnNotify;
            }
        }

        [Fact]
        public void FormViewHearsOtherSendersOnlyWhileSubscribed()
        {
            BaseFormView view = new BaseFormView();
            BaseScopeNode node = new BaseScopeNode(true);
            List<ActionType> heard = new List<ActionType>();
            FormViewNotifier notifier = new FormViewNotifier(view, (sender, e) => heard.Add(e.Action));

            node.NotifyNodes(node, Args(ActionType.Localize, null));
            notifier.Subscribe();
            notifier.Subscribe();
            node.NotifyNodes(node, Args(ActionType.NodeSelect, null));
            node.NotifyNodes(view, Args(ActionType.MakeDeActive, view));
            notifier.Unsubscribe();
            node.NotifyNodes(node, Args(ActionType.MakeActive, null));

            Assert.Equal(new[] { ActionType.NodeSelect }, heard.ToArray());
        }
    }
}
