using System;

namespace EllaVan.SnapInLib
{
    /// <summary>
    /// Notify event arguments: what happened and its object.
    /// </summary>
    public class NotifyEventArgs : EventArgs
    {
        private ActionType m_action;
        private object m_tag;

        public ActionType Action
        {
            get { return m_action; }
            set { m_action = value; }
        }

        public object Tag
        {
            get { return m_tag; }
            set { m_tag = value; }
        }
    }
}
