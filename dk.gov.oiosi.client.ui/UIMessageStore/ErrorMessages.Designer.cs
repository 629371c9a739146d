namespace dk.gov.oiosi.client.ui.UIMessageStore {
    
    
    /// <summary>
    ///   The resource class of the UI message store's error texts (ErrorMessages.resx), whose
    ///   ResourceManager UIMessageStoreException reads. The keys are the exceptions' full names
    ///   with dots as underscores.
    /// </summary>
    internal class ErrorMessages {
        
        internal ErrorMessages() {
        }
    }
}
