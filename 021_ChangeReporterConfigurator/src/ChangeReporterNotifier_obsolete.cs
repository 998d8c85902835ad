/*
 * Relays update notifications: NotifyProviders raises the static Notify event with the caller's
 * sender and UpdateEventArgs, so handlers subscribed through any instance all receive them.
 */
using System;
using EllaVanLib;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace EllaVan.ChangeReporterConfigurator
{
    [Obsolete("This class is obsolete.")]
    public class ChangeReporterNotifier
    {
        public delegate void NotifyEventHandler(object sender, UpdateEventArgs e);
        public static event NotifyEventHandler Notify;

        public ChangeReporterNotifier()
        {
        }

        public void NotifyProviders(object sender, UpdateEventArgs e)
        {
            // With no subscribers Notify is null, and the check turns the call into a no-op.
            if (Notify != null)
            {
                Notify(sender, e);
            }
        }
    }
}
