using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace dk.gov.oiosi.client.ui
{
    /// <summary>
    /// Class to add additional functionality to System.Windows.Forms.ListView
    /// </summary>
    /// <remarks>
    /// If a program uses a .manifest the indicator is not shown in ListView headers
    /// use the SendMessage(m) below to cure the problem.
    /// </remarks>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class ListViewExtensions
    {
        #region Constants

        public const Int32 LVM_FIRST = 0x1000;

        /// <summary>
        /// Returns the handle of the header control embedded in the list view, and the header
        /// messages below are sent to that handle.
        /// </summary>
        public const Int32 LVM_GETHEADER = (LVM_FIRST + 31);

        public const Int32 HDM_FIRST = 0x1200;
        public const Int32 HDM_GETITEM = (HDM_FIRST + 11);
        public const Int32 HDM_SETITEM = (HDM_FIRST + 12);
        #endregion Constants

        #region PInvoke

        /// <summary>
        /// The IntPtr overload serves messages whose lParam is unused, such as LVM_GETHEADER.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Passing the struct by ref lets HDM_GETITEM fill it in and HDM_SETITEM read it back.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, ref HDITEM lParam);

        #endregion PInvoke

        #region Sturuct
        /// <summary>
        /// Field order and types follow the native header item layout, so reordering or removing
        /// fields breaks marshalling.
        /// </summary>
        public struct HDITEM
        {
            public Mask mask;
            public int cxy;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string pszText;
            public IntPtr hbm;
            public int cchTextMax;
            public Format fmt;
            public IntPtr lParam;
            // _WIN32_IE >= 0x0300 
            public int iImage;
            public int iOrder;
            // _WIN32_IE >= 0x0500
            public uint type;
            public IntPtr pvFilter;
            // _WIN32_WINNT >= 0x0600
            public uint state;

            [FlagsAttribute]
            public enum Format: int
            {
                SortDown = 0x200, // Down arrow
                SortUp = 0x400, // Up arrow
            };

            [FlagsAttribute]
            public enum Mask: int
            {
                /// <summary>
                /// With only the format bit in the mask, the get and set calls touch fmt alone and
                /// leave the text, width and image of the header unchanged.
                /// </summary>
                Format = 0x4, // HDI_FORMAT
            };
        };


        #endregion Structs

        /// <summary>
        /// Set sort option if the ListView uses a .manifest file
        /// If ignored the sort indicator is not shown
        /// </summary>
        public static void SetSortIcon(this ListView listViewControl, int columnIndex, System.Windows.Forms.SortOrder order)
        {
            //Get handle to header
            IntPtr handle = SendMessage(listViewControl.Handle, LVM_GETHEADER, IntPtr.Zero, IntPtr.Zero);

            // Every column is visited so that arrows left on previously sorted columns are
            // removed, not only the one on the target column.
            for (int i = 0; i <= listViewControl.Columns.Count - 1; i++)
            {
                // Loop through and set format for each column's header
                IntPtr ptrColumn = new IntPtr(i); // ptr pointing to the column

                HDITEM item = new HDITEM()
                {
                    mask = HDITEM.Mask.Format
                };
                // A zero return means the header item could not be read, so the loop stops with an
                // exception instead of writing back a format it never got.
                IntPtr result = SendMessage(handle, HDM_GETITEM, ptrColumn, ref item);
                if (result == IntPtr.Zero)
                {
                    throw new Win32Exception("E-REF01001");
                }

                // Update header format
                if (order != System.Windows.Forms.SortOrder.None && i == columnIndex)
                {
                    switch (order)
                    {
                        case System.Windows.Forms.SortOrder.Ascending:
                            // The opposite flag is cleared first so the header never carries both
                            // arrows at once, while the column's other format bits are kept.
                            item.fmt &= ~HDITEM.Format.SortDown;
                            item.fmt |= HDITEM.Format.SortUp;
                            break;
                        case System.Windows.Forms.SortOrder.Descending:
                            item.fmt &= ~HDITEM.Format.SortUp;
                            item.fmt |= HDITEM.Format.SortDown;
                            break;
                    }
                }
                else
                {
                    // Reached for every other column and for SortOrder.None, so passing None
                    // clears the arrows from all columns.
                    item.fmt &= ~HDITEM.Format.SortUp & ~HDITEM.Format.SortDown;
                }

                result = SendMessage(handle, HDM_SETITEM, ptrColumn, ref item);
                if (result == IntPtr.Zero)
                {
                    throw new Win32Exception("E-REF01001");
                }
            }
        }
    }
}
