using System;
using Microsoft.ManagementConsole;

namespace EllaVan.SnapInLib
{
    public delegate void NodeEventHandler(object sender, NodeEventArgs e);

    /// <summary>
    /// Arguments of an event about a scope node.
    /// </summary>
    public class NodeEventArgs : EventArgs
    {
        private readonly ScopeNode node;

        /// <summary>
        /// The node is fixed at construction. Node returns whatever was passed, including null.
        /// </summary>
        public NodeEventArgs(ScopeNode node)
        {
            this.node = node;
        }

        public ScopeNode Node
        {
            get { return node; }
        }
    }
}
