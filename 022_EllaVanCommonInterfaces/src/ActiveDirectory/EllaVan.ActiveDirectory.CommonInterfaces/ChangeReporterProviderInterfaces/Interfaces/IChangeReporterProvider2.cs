/*
 * Second-generation provider contract that adds to the snap-in node export contract an Update call
 * taking the client proxy, a sender and event arguments.
 */
using System;
using System.Windows.Forms;
using EllaVanLib.TaskScheduler;
using EllaVanLib.WizardFramework;


namespace EllaVan.ChangeReporterProviderInterfaces
{
    public interface IChangeReporterProvider2 : 
        IChangeReporterProviderNodeExporter
    {
        void Update(
            IChangeReporterProviderClientProxy2 clientProxy,
            Object sender,
            EventArgs args);
    }
}
