using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ChangeReporterSnapIn.Tests;
using EllaVan.ManagedObjectTypes;
using EllaVanLib.WizardFramework;
using sessioninterfaces.ComputerCollectionTypes;

namespace EllaVan.ComputerCollectionCRProviderType.Tests
{
    /// <summary>
    /// A provider that audits Computer Collection objects and hands on the Computer Collection type, as 034's UAVR
    /// provider does: it audits the sources of computers.
    /// </summary>
    public class CollectionProvider : TestProvider, IChangeReporterProvider, IChangeReporterProviderInterfaces2
    {
        private readonly ComputerCollectionProvider computerCollection = new ComputerCollectionProvider();

        public new List<IManagedObjectTypeDescriptor> ManagedObjectTypeDescriptors
        {
            get { return new List<IManagedObjectTypeDescriptor> { new IManagedObjectTypeDescriptor(ManagedObjectGUID.ComputerCollectionGuid, "Computer Collection", SharedRecources.ComputerCollectionIcon, SharedRecources.ComputerCollectionDescription) }; }
        }

        public virtual IChangeReporterProvider2 Provider2 { get { return computerCollection; } }
        IChangeReporterProvider2 IChangeReporterProviderInterfaces2.Provider { get { return Provider2; } }
        IChangeReporterProviderType2 IChangeReporterProviderInterfaces2.ProviderType { get { return computerCollection; } }
    }

    /// <summary>A second provider of Computer Collection objects that audits file shares and file servers only.</summary>
    public class FileServerProvider : CollectionProvider
    {
        public override IChangeReporterProvider2 Provider2 { get { return new Supported(); } }

        private class Supported : ComputerCollectionProvider, ISupportedRenviDex
        {
            public IEnumerable<SharedObjectSourceType> RenviDex()
            {
                return new[] { new SharedObjectSourceType(typeof(WindowsFileShareSource)), new SharedObjectSourceType(typeof(WindowsFileServerSource)) };
            }
        }
    }

    /// <summary>
    /// The console install; closing it leaves the collection's node first, so that the pane stops polling its
    /// providers before the install goes.
    /// </summary>
    internal sealed class CollectionConsole : IDisposable
    {
        public readonly ConsoleInstall Install;

        public CollectionConsole(ConsoleInstall install)
        {
            Install = install;
        }

        public void Dispose()
        {
            if (Install.Window != null)
                Install.Window.SelectNode(ConsoleInstall.Root);
            ConsoleInstall.Pump();
            Install.Dispose();
        }
    }

    internal static class Collections
    {
        public const string Lab = ConsoleInstall.Root + "/Managed Objects/lab";

        /// <summary>The console with the providers installed and the Computer Collection "lab" that they watch.</summary>
        public static CollectionConsole Install(params Type[] providers)
        {
            ConsoleInstall install = new ConsoleInstall();
            int order = 60;
            foreach (Type provider in providers)
                File.WriteAllText(Path.Combine(install.Folder, "Providers", provider.Name + ".xml"),
                    "<Provider><ProviderName>" + provider.Name + "</ProviderName><ProviderType>" + provider.FullName + "</ProviderType>" +
                    "<AssemblyName>026_ComputerCollection.Tests</AssemblyName><AssemblyPath>026_ComputerCollection.Tests.dll</AssemblyPath>" +
                    "<ProviderDisplayName>" + provider.Name + "</ProviderDisplayName><ProviderOrder>" + order++ + "</ProviderOrder>" +
                    "<RegistryName>Snap-In Test Provider</RegistryName></Provider>");
            install.Configure(configurator =>
            {
                ManagedObject managedObject = new ManagedObject { Name = ManagedObjectNameConvertor.InternalName("lab"), TypeGUID = ManagedObjectGUID.ComputerCollectionGuid.ToString(), TypeName = "Computer Collection" };
                foreach (Type provider in providers)
                    managedObject.ProviderReferences.Add(new ProviderReference { ProviderName = provider.Name, ManagedObjectName = managedObject.Name, ManagedObject = managedObject });
                configurator.Configuration.ConfigurationRoot.ManagedObjects.Add(managedObject);
            });
            return new CollectionConsole(install);
        }

        /// <summary>Opens the console on the collection: its Scope tab, as the managed object's pane shows it.</summary>
        public static ComputerCollectionUserControl ScopeTab(CollectionConsole console)
        {
            ConsoleInstall install = console.Install;
            install.Open();
            Control pane = install.Pane<Control>(Lab);
            ComputerCollectionUserControl scopeTab = ConsoleInstall.Descendants(pane).OfType<ComputerCollectionUserControl>().Single();
            TabPage page = (TabPage)scopeTab.Parent;
            ((TabControl)page.Parent).SelectedTab = page;
            ConsoleInstall.Pump();
            return scopeTab;
        }

        public static string[][] Rows(ListView list)
        {
            return list.Items.Cast<ListViewItem>().Select(item => item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(sub => sub.Text).ToArray()).ToArray();
        }

        public static ComputerCollectionConfiguration Scope(string xml)
        {
            ComputerCollectionConfigurator configurator = new ComputerCollectionConfigurator();
            configurator.Load(xml);
            return configurator.Configuration;
        }

        /// <summary>Runs the action (which opens a modal window) and handles each window it opens in turn.</summary>
        public static List<string> WithDialogs(Action action, params Action<Form>[] dialogs)
        {
            int next = 0;
            Exception failure = null;
            using (Modals modals = new Modals(form =>
            {
                try
                {
                    dialogs[next++](form);
                }
                catch (Exception exception)
                {
                    failure = exception;
                    form.Close();
                }
            }))
            {
                action();
                if (failure != null)
                    throw new Exception("In a window: " + failure.Message, failure);
                Assert(next == dialogs.Length, "windows handled: " + next);
                return modals.Messages;
            }
        }

        private static void Assert(bool condition, string message)
        {
            if (!condition)
                throw new Xunit.Sdk.XunitException(message);
        }

        public static void Next(WizardSheet wizard)
        {
            ConsoleInstall.Click(ConsoleInstall.Find<Button>(wizard, "_btnNext"));
        }

        public static void Finish(WizardSheet wizard)
        {
            ConsoleInstall.Click(ConsoleInstall.Find<Button>(wizard, "_btnFinish"));
        }

        /// <summary>Chooses the platform on the wizard's first page and moves on.</summary>
        public static void Platform(WizardSheet wizard, int id)
        {
            ListView types = ConsoleInstall.Find<ListView>(wizard, "lstTypes");
            types.Items.Cast<ListViewItem>().Single(item => ((Platform)item.Tag).ID == id).Selected = true;
            Next(wizard);
        }

        public static void Type(Control page, string name, string text)
        {
            ConsoleInstall.Descendants(page).OfType<TextBox>().First(box => box.Name == name).Text = text;
        }
    }
}
