using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EllaVanLib.BackgroundWork
{
    public delegate void BackgroundWorkerEventHandler<T>(IAsyncWorker<T> sender, BackgroundWorkerEventArg<T> e);

    /// <summary>Work that ends in success or failure.</summary>
    public interface IAsyncWorker<T>
    {
        event BackgroundWorkerEventHandler<T> SuccessEvent;

        event BackgroundWorkerEventHandler<T> FailedEvent;
    }

    /// <summary>
    /// Runs a piece of work on a worker thread. With ShowWaitProgress the caller waits behind a modal progress window
    /// until the work is done, and a failure nobody handles is thrown to the caller.
    /// </summary>
    public interface IBackgroundWorker<T> : IAsyncWorker<T>
    {
        void ShowWaitProgress(string title, string message, IWin32Window owner);

        void DoWork(Action<T> work, T argument);
    }

    public class BackgroundWorkerEventArg<T> : EventArgs
    {
        public BackgroundWorkerEventArg(T argument, Exception exception)
        {
            Argument = argument;
            Exception = exception;
        }

        public T Argument { get; private set; }

        /// <summary>What made the work fail; null when it succeeded.</summary>
        public Exception Exception { get; private set; }
    }

    public static class BackgroundWorkerCreator
    {
        public static IBackgroundWorker<T> Create<T>()
        {
            return new Worker<T>();
        }

        private sealed class Worker<T> : IBackgroundWorker<T>
        {
            private readonly BackgroundWorker worker = new BackgroundWorker();
            private Form progress;
            private IWin32Window owner;
            private Exception error;

            public event BackgroundWorkerEventHandler<T> SuccessEvent;

            public event BackgroundWorkerEventHandler<T> FailedEvent;

            public void ShowWaitProgress(string title, string message, IWin32Window owner)
            {
                this.owner = owner;
                progress = new Form { Text = title, FormBorderStyle = FormBorderStyle.FixedDialog, ControlBox = false, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(320, 70) };
                progress.Controls.Add(new Label { Text = message, Location = new Point(12, 12), Size = new Size(296, 20) });
                progress.Controls.Add(new ProgressBar { Style = ProgressBarStyle.Marquee, Location = new Point(12, 38), Size = new Size(296, 18) });
            }

            public void DoWork(Action<T> work, T argument)
            {
                worker.DoWork += (sender, e) => work(argument);
                worker.RunWorkerCompleted += (sender, e) =>
                {
                    error = e.Error;
                    if (progress != null)
                        progress.Close();
                    BackgroundWorkerEventHandler<T> handler = error == null ? SuccessEvent : FailedEvent;
                    if (handler != null)
                        handler(this, new BackgroundWorkerEventArg<T>(argument, error));
                };
                worker.RunWorkerAsync();
                if (progress == null)
                    return;
                progress.ShowDialog(owner);
                progress.Dispose();
                if (error != null && FailedEvent == null)
                    throw error;
            }
        }
    }
}
