using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVanLib.TaskScheduler;
using EllaVanLib.WizardFramework;
using Microsoft.ManagementConsole;
using sessioninterfaces;

namespace EllaVan.ChangeReporterSnapIn.Tests
{
    /// <summary>
    /// The tests' provider, installed through a meta file of the test's console install: it watches "Test System"
    /// managed objects, keeps two gathering sessions, has the audit/monitoring/advanced panes and records what the console
    /// asks of it. What it answers about itself (has SQL reports, ...) is set by the test in Properties.
    /// </summary>
    public class TestProvider : IChangeReporterProviderInterfaces, IChangeReporterProvider, IChangeReporterProviderType, IChangeReporterProviderProperties, IProductVersion, IUBProviderInterfaces
    {
        public static readonly Guid TypeGuid = new Guid("0b7e1c52-6a3d-4f0e-9d21-5c8a4b7e3f61");
        public static readonly Dictionary<SupportedPropertiesType, object> Properties = new Dictionary<SupportedPropertiesType, object>();
        public static readonly List<string> Calls = new List<string>();
        public static readonly List<TestSession> Sessions = new List<TestSession>();

        public IChangeReporterProvider Provider { get { return this; } }
        public IChangeReporterProviderType ProviderType { get { return this; } }
        public string ProviderName { get { return GetType().Name; } }
        public string ProviderDescription { get { return "Audits the test system"; } }
        public virtual string ProviderDisplayName { get { return "Test Change Reporter"; } }
        public Icon ProviderIcon { get { return SystemIcons.Application; } }

        public string[] ProductCodes { get { return new[] { ProductCode }; } }
        public string ProductName { get { return "EllaVan " + ProviderDisplayName; } }
        public int DB_productCode { get { return 77; } }
        public string ProductCode { get { return "TCR"; } }
        public int DBversion { get { return 1; } }
        public object ExternalValue { get { return null; } }
        public string DBScriptName { get { return "tcr_db.sql"; } }
        public int MajorVersion { get { return 7; } }
        public int MinorVersion { get { return 1; } }
        public int EMCMajorVersion { get { return 7; } }
        public int EMCMinorVersion { get { return 0; } }

        public string[] ProviderTaskDescription { get { return new[] { "The first collection has not run yet.", "The baseline has been collected." }; } }
        public List<IManagedObjectTypeDescriptor> ManagedObjectTypeDescriptors
        {
            get { return new List<IManagedObjectTypeDescriptor> { new IManagedObjectTypeDescriptor(TypeGuid, "Test System", SystemIcons.Shield, "A system the test audits") }; }
        }
        public List<WizardPage> WizardPages(WizardSheet wizard, IChangeReporterProviderClientProxy clientProxy) { return new List<WizardPage>(); }
        public string ProviderConfigStringRepresentation(IChangeReporterProviderClientProxy clientProxy) { return string.Empty; }
        public void UpdateScheduleTask(IChangeReporterProviderClientProxy clientProxy) { Calls.Add(ProviderName + " UpdateScheduleTask " + ((ProviderReference)clientProxy).ManagedObjectName); }
        public void Update(IChangeReporterProviderClientProxy clientProxy, EventArgs e) { }
        public void Release(IChangeReporterProviderClientProxy clientProxy) { Calls.Add(ProviderName + " Release " + ((ProviderReference)clientProxy).ManagedObjectName); }
        public Task ScheduleTask(IChangeReporterProviderClientProxy clientProxy) { return null; }
        public IChangeReporterSessionProvider InitializeSessionProvider(IChangeReporterProviderClientProxy clientProxy) { return new TestSessionProvider(); }
        public void DeleteSession(IChangeReporterProviderClientProxy clientProxy, IChangeReporterSession session)
        {
            Sessions.Remove((TestSession)session);
            Calls.Add(ProviderName + " DeleteSession " + session.Name);
        }
        public IChangeReporterSessionReportRunner InitializeSessionReportRunner(IChangeReporterProviderClientProxy clientProxy) { throw new NotSupportedException(); }
        public string ProviderTaskPanelCaption { get { return ProviderDisplayName; } }
        public Type FormType { get { return typeof(TestPane); } }
        public Type ViewType { get { return typeof(FormView); } }
        public UserControl SessionControl { get { return new TestPane(); } }
        public UserControl QuickReportControl { get { return new TestPane(); } }
        public UserControl AuditControl { get { return new TestPane { Text = "audit" }; } }
        public UserControl MonitorControl { get { return new TestPane { Text = "monitor" }; } }
        public UserControl AdvancedControl { get { return new TestPane { Text = "advanced" }; } }

        public bool TryGetPropertyValue<T>(SupportedPropertiesType property, out T value)
        {
            object answer;
            bool answered = Properties.TryGetValue(property, out answer);
            value = answered ? (T)answer : default(T);
            return answered;
        }

        public bool TryExecuteCommand<T>(SupportedCommandsType type, T parameters) where T : ICommandInputParameter
        {
            ReadProviderConsoleAuditInfoParameter auditInfo = (object)parameters as ReadProviderConsoleAuditInfoParameter;
            if (auditInfo != null)
                auditInfo.AuditStatus = ReadProviderConsoleAuditInfoParameter.ConsoleAuditStatus.On;
            Calls.Add(ProviderName + " " + type);
            return true;
        }
    }

    /// <summary>A second provider of the same managed object type.</summary>
    public class SecondTestProvider : TestProvider
    {
        public override string ProviderDisplayName { get { return "Second Change Reporter"; } }
    }

    /// <summary>The control of each of the provider's panes: it records how the console set it up.</summary>
    public class TestPane : UserControl, ISessionControl, IQuickReportControl, IUBControls
    {
        public ProviderReference ProviderReference { get; private set; }
        public IChangeReporterSession Session { get; private set; }
        public IChangeReporterSession PreviousSession { get; private set; }

        public void Initialize(ProviderReference providerReference, IChangeReporterSession session, IChangeReporterSession prevSession)
        {
            ProviderReference = providerReference;
            Session = session;
            PreviousSession = prevSession;
        }

        public void Initialize(ProviderReference providerReference) { ProviderReference = providerReference; }
        public void InitializeSize(object sender) { }
        public void ResizeControl(object sender, EventArgs e) { }
    }

    public class TestSessionProvider : IChangeReporterSessionProvider
    {
        public void Initialize(string repositoryPath, string managedObject, eSessionProvider provider) { }
        public void DeleteSession(string repositoryPath, string managedObject, IChangeReporterSession session) { }
        public List<IChangeReporterSession> Sessions { get { return TestProvider.Sessions.ConvertAll(session => (IChangeReporterSession)session); } }
        public ProviderInitStatus Status { get { return default(ProviderInitStatus); } }
    }

    public class TestSession : IChangeReporterSession
    {
        public TestSession(string name, DateTime generated, SessionStatus status)
        {
            Name = name;
            DateTimeGenerated = generated;
            Status = status;
        }

        public string Name { get; private set; }
        public eSessionProvider Provider { get { return eSessionProvider.none; } }
        public string Description { get { return Name; } }
        public SessionStatus Status { get; set; }
        public string ErrorText { get { return string.Empty; } }
        public string ManagedObjectType { get { return "Test System"; } }
        public DateTime DateTimeGenerated { get; private set; }
        public ProviderParameterStyle ParameterStyle { get { return default(ProviderParameterStyle); } }
        public object ProviderInnerObject { get; set; }
    }
}
