using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Configuration;

namespace EllaVan.UAVRProvider.Forms.Controls
{
    /// <summary>
    /// The e-mail report settings as the notification page edits them: on or off, the period in hours and the time of the
    /// first report, and the recipients (each can be turned off without removing it).
    /// </summary>
    public class NCRMMailConfiguration
    {
        public bool Enabled;
        public int PeriodHours;
        public TimeSpan StartTime;
        public List<MailAddress> Recipients = new List<MailAddress>();

        public NCRMMailConfiguration(MailConfiguration cfg)
        {
            Enabled = cfg.IsEnabled;
            PeriodHours = cfg.ReportPeriod;
            StartTime = cfg.ReportStartTime;
            foreach (MailAddress address in cfg.MailAddresses)
                Recipients.Add(new MailAddress { Address = address.Address, Checked = address.Checked });
        }

        public MailConfiguration ToMailConfig()
        {
            var cfg = new MailConfiguration();
            cfg.IsEnabled = Enabled;
            cfg.ReportPeriod = PeriodHours;
            cfg.ReportStartTime = StartTime;
            cfg.MailAddresses = Recipients.Select(a => new MailAddress { Address = a.Address, Checked = a.Checked }).ToList();
            cfg.ConfigStringRepresentation = Enabled
                ? string.Format("Every {0} hour(s) from {1:hh\\:mm} to {2}", PeriodHours, StartTime, string.Join(", ", cfg.GetRecipients().ToArray()))
                : string.Empty;
            return cfg;
        }
    }

    public class NotificationControl : UserControl
    {
        private readonly CheckBox enabledCheck = new CheckBox { Name = "enabledCheck", Text = "Send user activity reports by e-mail", AutoSize = true, Location = new Point(0, 0) };
        private readonly Label periodLabel = new Label { Text = "Every (hours):", AutoSize = true, Location = new Point(0, 32) };
        private readonly NumericUpDown period = new NumericUpDown { Name = "period", Minimum = 1, Maximum = 168, Value = 1, Location = new Point(130, 30), Width = 70 };
        private readonly Label startLabel = new Label { Text = "First report at:", AutoSize = true, Location = new Point(0, 62) };
        private readonly DateTimePicker start = new DateTimePicker { Name = "start", Format = DateTimePickerFormat.Custom, CustomFormat = "HH:mm", ShowUpDown = true, Location = new Point(130, 60), Width = 70 };
        private readonly Label recipientsLabel = new Label { Text = "Recipients:", AutoSize = true, Location = new Point(0, 94) };
        private readonly CheckedListBox recipients = new CheckedListBox { Name = "recipients", Location = new Point(0, 114), Size = new Size(310, 150), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
        private readonly TextBox address = new TextBox { Name = "address", Location = new Point(0, 270), Width = 310, Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
        private readonly Button add = new Button { Name = "add", Text = "Add", Location = new Point(318, 268), Anchor = AnchorStyles.Top | AnchorStyles.Right };
        private readonly Button remove = new Button { Name = "remove", Text = "Remove", Location = new Point(318, 114), Anchor = AnchorStyles.Top | AnchorStyles.Right };

        public NotificationControl()
        {
            Size = new Size(400, 300);
            Controls.AddRange(new Control[] { enabledCheck, periodLabel, period, startLabel, start, recipientsLabel, recipients, address, add, remove });
            enabledCheck.CheckedChanged += delegate { EnableParts(); };
            add.Click += delegate
            {
                string text = address.Text.Trim();
                if (text.Length > 0 && !recipients.Items.Contains(text))
                    recipients.Items.Add(text, true);
                address.Clear();
            };
            remove.Click += delegate
            {
                if (recipients.SelectedIndex >= 0)
                    recipients.Items.RemoveAt(recipients.SelectedIndex);
            };
            EnableParts();
        }

        private void EnableParts()
        {
            foreach (Control c in new Control[] { period, start, recipients, address, add, remove })
                c.Enabled = enabledCheck.Checked;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NCRMMailConfiguration Configuration
        {
            get
            {
                var cfg = new NCRMMailConfiguration(new MailConfiguration());
                cfg.Enabled = enabledCheck.Checked;
                cfg.PeriodHours = (int)period.Value;
                cfg.StartTime = start.Value.TimeOfDay;
                cfg.Recipients.Clear();
                for (int i = 0; i < recipients.Items.Count; i++)
                    cfg.Recipients.Add(new MailAddress { Address = (string)recipients.Items[i], Checked = recipients.GetItemChecked(i) });
                return cfg;
            }
            set
            {
                var cfg = value ?? new NCRMMailConfiguration(new MailConfiguration());
                enabledCheck.Checked = cfg.Enabled;
                period.Value = Math.Max(period.Minimum, Math.Min(period.Maximum, cfg.PeriodHours));
                start.Value = DateTime.Today + new TimeSpan(cfg.StartTime.Hours, cfg.StartTime.Minutes, 0);
                recipients.Items.Clear();
                foreach (MailAddress a in cfg.Recipients)
                    recipients.Items.Add(a.Address, a.Checked);
                EnableParts();
            }
        }
    }
}
