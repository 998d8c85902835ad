using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.Tests;
using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Host;
using Microsoft.Win32;
using Xunit;

// MMC hosts one snap-in at a time, and the console's nodes and views talk through static events.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EllaVan.ChangeReporterSnapIn.Tests
{
    /// <summary>
    /// The console installed in a temporary folder (its product key points there, the fresh-install configuration file
    /// is in place) with the providers the test adds, and the console window opened on it.
    /// </summary>
    internal sealed class ConsoleInstall : ProductInstall
    {
        public const string ConsoleKey = @"SOFTWARE\EllaVan\Management Console";
        public const string ProviderProductKey = @"SOFTWARE\EllaVan\Snap-In Test Provider";
        public const string Root = "EllaVan Management Console";
        public readonly List<Form> Dialogs = new List<Form>();
        public ConsoleWindow Window;

        public string ConfigFile
        {
            get { return Path.Combine(Folder, "ChangeReporterConfiguration.xml"); }
        }

        public ConsoleInstall() : base(ConsoleKey, "emc")
        {
            Directory.CreateDirectory(Path.Combine(Folder, "Providers"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ChangeReporterConfiguration.xml"), ConfigFile);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ProviderProductKey))
                key.SetValue("InstallPath", AppDomain.CurrentDomain.BaseDirectory);
            TestProvider.Properties.Clear();
            TestProvider.Calls.Clear();
            TestProvider.Sessions.Clear();
        }

        /// <summary>Installs a provider of this assembly: its meta file in the console's provider folder.</summary>
        public void AddProvider(Type type, int order)
        {
            File.WriteAllText(Path.Combine(Folder, "Providers", type.Name + ".xml"),
                "<Provider><ProviderName>" + type.Name + "</ProviderName><ProviderType>" + type.FullName + "</ProviderType>" +
                "<AssemblyName>" + type.Assembly.GetName().Name + "</AssemblyName><AssemblyPath>" + type.Assembly.GetName().Name + ".dll</AssemblyPath>" +
                "<ProviderDisplayName>" + type.Name + "</ProviderDisplayName><ProviderOrder>" + order + "</ProviderOrder>" +
                "<RegistryName>Snap-In Test Provider</RegistryName></Provider>");
        }

        /// <summary>Changes the stored configuration before the console opens.</summary>
        public void Configure(Action<ChangeReporterConfigurator.ChangeReporterConfigurator> change)
        {
            ChangeReporterConfigurator.ChangeReporterConfigurator configurator = Load();
            change(configurator);
            configurator.Save();
        }

        /// <summary>The configuration the console has saved (read from its file, leaving the console's loaded one alone).</summary>
        public ChangeReporterConfiguration Saved()
        {
            using (FileStream stream = File.OpenRead(ConfigFile))
                return (ChangeReporterConfiguration)new System.Xml.Serialization.XmlSerializer(typeof(ChangeReporterConfiguration)).Deserialize(stream);
        }

        public ChangeReporterConfigurator.ChangeReporterConfigurator Load()
        {
            ChangeReporterConfigurator.ChangeReporterConfigurator configurator = new ChangeReporterConfigurator.ChangeReporterConfigurator();
            configurator.Load();
            return configurator;
        }

        /// <summary>A managed object of the test system type, in the root folder, watched by the given providers.</summary>
        public static ManagedObject AddManagedObject(ChangeReporterConfigurator.ChangeReporterConfigurator configurator, string displayName, params Type[] providers)
        {
            ManagedObject managedObject = new ManagedObject { Name = ManagedObjectNameConvertor.InternalName(displayName), TypeGUID = TestProvider.TypeGuid.ToString(), TypeName = "Test System" };
            foreach (Type provider in providers)
                managedObject.ProviderReferences.Add(new ProviderReference { ProviderName = provider.Name, ManagedObjectName = managedObject.Name, ManagedObject = managedObject });
            configurator.Configuration.ConfigurationRoot.ManagedObjects.Add(managedObject);
            return managedObject;
        }

        /// <summary>
        /// Opens the console as mmc.exe does and selects its root: the dialogs the console shows are recorded and closed
        /// (by the answer, when given).
        /// </summary>
        public ConsoleWindow Open(Func<Form, DialogResult> answer = null)
        {
            Window = new ConsoleWindow(new global::ChangeReporterSnapIn());
            Window.DialogAnswer = form =>
            {
                Dialogs.Add(form);
                return answer != null ? answer(form) : DialogResult.OK;
            };
            Window.Show();
            Window.SelectNode(Root);
            Pump();
            return Window;
        }

        /// <summary>Lets the console handle what was posted to it (selections the nodes asked for, ...).</summary>
        public static void Pump()
        {
            for (int i = 0; i < 20; i++)
                Application.DoEvents();
        }

        public T Pane<T>(string path) where T : Control
        {
            Window.SelectNode(path);
            Pump();
            return (T)((FormView)Window.CurrentView).Control;
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        public static IEnumerable<Control> Descendants(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Descendants(child)));
        }

        /// <summary>A control of a pane, by the pane's field.</summary>
        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        public static void ClickLink(LinkLabel link)
        {
            typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
        }

        /// <summary>Raises a control's event as a user's click does.</summary>
        public static void Click(Control control)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
        }

        /// <summary>Saves a picture of the screen (Xvfb) as name.png in the folder SNAPIN_SCREENSHOTS names, if set.</summary>
        public static void Screenshot(string name)
        {
            string folder = Environment.GetEnvironmentVariable("SNAPIN_SCREENSHOTS");
            if (string.IsNullOrEmpty(folder))
                return;
            Pump();
            using (Process import = Process.Start("import", "-window root \"" + Path.Combine(folder, name + ".png") + "\""))
                import.WaitForExit();
        }

        public override void Dispose()
        {
            if (Window != null)
                Window.Close();
            Registry.LocalMachine.DeleteSubKeyTree(ProviderProductKey, false);
            base.Dispose();
        }
    }

    /// <summary>
    /// Answers the windows the snap-in opens modally by itself (message boxes, its own dialogs) while the test runs: the
    /// text of each message box is recorded, the box answered with Answer; other dialogs go to the handler.
    /// </summary>
    internal sealed class Modals : IDisposable
    {
        private readonly Timer timer = new Timer { Interval = 50 };
        private readonly HashSet<Form> seen = new HashSet<Form>();
        public readonly List<string> Messages = new List<string>();
        public DialogResult Answer = DialogResult.OK;

        public Modals(Action<Form> dialog = null)
        {
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(form => form.Visible && form.Modal && seen.Add(form)).ToList())
                {
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    if (text != null)
                    {
                        Messages.Add((string)text.GetValue(form));
                        form.DialogResult = Answer;
                    }
                    else if (dialog != null)
                        form.BeginInvoke((MethodInvoker)(() => dialog(form)));
                }
            };
            timer.Start();
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
