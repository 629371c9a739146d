namespace dk.gov.oiosi.client.Dispatching
{
    using System;

    /// <summary>
    /// Sends the messages of a store and keeps them in the folder that fits their state.
    /// </summary>
    public interface ISendingProcessHandler
    {
        /// <summary>
        /// Sends the message with the given store id.
        /// </summary>
        void Send(Guid id);

        /// <summary>
        /// Resumes the sending of the messages already being sent.
        /// </summary>
        void Start();

        /// <summary>
        /// Hibernates the running sending processes.
        /// </summary>
        void Stop();
    }
}
