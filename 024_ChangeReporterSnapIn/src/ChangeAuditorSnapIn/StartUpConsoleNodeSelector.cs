/*
 * Defers selecting a scope node in the management console until a view of a given type reports
 * that it has been selected. SelectNode stores the target node and the view type, then subscribes
 * to the static BaseScopeNode.Notify event. The first matching notification unsubscribes the
 * handler, raises BeforeSelectedNodeEvent, selects the node in that view and raises
 * AfterSelectedNodeEvent.
 */
using System;
using Microsoft.ManagementConsole;
using EllaVan.SnapInLib;

namespace EllaVan.ChangeReporterSnapIn
{
    public class StartUpConsoleNodeSelector
    {
        #region Properties and variables

        private ScopeNode NodeForSelection
        {
            get { return MemberNodeForSelection; }
        }
        private ScopeNode MemberNodeForSelection;

        /// <summary>
        /// Compared with the sender's exact runtime type, so a view of a class derived from this
        /// type does not match.
        /// </summary>
        private Type ViewTypeForSelection
        {
            get { return MemberViewTypeForSelection; }
        }
        private Type MemberViewTypeForSelection;


        private ScopeNode NodeToSelect
        {
            get { return MemberSelectNode; }
        }
        private ScopeNode MemberSelectNode;

        #endregion
        //**********************************************

        #region Event memebrs

        public delegate void SelectedNodeFunc(ScopeNode selectNode, View view);

        /// <summary>
        /// Raised just before the view selects the node; handlers receive the node and the view.
        /// </summary>
        public event SelectedNodeFunc BeforeSelectedNodeEvent;

        public event SelectedNodeFunc AfterSelectedNodeEvent;

        #endregion
        //**********************************************

        public void SelectNode(ScopeNode parentNode, Type parentNodeViewType, ScopeNode selectNode)
        {
            // All three fields are set before subscribing, because the handler reads them when a
            // notification arrives.
            SetNodeForSelection(parentNode);
            SetViewTypeForSelection(parentNodeViewType);
            SetSelectNode(selectNode);
            RegisterNotifyHandler();
        }

        #region private members

        private void RegisterNotifyHandler()
        {
            // The event is static, so this subscription keeps the instance reachable until a
            // matching view notification removes it.
            BaseScopeNode.Notify += new BaseScopeNode.NotifyEventHandler(NotifyHandler);
        }

        private void UnregisterNotifyHandler()
        {
            BaseScopeNode.Notify -= new BaseScopeNode.NotifyEventHandler(NotifyHandler);
        }

        private void SelectNodeAsync(View view, ScopeNode selectNode)
        {
            CallBeforeSelectedNode(BeforeSelectedNodeEvent, view, selectNode);
            view.SelectScopeNode(selectNode);
            CallBeforeSelectedNode(AfterSelectedNodeEvent, view, selectNode);
        }

        /// <summary>
        /// Invokes the given delegate only when it has subscribers; used for both the before and
        /// after events.
        /// </summary>
        private void CallBeforeSelectedNode(SelectedNodeFunc selectedNode, View view, ScopeNode scopeNode)
        {
            if (selectedNode != null)
            {
                selectedNode(scopeNode, view);
            }
        }



        private void NotifyHandler(object sender, NotifyEventArgs args)
        {
            // Other notification actions and views of other types are ignored, and the handler
            // stays subscribed for them.
            if (args.Action == ActionType.ActionViewSelect && sender.GetType() == ViewTypeForSelection)
            {
                View view = sender as View;
                // A sender of the matching type that is not a View throws ArgumentException before
                // unsubscribing, so the handler remains registered.
                if (view == null)
                {
                    throw new System.ArgumentException();
                }
                // Unsubscribing before selecting makes the selection happen once; later
                // view-select notifications are no longer handled here.
                UnregisterNotifyHandler();
                SelectNodeAsync(view, NodeToSelect);
            }
        }

        #endregion


        #region Properties' gets and sets

        private void SetNodeForSelection(ScopeNode selectNode)
        {
            this.MemberNodeForSelection = selectNode;
        }

        private void SetViewTypeForSelection(Type viewTypeForSelection)
        {
            this.MemberViewTypeForSelection = viewTypeForSelection;
        }

        private void SetSelectNode(ScopeNode selectNode)
        {
            this.MemberSelectNode = selectNode;
        }




        #endregion
    }
}
