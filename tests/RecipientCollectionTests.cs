/*
 * Checks that RecipientCollection turns its recipients into one unmanaged block of MapiRecipDesc
 * structs, kept in the order they were added. A recipient added without a name takes its address
 * as the name. A recipient added without a type gets class 1, CC gets 2 and BCC gets 3. The test
 * also checks that disposing the block twice leaves its handle at zero.
 */
using System;
using System.Runtime.InteropServices;
using dk.gov.oiosi.client.Tool;
using Xunit;

namespace tests
{
    /// <summary>
    /// Mail recipients handed to native mail code as one array of MapiRecipDesc.
    /// </summary>
    public class RecipientCollectionTests
    {
        [Fact]
        public void RecipientsAreMarshalledInOrderAndFreedOnce()
        {
            var recipients = new RecipientCollection();
            recipients.Add("a@example.dk");
            recipients.Add("b@example.dk", "Bent");
            recipients.Add("c@example.dk", MapiMailMessage.RecipientType.CC);
            recipients.Add("d@example.dk", "Dorte", MapiMailMessage.RecipientType.BCC);
            recipients.Add(new Recipient("e@example.dk"));

            var interop = recipients.GetInteropRepresentation();
            var size = Marshal.SizeOf(typeof(MapiMailMessage.MAPIHelperInterop.MapiRecipDesc));
            var expected = new[]
            {
                ("a@example.dk", "a@example.dk", 1), ("b@example.dk", "Bent", 1), ("c@example.dk", "c@example.dk", 2),
                ("d@example.dk", "Dorte", 3), ("e@example.dk", "e@example.dk", 1),
            };
            for (var i = 0; i < expected.Length; i++)
            {
                // The structs lie back to back in the block, so element i starts at Handle + i *
                // size; the third recipient, for example, is read at Handle + 2 * size.
                var desc = Marshal.PtrToStructure<MapiMailMessage.MAPIHelperInterop.MapiRecipDesc>(interop.Handle + i * size);
                Assert.Equal(expected[i], (desc.Address, desc.Name, desc.RecipientClass));
            }

            interop.Dispose();
            // A second Dispose must not throw, and the handle stays IntPtr.Zero after it.
            interop.Dispose();
            Assert.Equal(IntPtr.Zero, interop.Handle);
            // A collection with no recipients gives a zero handle rather than an empty block.
            Assert.Equal(IntPtr.Zero, new RecipientCollection().GetInteropRepresentation().Handle);
        }
    }
}
