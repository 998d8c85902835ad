/*
 * Pairs an action kind with an untyped payload in event arguments, so handlers learn what happened
 * and get related data.
 */
using System;

namespace EllaVan.ChangeReporterSnapIn
{
    public enum ActionType
    {
        Default,
        AddSession,
        DeleteSession,
  
    }

    /// <summary>
    /// Notify event arguments class. 
    /// </summary>
    public class NotifyEventArgs : EventArgs
    {
        /// <summary>
        /// Starts as Default, the enum's zero value, until a raiser sets Action.
        /// </summary>
        private ActionType m_action;
        private object m_tag;

        public ActionType Action
        {
            get
            {
                return this.m_action;
            }

            set
            {
                m_action = value;
            }
        }

        /// <summary>
        /// Typed as object, so handlers must cast it to whatever the raiser stored.
        /// </summary>
        public object Tag
        {
            get
            {
                return this.m_tag;
            }

            set
            {
                m_tag = value;
            }
        }

    }

}
