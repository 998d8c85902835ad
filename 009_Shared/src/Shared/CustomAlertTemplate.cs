/*
 * Holds an alert's subject and body text; both start as defaults read from the resources, so a
 * template nobody edits returns those texts.
 */
using System;

namespace ELMLib
{
    [Serializable]
    public class CustomAlertTemplate
    {
        public static readonly string DefaultSubject = Properties.Resources.DefaultAlertSubject;

        public static readonly string DefaultBody = Properties.Resources.DefaultAlertBody;

        /// <summary>
        /// Each new instance copies the static defaults, which are read from resources once when
        /// the type first initializes.
        /// </summary>
        private string _body = DefaultBody;

        private string _subject = DefaultSubject;

        public CustomAlertTemplate()
        {
        }

        public string Subject
        {
            get { return _subject; }
            set { _subject = value; }
        }

        public string Body
        {
            get { return _body; }
            set { _body = value; }
        }
    }
}
