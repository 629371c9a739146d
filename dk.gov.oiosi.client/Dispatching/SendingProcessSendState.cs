namespace dk.gov.oiosi.client.Dispatching
{
    using System;
    using System.Globalization;
    using dk.gov.oiosi.client.MessageStore.RASP;

    /// <summary>
    /// Where a sending process is: its state, the current resend interval and the time the message
    /// was sent off (kept as the metadata's TimeSend). Once SetSendingState has named the metadata,
    /// every change of State or CurrentIntervalInSeconds is written to it as a custom property, so a
    /// process created for the same message after a restart goes on where this one stopped.
    /// </summary>
    public class SendingProcessSendState
    {
        internal const string CustomPropertyKey = "SendingProcessSendState";

        private RaspMetadata metadata;
        private SendingProcessState state;
        private int currentIntervalInSeconds;
        private string savedValue;

        public SendingProcessSendState()
        {
            this.StartTime = DateTime.Now;
        }

        public SendingProcessState State
        {
            get { return this.state; }
            set
            {
                this.state = value;
                this.Save();
            }
        }

        public SendingProcessState OldState { get; set; }

        public int CurrentIntervalInSeconds
        {
            get { return this.currentIntervalInSeconds; }
            set
            {
                this.currentIntervalInSeconds = value;
                this.Save();
            }
        }

        /// <summary>
        /// The time limit of the sending is measured from here.
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// Reads the state kept in the metadata by an earlier process, if any.
        /// </summary>
        public void FromRaspMetadata(RaspMetadata raspMetadata)
        {
            if (raspMetadata.TimeSend != default(DateTime))
            {
                this.StartTime = raspMetadata.TimeSend;
            }

            if (raspMetadata.TryGetCustomPropertyValue(CustomPropertyKey, out string value))
            {
                string[] parts = value.Split(';');
                this.state = (SendingProcessState)Enum.Parse(typeof(SendingProcessState), parts[0]);
                this.currentIntervalInSeconds = int.Parse(parts[1], CultureInfo.InvariantCulture);
                this.savedValue = value;
            }
        }

        /// <summary>
        /// Keeps the state in the given metadata from now on, and writes it there now.
        /// </summary>
        public void SetSendingState(IRaspMetadata raspMetadata)
        {
            this.metadata = (RaspMetadata)raspMetadata;
            this.Save();
        }

        private void Save()
        {
            string value = this.state + ";" + this.currentIntervalInSeconds.ToString(CultureInfo.InvariantCulture);
            if (this.metadata == null || value == this.savedValue)
            {
                return;
            }

            this.savedValue = value;
            this.metadata.SetCustomPropertyValue(CustomPropertyKey, value);
        }
    }
}
