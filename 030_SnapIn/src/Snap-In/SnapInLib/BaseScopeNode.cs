using System;
using System.Drawing;
using Microsoft.ManagementConsole;

namespace EllaVan.SnapInLib
{
    /// <summary>
    /// Base of the snap-in's scope nodes: adds its icons to the snap-in's image list and passes notifications
    /// between the nodes and views of the console.
    /// </summary>
    public class BaseScopeNode : ScopeNode
    {
        /// <summary>
        /// Handler of a notification: the sender is the node or view that sent it.
        /// </summary>
        public delegate void NotifyEventHandler(object sender, NotifyEventArgs e);

        /// <summary>
        /// Raised for every notification sent by any node or view; nodes and views subscribe to hear the others.
        /// </summary>
        public static event NotifyEventHandler Notify;

        public BaseScopeNode(bool hideExpandIcon)
            : base(hideExpandIcon)
        {
        }

        public BaseScopeNode(Guid nodeType, bool hideExpandIcon)
            : base(nodeType, hideExpandIcon)
        {
        }

        /// <summary>
        /// Sends a notification to all subscribed nodes and views.
        /// </summary>
        /// <param name="sender">the node or view the notification comes from</param>
        /// <param name="e">what happened</param>
        public void NotifyNodes(object sender, NotifyEventArgs e)
        {
            NotifyEventHandler handler = Notify;
            if (handler != null)
                handler(sender, e);
        }

        /// <summary>
        /// Sends a notification of this node's change to the form views (and the other subscribers).
        /// </summary>
        public void NotifyFormViews(object sender, NotifyEventArgs e)
        {
            NotifyNodes(sender, e);
        }

        /// <summary>
        /// Adds an icon to the snap-in's small images and shows it as the node's image
        /// (selected = true: as the image of the selected node).
        /// </summary>
        /// <returns>index of the icon in the snap-in's small images</returns>
        public int AddSmallIcon(Icon icon, bool selected)
        {
            SnapIn.SmallImages.Add(icon);
            int index = SnapIn.SmallImages.Count - 1;
            if (selected)
                SelectedImageIndex = index;
            else
                ImageIndex = index;
            return index;
        }
    }
}
