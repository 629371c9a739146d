namespace dk.gov.oiosi.client.Tool
{
    /// <summary>
    /// A mail recipient: address, display name and recipient type.
    /// </summary>
    public class Recipient
    {
        /// <summary>
        /// Recipient by email address, as a To recipient.
        /// </summary>
        public Recipient(string address)
        {
            Address = address;
        }

        public Recipient(string address, string displayName)
        {
            Address = address;
            DisplayName = displayName;
        }

        public Recipient(string address, MapiMailMessage.RecipientType recipientType)
        {
            Address = address;
            RecipientType = recipientType;
        }

        public Recipient(string address, string displayName, MapiMailMessage.RecipientType recipientType)
        {
            Address = address;
            DisplayName = displayName;
            RecipientType = recipientType;
        }

        public string Address { get; }

        /// <summary>
        /// Null when none was given: the address is then shown as the name.
        /// </summary>
        public string DisplayName { get; }

        public MapiMailMessage.RecipientType RecipientType { get; } = MapiMailMessage.RecipientType.To;

        /// <summary>
        /// The recipient as native mail code takes it.
        /// </summary>
        internal MapiMailMessage.MAPIHelperInterop.MapiRecipDesc GetInteropRepresentation()
        {
            return new MapiMailMessage.MAPIHelperInterop.MapiRecipDesc
            {
                RecipientClass = (int)RecipientType,
                Name = DisplayName ?? Address,
                Address = Address
            };
        }
    }
}
