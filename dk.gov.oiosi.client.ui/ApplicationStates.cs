namespace dk.gov.oiosi.client.ui
{
    /// <summary>
    /// The states of the client application. The default, running, is the state from the start until
    /// the main window begins to close.
    /// </summary>
    public enum ApplicationStates
    {
        running,
        closing,
        closed
    }
}
