/*
 * Holds one alert recipient: an address string and an alert template of its own, created through
 * the template type's parameterless constructor. If creating the template throws, the error is
 * traced and the template keeps its default value, which is null for a reference type. The address
 * can also be read as a phone number. IsPhoneNumber matches the part after '@' against the values
 * of PhoneProviders.Providers, and EmailAsPhoneNumber keeps the part before it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using EllaVan.ChangeReporterRealTime.Forms;


namespace EllaVan.ChangeReporterRealTime
{
    [Serializable]
    public class RecipientConfiguration<AlertTemplateType>
        where AlertTemplateType : ICustomAlertTemplate
    {
        /// <summary>
        /// The parameterless constructor sets this to an empty string; the email constructors store
        /// the value as given, null included.
        /// </summary>
        string m_email;
        AlertTemplateType m_alertTemplate;

        public RecipientConfiguration()
        {
            m_email = string.Empty;
            try
            {
                m_alertTemplate = Activator.CreateInstance<AlertTemplateType>();
                return;
            }
            catch (Exception ex)
            {
                Trace.TraceError("Error occured: {0}. Using the default template.", ex.ToString());
                return;
            }
        }

        public RecipientConfiguration(string email)
        {
            m_email = email;
            try
            {
                m_alertTemplate = Activator.CreateInstance<AlertTemplateType>();
                return;
            }
            catch (Exception ex)
            {
                Trace.TraceError("Error occured: {0}. Using the default template.", ex.ToString());
                return;
            }
        }

        public RecipientConfiguration(string email, MessageFormat format)
            : this(email)
        {
            // The delivery type is set only when a template was created; if creation failed, the
            // format is dropped.
            if (m_alertTemplate != null)
                m_alertTemplate.DeliveryType = format;
        }

        public String Email
        {
            get { return m_email; }
            set { m_email = value; }
        }

        public String EmailAsPhoneNumber
        {
            get
            {
                // For 'abc@host' this returns 'abc'. With no '@', IndexOf returns -1 and Remove
                // throws ArgumentOutOfRangeException.
                return Email.Remove(Email.IndexOf("@"));
            }
        }

        public AlertTemplateType AlertTemplate
        {
            get { return m_alertTemplate; }
            set { m_alertTemplate = value; }
        }

        public bool IsPhoneNumber()
        {
            // For 'abc@Host', 'host' is looked up after lowercasing. With no '@', IndexOf gives
            // -1, nothing is removed, and the whole lowercased address is looked up.
            String serviceProvider = Email.Remove(0, Email.IndexOf("@") + 1);
            if (PhoneProviders.Providers.ContainsValue(serviceProvider.ToLower()))
            {
                return true;
            }
            return false;
        }
    }
}
