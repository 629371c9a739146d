namespace dk.gov.oiosi.client.ui
{
    /// <summary>
    /// Holds application specific state
    /// </summary>
    public static class ClientApplication
    {
        private static ApplicationStates _state;

        /// <summary>
        /// Gets or set the state of the client application
        /// </summary>
        public static ApplicationStates State
        {
            get { return _state; }
            set { _state = value;}
        }

        /// <summary>
        /// Check if the client application is closing or closed
        /// </summary>
        public static bool IsClosing()
        {
            // Both states count, so callers that check this stop work as soon as shutdown begins,
            // not only once it has finished.
            return State == ApplicationStates.closed || State == ApplicationStates.closing;
        }
    }
}
