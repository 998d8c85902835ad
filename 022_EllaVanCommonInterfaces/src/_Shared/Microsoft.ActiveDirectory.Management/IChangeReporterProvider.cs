/*
 * Main provider contract, extending the license-info contract. Each per-instance operation takes a
 * client proxy: building wizard pages and the config string, reading and updating the schedule
 * task, updating and releasing. The session operations are creating a session provider, deleting a
 * session and creating a session report runner. Read-only members supply task description lines, a
 * task panel caption, form and view types, managed object type descriptors, and the session and
 * quick report controls.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EllaVanLib.TaskScheduler;
using EllaVanLib.WizardFramework;
using sessioninterfaces;


namespace EllaVan.ChangeReporterProviderInterfaces
{
    public interface IChangeReporterProvider : IChangeReporterProviderLicInfo
    {
        string[] ProviderTaskDescription { get; }

        List<WizardPage> WizardPages(
            WizardSheet wizard,
            IChangeReporterProviderClientProxy ClientProxy);

        string ProviderConfigStringRepresentation(
            IChangeReporterProviderClientProxy clientProxy);

        void UpdateScheduleTask(
            IChangeReporterProviderClientProxy clientProxy);

        void Update(
            IChangeReporterProviderClientProxy clientProxy,
            EventArgs e);

        void Release(
            IChangeReporterProviderClientProxy clientProxy);

        Task ScheduleTask(
            IChangeReporterProviderClientProxy clientProxy
            );

        IChangeReporterSessionProvider InitializeSessionProvider(
            IChangeReporterProviderClientProxy clientProxy);

        void DeleteSession(
            IChangeReporterProviderClientProxy clientProxy,
            IChangeReporterSession session);

        IChangeReporterSessionReportRunner InitializeSessionReportRunner(
            IChangeReporterProviderClientProxy clientProxy);

        string ProviderTaskPanelCaption { get; }

        Type FormType { get; }

        Type ViewType { get; }

        List<IManagedObjectTypeDescriptor> ManagedObjectTypeDescriptors { get; }

        UserControl SessionControl { get; }

        UserControl QuickReportControl { get; }
    }

}
