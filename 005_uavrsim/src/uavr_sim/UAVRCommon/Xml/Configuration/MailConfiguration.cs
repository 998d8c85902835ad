namespace Configuration
{
    using System;
    using System.Xml.Serialization;
    using System.Collections.Generic;

    [Serializable]
    public class MailConfiguration
    {
        /// <summary>
        /// Configuration's identification string 
        /// </summary>
        public string ConfigStringRepresentation { get; set; }
     
        /// <summary>
        /// Availability of report generation by e-mail
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Attach the report's details as CSV
        /// </summary>
        public bool AttachDetailsAsCSV { get; set; }

        /// <summary>
        /// Compress the report's attachments
        /// </summary>
        public bool CompressAttachments { get; set; }
        
        /// <summary>
        /// Period between reports
        /// </summary>
        public int ReportPeriod { get; set; }

        /// <summary>
        /// Report start time(time of the first tick)
        /// </summary>
        [XmlIgnoreAttribute]
        public TimeSpan ReportStartTime;

        /// <summary>
        /// String representation of 'ReportStartTime' for serialization
        /// </summary>
        public string ReportStartTimeString 
        { 
            // XmlSerializer writes a TimeSpan as an empty element, so the value is stored as this
            // string. The setter throws on text TimeSpan.Parse rejects.
            get
            {
                return ReportStartTime.ToString();
            }
            set
            {
                ReportStartTime = TimeSpan.Parse(value);
            }
        }

        /// <summary>
        /// Next report generation date(sending time including current time)
        /// </summary>
        /// <param name="now">Current time</param>
        /// <returns>Start of the report period containing now (not later than now)</returns>
        public DateTime GetNextSendingTime(DateTime now)
        {
            // ReportPeriod is in hours. A value of zero makes the tick division below throw
            // DivideByZeroException.
            TimeSpan period = TimeSpan.FromHours(ReportPeriod);
            var startTime = ReportStartTime;
            // shifted date
            var shiftedDate = now - startTime;
            // ticks pasted from the last start
            var ticksPasted = shiftedDate.TimeOfDay.Ticks / period.Ticks;
            // last start
            var lastsStart = shiftedDate.Date + startTime + TimeSpan.FromTicks(ticksPasted * period.Ticks);
            return lastsStart;
        }
        
        /// <summary>
        /// List of e-mail addresses
        /// </summary>
        public List<MailAddress> MailAddresses = new List<MailAddress>();

        /// <summary>
        /// Get e-mail recipients
        /// </summary>
        public IEnumerable<string> GetRecipients()
        {
            // Checked entries are added in list order. A null Address is kept.
            List<string> recipients = new List<string>();
            foreach(var mailAddress in MailAddresses)
            {
                if( mailAddress.Checked)
                {
                    recipients.Add(mailAddress.Address);
                }
            }
            return recipients;
        }

        public MailConfiguration()
        {
            // The defaults send hourly on a grid anchored at 07:00.
            IsEnabled = true;
            ReportPeriod = 1; // hour
            ReportStartTime = TimeSpan.FromHours(7);
        }
    }
}
