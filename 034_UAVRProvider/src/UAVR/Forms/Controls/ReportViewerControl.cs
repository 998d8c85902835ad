using System;
using System.IO;
using System.Windows.Forms;

namespace EllaVan.UAVRProvider.Forms.Controls
{
    /// <summary>
    /// Shows an ad-hoc report file: the query it answers, the number of sessions, and the HTML page, whose video links
    /// play in the media player through the page's script handler.
    /// </summary>
    public class ReportViewerControl : UserControl
    {
        private readonly Label queryLabel;
        private readonly Button closeButton;
        private readonly WebBrowser browser;
        private readonly MediaPlayer mediaPlayer;

        public ReportViewerControl()
        {
            closeButton = new Button { Text = "Close", Name = "closeButton", Anchor = AnchorStyles.Top | AnchorStyles.Right, Width = 75 };
            queryLabel = new Label { Name = "queryLabel", AutoSize = false, Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            mediaPlayer = new MediaPlayer { Name = "mediaPlayer", Visible = false };
            browser = new WebBrowser { Name = "browser", Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right };
            browser.ObjectForScripting = new JavaScriptHandler(mediaPlayer);
            closeButton.Click += delegate { var handler = OnCloseButton; if (handler != null) handler(); };
            Controls.Add(queryLabel);
            Controls.Add(closeButton);
            Controls.Add(browser);
            Controls.Add(mediaPlayer);
            Resize += delegate { LayoutParts(); };
            LayoutParts();
        }

        public event MethodInvoker OnCloseButton;

        /// <summary>The report file shown.</summary>
        public string ReportFile { get; private set; }

        public string QueryText
        {
            get { return queryLabel.Text; }
        }

        private void LayoutParts()
        {
            closeButton.Location = new System.Drawing.Point(Math.Max(0, ClientSize.Width - closeButton.Width - 4), 4);
            queryLabel.SetBounds(4, 4, Math.Max(0, closeButton.Left - 8), 40);
            browser.SetBounds(4, 48, Math.Max(0, ClientSize.Width - 8), Math.Max(0, ClientSize.Height - 52));
        }

        public void LoadReport(string file, string query, int totalResults)
        {
            ReportFile = file;
            queryLabel.Text = string.Format("{0}{1}Sessions: {2}. Report: {3}", query, Environment.NewLine, totalResults, file);
            if (File.Exists(file))
                browser.Navigate(new Uri(Path.GetFullPath(file)));
        }
    }
}
