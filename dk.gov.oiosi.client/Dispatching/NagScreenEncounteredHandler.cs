namespace dk.gov.oiosi.client.Dispatching
{
    using dk.zenlalin.common;

    /// <summary>
    /// Raised on the sending thread when the gateway's peek answer carries a nag screen.
    /// </summary>
    public delegate void NagScreenEncounteredHandler(SendingProcess sendingProcess, GatewayPeekDocumentResult peekResult, NagScreen nagScreen);
}
