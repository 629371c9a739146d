using System;
using System.Runtime.InteropServices;

namespace dk.gov.oiosi.client.Tool
{
    /// <summary>
    /// A mail message for Simple MAPI; only the recipient types and the native recipient
    /// descriptor are kept here.
    /// </summary>
    public class MapiMailMessage
    {
        /// <summary>
        /// The recipient classes of Simple MAPI (MAPI_TO, MAPI_CC, MAPI_BCC).
        /// </summary>
        public enum RecipientType
        {
            To = 1,
            CC = 2,
            BCC = 3
        }

        internal class MAPIHelperInterop
        {
            /// <summary>
            /// Simple MAPI's MapiRecipDesc.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
            public struct MapiRecipDesc
            {
                public int Reserved;
                public int RecipientClass;
                public string Name;
                public string Address;
                public int EntryIdSize;
                public IntPtr EntryId;
            }
        }
    }
}
