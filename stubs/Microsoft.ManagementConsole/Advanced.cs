// MMC 3.0 stand-in: the console's dialog service (Microsoft.ManagementConsole.Advanced).
using System;
using System.Windows.Forms;

namespace Microsoft.ManagementConsole.Advanced
{
    /// <summary>
    /// Shows dialogs and message boxes owned by the console window.
    /// </summary>
    public sealed class Console
    {
        internal Console()
        {
        }

        /// <summary>
        /// Answers message boxes instead of the user (set by ConsoleWindow.MessageBoxAnswer).
        /// </summary>
        internal static Func<MessageBoxParameters, DialogResult> MessageBoxAnswer;

        /// <summary>
        /// Runs dialogs instead of showing them modally (set by ConsoleWindow.DialogAnswer).
        /// </summary>
        internal static Func<Form, DialogResult> DialogAnswer;

        internal IWin32Window Owner { get; set; }

        public DialogResult ShowDialog(Form form)
        {
            if (DialogAnswer != null)
                return DialogAnswer(form);
            return form.ShowDialog(Owner);
        }

        public DialogResult ShowDialog(MessageBoxParameters parameters)
        {
            return Show(parameters, Owner);
        }

        internal static DialogResult Show(MessageBoxParameters parameters, IWin32Window owner)
        {
            if (MessageBoxAnswer != null)
                return MessageBoxAnswer(parameters);
            return MessageBox.Show(owner, parameters.Text, parameters.Caption, parameters.Buttons, parameters.Icon, parameters.DefaultButton);
        }
    }

    public sealed class MessageBoxParameters
    {
        public string Caption { get; set; }

        public string Text { get; set; }

        public MessageBoxButtons Buttons { get; set; }

        public MessageBoxIcon Icon { get; set; }

        public MessageBoxDefaultButton DefaultButton { get; set; }
    }
}
