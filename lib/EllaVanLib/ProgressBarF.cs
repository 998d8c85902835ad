using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace EllaVanLib
{
    /// <summary>A long job that a progress dialog runs and can cancel.</summary>
    public interface ILongTask
    {
        void CancelTask();
        void RunTask();
    }

    /// <summary>
    /// The progress dialog of a long job: Do runs the job on a worker thread and shows the dialog until Complete;
    /// ShowProgress and Complete may be called from any thread. Cancel sets doCancel and cancels the job.
    /// </summary>
    public class ProgressBarF : Form
    {
        public int max = 100;
        public int min;
        public int current;
        public string title = string.Empty;
        /// <summary>Set by a job exported to a file from a command line: the dialog is not shown then.</summary>
        public static bool ExportToSharedMemory_Progress;
        public volatile bool doCancel;
        private volatile bool completed;
        private ILongTask task;
        private readonly ProgressBar bar = new ProgressBar { Location = new Point(12, 36), Size = new Size(360, 20), Maximum = 100 };
        private readonly Label step = new Label { Location = new Point(12, 12), Size = new Size(360, 18) };
        private readonly Button cancel = new Button { Text = "Cancel", Location = new Point(297, 66), Size = new Size(75, 23) };

        public ProgressBarF()
        {
            Text = "Progress";
            ClientSize = new Size(384, 100);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = MinimizeBox = false;
            Controls.AddRange(new Control[] { step, bar, cancel });
            cancel.Click += (s, e) =>
            {
                doCancel = true;
                if (task != null)
                    task.CancelTask();
            };
        }

        public void ShowProgress(int value)
        {
            ShowProgress(value, null);
        }

        public void ShowProgress(int value, string text)
        {
            current = value;
            Post(() =>
            {
                bar.Maximum = max;
                bar.Value = Math.Max(0, Math.Min(max, value));
                if (text != null)
                    step.Text = text;
            });
        }

        public void ShowTitle(string text)
        {
            Post(() => Text = text);
        }

        public void Complete()
        {
            completed = true;
            Post(Close);
        }

        public void Do(ILongTask longTask)
        {
            task = longTask;
            Thread worker = new Thread(longTask.RunTask) { IsBackground = true };
            worker.Start();
            if (!completed)
                ShowDialog();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (completed)
                Close();
        }

        private void Post(Action action)
        {
            try
            {
                if (IsHandleCreated && !IsDisposed)
                    BeginInvoke(action);
            }
            catch (InvalidOperationException)
            {
            }
        }
    }
}
