/*
 * Exception type for the UI message store when no sending certificate is configured.
 */
namespace dk.gov.oiosi.client.ui.UIMessageStore
{
    public class SendingCertificateNotConfiguredException : UIMessageStoreException
    {
        public SendingCertificateNotConfiguredException(string errorCode = "") : base(errorCode)
        {
        }
    }

}
