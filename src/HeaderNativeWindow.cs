/*
 * Takes over the window procedure of an existing header control, such as a ListView's column
 * header, to keep every column but the first from being resized. Mouse moves are hit-tested, and
 * the column under the pointer is stored in columnOver. WM_SETCURSOR then uses that index to keep
 * the default cursor, and a left click on a later column's divider is dropped. Other messages go
 * on to the header's own handling.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;

namespace Raltato
{
    class HeaderNativeWindow : NativeWindow
    {
        // Win32 Constants
        private const int WM_SETCURSOR = 32;
        private const int WM_MOUSEMOVE = 512;
        private const int WM_LBUTTONDOWN = 513;

        private const int HDM_FIRST = 4608;
        private const int HDM_HITTEST = 4614;

        private const int HHT_ONDIVIDER = 4;

        /// <summary>
        /// Column index from the last mouse-move hit test; a value above zero means a column after
        /// the first.
        /// </summary>
        private int columnOver;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        struct HDHITTESTINFO 
        {
            public Point pt;   
            public int flags;  
            public int iItem;
        }


        [DllImport("User32.dll")]
        static extern int SendMessage(IntPtr hWnd, int uMsg, IntPtr wParam, IntPtr lParam);

        public HeaderNativeWindow(IntPtr hHeader)
        {
            this.AssignHandle(hHeader);
        }

        protected override void WndProc(ref Message m)
        {
            IntPtr lparam;
            int x;
            int y;

            Point MessagePosition;
            HDHITTESTINFO hHitTestInfo = new HDHITTESTINFO();
            switch (m.Msg)
            {
                // Unterbinde Mauszeigeränderung
                case WM_SETCURSOR:
                    if (columnOver > 0)
                        return;
                    break;

                // Ermittle Mauszeigerposition
                case WM_MOUSEMOVE:
                    // The low word of lParam is x and the high word is y; the short casts keep
                    // negative values, so 0x00140050 gives x = 80, y = 20.
                    x = (short)m.LParam;
                    y = (short)((int)m.LParam >> 16);

                    MessagePosition = new Point(x,y);
                    hHitTestInfo.pt = MessagePosition;

                    // The header fills the struct in unmanaged memory, so the struct is copied
                    // there, sent, read back and only then freed.
                    lparam = Marshal.AllocHGlobal(Marshal.SizeOf(hHitTestInfo));
                    Marshal.StructureToPtr(hHitTestInfo, lparam, true);

                    SendMessage(m.HWnd, HDM_HITTEST, IntPtr.Zero, lparam);
                    hHitTestInfo = (HDHITTESTINFO)Marshal.PtrToStructure(lparam, typeof(HDHITTESTINFO));
                    Marshal.FreeHGlobal(lparam);

                    columnOver = hHitTestInfo.iItem;

                    break;

                // Unterbinde Dragging
                case WM_LBUTTONDOWN:
                    x = (short)m.LParam;
                    y = (short)((int)m.LParam >> 16);

                    MessagePosition = new Point(x,y);
                    hHitTestInfo.pt = MessagePosition;

                    lparam = Marshal.AllocHGlobal(Marshal.SizeOf(hHitTestInfo));
                    Marshal.StructureToPtr(hHitTestInfo, lparam, true);

                    SendMessage(m.HWnd, HDM_HITTEST, IntPtr.Zero, lparam);
                    hHitTestInfo = (HDHITTESTINFO)Marshal.PtrToStructure(lparam, typeof(HDHITTESTINFO));
                    Marshal.FreeHGlobal(lparam);

                    // Returning before base.WndProc drops the click, so no resize starts; a
                    // divider of column 0 still passes through.
                    if (hHitTestInfo.flags == HHT_ONDIVIDER && hHitTestInfo.iItem > 0)
                        return;
                    
                    break;
            }
            base.WndProc(ref m);
        }

    }
}
