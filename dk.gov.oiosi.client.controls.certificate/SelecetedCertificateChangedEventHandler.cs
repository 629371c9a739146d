namespace dk.gov.oiosi.client.controls.certificate
{
    /// <summary>
    /// Raised by the certificate combo box when the chosen certificate changes; null when none is chosen.
    /// </summary>
    public delegate void SelecetedCertificateChangedEventHandler(UiCertificate certificate);
}
