using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace dk.gov.oiosi.client.Tool
{
    /// <summary>
    /// The mail recipient collection class
    /// </summary>
    public class RecipientCollection : CollectionBase
    {
        /// <summary>
        /// Add a recipient
        /// </summary>
        public void Add(Recipient value)
        {
            List.Add(value);
        }

        /// <summary>
        /// Add a recipient by email address
        /// </summary>
        public void Add(string address)
        {
            Add(new Recipient(address));
        }

        /// <summary>
        /// Add a recipient by email and display name
        /// </summary>
        public void Add(string address, string displayName)
        {
            Add(new Recipient(address, displayName));
        }

        /// <summary>
        /// Add a recipient by email and recipient type 
        /// </summary>
        /// 
        /// <remarks>
        /// The overloaded constructor
        /// requires a displayName when the
        /// type is set, to avoid confusion.
        /// </remarks>
        public void Add(string address, MapiMailMessage.RecipientType recipientType)
        {
            Add(new Recipient(address, recipientType));
        }

        /// <summary>
        /// Add a recipient by email, display name and recipient type 
        /// </summary>
        public void Add(string address, string displayName, MapiMailMessage.RecipientType recipientType)
        {
            Add(new Recipient(address, displayName, recipientType));
        }

        /// <summary>
        /// Returns the recipient at the specified index
        /// </summary>
        public new Recipient this[int index]
        {
            get
            {
                return (Recipient)List[index];
            }
        }

        /// <summary>
        /// The caller owns the returned value and must Dispose it once the native call has
        /// returned, or the unmanaged block is never freed.
        /// </summary>
        internal InteropRecipientCollection GetInteropRepresentation() => new InteropRecipientCollection(this);

        /// <summary>
        /// Native representation of a collection of recipients in unmanaged memory.
        /// </summary>
        internal struct InteropRecipientCollection : IDisposable
        {
            /// <summary>
            /// Pointer to an allocated MapiRecipDesc in native memory.
            /// </summary>
            private IntPtr _handle;

            /// <summary>
            /// Number of elements allocated in the native representation (length of array represented by <see cref="_handle"/>).
            /// </summary>
            private int _count;

            /// <summary>
            /// Construct native representation of the specified <paramref name="recipientCollection"/>
            /// </summary>
            /// <param name="recipientCollection">The <see cref="RecipientCollection"/> to represent in unmanaged memory.</param>
            public InteropRecipientCollection(RecipientCollection recipientCollection)
            {
                _count = recipientCollection.Count;
                // An empty collection allocates nothing and leaves Handle as IntPtr.Zero, so
                // Dispose has nothing to free.
                if (_count == 0)
                {
                    _handle = IntPtr.Zero;
                }
                else
                {
                    int elementSize = Marshal.SizeOf(typeof(MapiMailMessage.MAPIHelperInterop.MapiRecipDesc));
                    // One contiguous block holding one MapiRecipDesc per recipient, back to back,
                    // e.g. 3 recipients take 3 × elementSize bytes.
                    _handle = Marshal.AllocHGlobal(_count * elementSize);
                    IntPtr item = _handle;
                    foreach (Recipient recipient in recipientCollection)
                    {
                        // fDeleteOld is false because the block is freshly allocated and holds no
                        // earlier structure whose fields could be released.
                        Marshal.StructureToPtr(recipient.GetInteropRepresentation(), item, false);
                        // Elements are written in collection order, each one elementSize past the
                        // previous.
                        item += elementSize;
                    }
                }

            }

            /// <summary>
            /// Pointer to a MapiRecipDesc array in unmanaged memory if <see cref="_count"/> is greater than 0, <see cref="IntPtr.Zero"/> otherwise.
            /// </summary>
            public IntPtr Handle => _handle;

            /// <summary>
            /// Deallocate and clean up unmanaged memory pointed to by <see cref="_handle"/>    
            /// </summary>
            public void Dispose()
            {
                if (_handle != IntPtr.Zero)
                {
                    Type outType = typeof(MapiMailMessage.MAPIHelperInterop.MapiRecipDesc);
                    int elementSize = Marshal.SizeOf(outType);
                    IntPtr item = _handle;

                    // MapiMailMessage methods doesn't allocate memory in the MapiRecipDesc structures (no AllocCoTaskMem/AllocHGlobal),
                    // only the references, so we don't need to free those
                    for (int i = 0; i < _count; i++)
                    {
                        // Releases what StructureToPtr marshaled into each element; it reads the
                        // block, so it must run before FreeHGlobal.
                        Marshal.DestroyStructure(item, outType);
                        item = IntPtr.Add(item, elementSize);
                    }

                    Marshal.FreeHGlobal(_handle);
                    // Resetting both fields makes a repeated Dispose on this same instance do
                    // nothing.
                    _handle = IntPtr.Zero;
                    _count = 0;
                }
            }
        }
    }
}
