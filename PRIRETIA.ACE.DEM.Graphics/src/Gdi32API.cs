using System;
using System.Runtime.InteropServices;

namespace PRIRETIA.ACE.DEM.Graphics
{
    /// <summary>
    /// What every driver path shares: the gdi32 device context calls, the command header that
    /// leads each escape packet and the DEM status codes.
    /// </summary>
    internal abstract class Gdi32API
    {
        internal const int DEM_OK = 0;
        internal const int DEM_ERR_INVALID_PARAM = 3;

        /// <summary>
        /// Bits of DISPLAYCAPS.ulConfig: which geometry and sync items the display can adjust.
        /// </summary>
        internal enum DISPLAY_CAP : uint
        {
            SCREEN_POS_V = 0x10,
            SCREEN_POS_H = 0x20,
            SCREEN_SIZE_V = 0x40,
            SCREEN_SIZE_H = 0x80,
            HVSYNC_H = 0x40000,
            HVSYNC_V = 0x80000,
            SYNC_COMPOSITE = 0x100000
        }

        /// <summary>
        /// Header of every escape packet: ulSize is the size of the whole input, ulEscape32 the
        /// command and ulIndex the item the command addresses.
        /// </summary>
        internal struct CWDDECMD
        {
            internal UInt32 ulSize;
            internal UInt32 ulEscape32;
            internal UInt32 ulIndex;
        }

        /// <summary>
        /// A DC for one display, e.g. "\\.\DISPLAY1"; zero when the display is unknown.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "CreateDCW", CharSet = CharSet.Unicode)]
        internal static extern IntPtr CreateDC(string lpszDriver, string lpszDevice, string lpszOutput, IntPtr lpInitData);

        [DllImport("gdi32.dll")]
        internal static extern bool DeleteDC(IntPtr hdc);
    }
}
