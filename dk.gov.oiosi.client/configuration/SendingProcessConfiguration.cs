using System;
using System.Xml.Serialization;

namespace dk.gov.oiosi.client.configuration
{
    /// <summary>
    /// Resend and time limits of a SendingProcess, kept as a configuration section. With the
    /// defaults a failed send is retried 3 times, waiting 60, 120 and 240 seconds (never more than
    /// 600), and a message still not sent 24 hours after it was sent off is returned.
    /// </summary>
    public class SendingProcessConfiguration
    {
        public int MaxResendCount { get; set; } = 3;

        public int MaxResendingIntervalInSeconds { get; set; } = 600;

        public int ResendingIntervalInitialInSeconds { get; set; } = 60;

        public int TimeoutInSeconds { get; set; } = 24 * 60 * 60;

        [XmlIgnore]
        public TimeSpan Timeout
        {
            get { return TimeSpan.FromSeconds(this.TimeoutInSeconds); }
            set { this.TimeoutInSeconds = (int)value.TotalSeconds; }
        }
    }
}
