using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace sessioninterfaces.Tests
{
    /// <summary>
    /// Runs a UI action and answers the modal dialogs it opens: message boxes are recorded (their text) and closed,
    /// other forms are passed to a handler each time they are shown.
    /// </summary>
    internal class DialogWatcher
    {
        public readonly List<string> Messages = new List<string>();

        public void Run(Action action, Action<Form> onForm)
        {
            HashSet<Form> known = new HashSet<Form>();
            foreach (Form f in Application.OpenForms)
                known.Add(f);
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                List<Form> open = new List<Form>(EnumerateForms());
                known.RemoveWhere(f => !f.Visible || !open.Contains(f));
                foreach (Form form in open)
                {
                    if (known.Contains(form) || !form.Visible)
                        continue;
                    known.Add(form);
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    if (text != null)
                    {
                        Messages.Add((string)text.GetValue(form));
                        form.Close();
                    }
                    else
                        onForm(form);
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
        }

        private static IEnumerable<Form> EnumerateForms()
        {
            foreach (Form f in Application.OpenForms)
                yield return f;
        }
    }
}
