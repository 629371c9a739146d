namespace dk.gov.oiosi.client.Dispatching
{
    /// <summary>
    /// The states of a sending process. Completed, Returned and Hibernated end a run; a hibernated
    /// process goes on at the next start.
    /// </summary>
    public enum SendingProcessState
    {
        ReadyToSend,
        Preparing,
        Prepared,
        PrepareFailed,
        Sending,
        Sent,
        SendFailed,
        ForResend,
        Resending,
        TimedOut,
        FaultReturned,
        Returned,
        Completed,
        Hibernating,
        Hibernated
    }
}
