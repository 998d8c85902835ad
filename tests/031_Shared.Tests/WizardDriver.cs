using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using EllaVanLib.WizardFramework;
using Microsoft.Win32;
using sessioninterfaces.Tests;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EllaVan.SqlWizard.Tests
{
    /// <summary>
    /// Opens a wizard the way its caller does (a modal dialog), runs a script on it once it is shown, as a user
    /// would (typing into its fields, clicking its buttons), and answers the message boxes it shows.
    /// </summary>
    internal static class WizardDriver
    {
        /// <summary>Runs open() and the script; returns the texts of the message boxes shown meanwhile.</summary>
        public static List<string> Drive(Action open, Action<WizardSheet> script)
        {
            DialogWatcher watcher = new DialogWatcher();
            Exception failure = null;
            watcher.Run(open, form =>
            {
                WizardSheet sheet = form as WizardSheet;
                if (sheet == null)
                    return;
                System.Windows.Forms.Timer start = new System.Windows.Forms.Timer { Interval = 10 };
                start.Tick += (s, e) =>
                {
                    start.Stop();
                    try
                    {
                        script(sheet);
                    }
                    catch (Exception ex)
                    {
                        failure = ex;
                        sheet.Enabled = true;
                        sheet.Close();
                    }
                };
                start.Start();
            });
            if (failure != null)
                ExceptionDispatchInfo.Capture(failure).Throw();
            return watcher.Messages;
        }

        public static void Click(WizardSheet sheet, string buttonText)
        {
            Button button = All(sheet).OfType<Button>().First(b => b.Text == buttonText);
            Assert.True(button.Enabled, buttonText + " is enabled");
            button.PerformClick();
        }

        public static bool IsEnabled(WizardSheet sheet, string buttonText)
        {
            return All(sheet).OfType<Button>().First(b => b.Text == buttonText).Enabled;
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>Lets the wizard's own threads and workers finish their step.</summary>
        public static void WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(60), "the wizard moved on in time");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        private static IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child))
                    yield return grandChild;
            }
        }
    }

    /// <summary>A product registry id of its own for one test, and its settings removed afterwards.</summary>
    internal sealed class TestProduct : IDisposable
    {
        public readonly string Id = "SqlWizard Test " + Guid.NewGuid().ToString("N");

        public void Dispose()
        {
            foreach (string root in new[] { @"Software\EllaVan\", @"Software\Wow6432Node\EllaVan\" })
                Registry.LocalMachine.DeleteSubKeyTree(root + Id, false);
        }
    }
}
