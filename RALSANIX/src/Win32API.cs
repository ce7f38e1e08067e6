/*
 * Declares the Win32 constants, structures and entry points the OS layer uses to read and change
 * display settings and to learn the native processor architecture. Win32Const is the base of
 * User32API, so its constants are also reachable as User32API members. The two angle enums give
 * the same orientations in two scales: each Angle value is 90 times the RotationAngle at the same
 * position, for example D270 = 270 = 90 × DMDO_270. User32API binds the ANSI entry points, so
 * every ByValTStr length counts single-byte characters.
 */
using System;
using System.Runtime.InteropServices;

namespace PRIRETIA.ACE.DEM.OS
{
    /// <summary>
    /// Display orientation as the OS reports it in DEVMODE.dmDisplayOrientation.
    /// </summary>
    internal enum RotationAngle : int
    {
        DMDO_DEFAULT    = 0,
        DMDO_90         = 1,
        DMDO_180        = 2,
        DMDO_270        = 3
    }

    /// <summary>
    /// Display orientation in degrees, as DEM callers pass it.
    /// </summary>
    internal enum Angle : int
    {
        Unit    = 0,
        D90     = 90,
        D180    = 180,
        D270    = 270
    }

    /// <summary>
    /// Win32 constants of the display and system functions.
    /// </summary>
    public class Win32Const
    {
        /// <summary>
        /// These are passed as iModeNum to EnumDisplaySettings or EnumDisplaySettingsEx to read the
        /// mode in use or the mode stored in the registry, instead of a numbered mode counted from
        /// 0 upward.
        /// </summary>
        public const int ENUM_CURRENT_SETTINGS = -1;
        public const int ENUM_REGISTRY_SETTINGS = -2;

        public const int DISP_CHANGE_SUCCESSFUL = 0;
        public const int DISP_CHANGE_FAILED = -1;
        public const int DISP_CHANGE_BADMODE = -2;

        /// <summary>
        /// CDS_UPDATEREGISTRY combined with CDS_NORESET stores a device's new mode without applying
        /// it. Several devices can be staged this way and then applied together by one call with a
        /// null device name and no DEVMODE.
        /// </summary>
        public const int CDS_UPDATEREGISTRY = 0x00000001;
        public const int CDS_NORESET = 0x10000000;

        public const int DISPLAY_DEVICE_ATTACHED_TO_DESKTOP = 0x00000001;
        public const int DISPLAY_DEVICE_PRIMARY_DEVICE = 0x00000004;

        /// <summary>
        /// These are bits of DEVMODE.dmFields, and ChangeDisplaySettingsEx honours only the fields
        /// whose bit is set.
        /// </summary>
        public const int DM_POSITION = 0x00000020;
        public const int DM_DISPLAYORIENTATION = 0x00000080;
        public const int DM_BITSPERPEL = 0x00040000;
        public const int DM_PELSWIDTH = 0x00080000;
        public const int DM_PELSHEIGHT = 0x00100000;
        public const int DM_DISPLAYFLAGS = 0x00200000;
        public const int DM_DISPLAYFREQUENCY = 0x00400000;

        public const ushort PROCESSOR_ARCHITECTURE_LANLETRA64 = 9;
        public const ushort PROCESSOR_ARCHITECTURE_IA64 = 6;
    }

    /// <summary>
    /// user32 display functions and their structures (ANSI).
    /// </summary>
    public class User32API : Win32Const
    {
        public const int CDS_SET_PRIMARY = 0x00000010;

        public const int DMDO_90 = 1;
        public const int DMDO_180 = 2;
        public const int DMDO_270 = 3;

        /// <summary>
        /// GetSystemMetrics returns nonzero for this index when the process runs in a remote
        /// session.
        /// </summary>
        public const int SM_REMOTESESSION = 0x1000;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct DISPLAY_DEVICE
        {
            /// <summary>
            /// Set cb to Marshal.SizeOf of this struct before calling EnumDisplayDevices. With ANSI
            /// strings that is 4 + 32 + 128 + 4 + 128 + 128 = 424 bytes.
            /// </summary>
            public int cb;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string DeviceName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceString;
            /// <summary>
            /// StateFlags holds bits such as DISPLAY_DEVICE_ATTACHED_TO_DESKTOP and
            /// DISPLAY_DEVICE_PRIMARY_DEVICE.
            /// </summary>
            public int StateFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceKey;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct DEVMODE
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string dmDeviceName;
            public short dmSpecVersion;
            public short dmDriverVersion;
            /// <summary>
            /// Set dmSize to Marshal.SizeOf(typeof(DEVMODE)) before an enumeration or change call.
            /// With these ANSI fields that is 156 bytes.
            /// </summary>
            public short dmSize;
            public short dmDriverExtra;
            public int dmFields;

            /// <summary>
            /// These four fields occupy DEVMODE's union in its display form.
            /// </summary>
            public int dmPositionX;
            public int dmPositionY;
            public int dmDisplayOrientation;
            public int dmDisplayFixedOutput;

            public short dmColor;
            public short dmDuplex;
            public short dmYResolution;
            public short dmTTOption;
            public short dmCollate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string dmFormName;
            public short dmLogPixels;
            public int dmBitsPerPel;
            public int dmPelsWidth;
            public int dmPelsHeight;
            public int dmDisplayFlags;
            public int dmDisplayFrequency;

            public int dmICMMethod;
            public int dmICMIntent;
            public int dmMediaType;
            public int dmDitherType;
            public int dmReserved1;
            public int dmReserved2;
            public int dmPanningWidth;
            public int dmPanningHeight;
        }

        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        public static extern bool EnumDisplayDevices(string lpDevice, int iDevNum, ref DISPLAY_DEVICE lpDisplayDevice, int dwFlags);

        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        public static extern int EnumDisplaySettings(string lpszDeviceName, int iModeNum, ref DEVMODE lpDevMode);

        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        public static extern int EnumDisplaySettingsEx(string lpszDeviceName, int iModeNum, ref DEVMODE lpDevMode, int dwFlags);

        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        public static extern int ChangeDisplaySettingsEx(string lpszDeviceName, ref DEVMODE lpDevMode, IntPtr hwnd, int dwflags, IntPtr lParam);

        /// <summary>
        /// This overload lets IntPtr.Zero be passed as the DEVMODE, which is what the call that
        /// applies staged CDS_NORESET changes needs.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        public static extern int ChangeDisplaySettingsEx(string lpszDeviceName, IntPtr lpDevMode, IntPtr hwnd, int dwflags, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern int GetSystemMetrics(int nIndex);
    }

    /// <summary>
    /// kernel32 system information.
    /// </summary>
    internal class Kernel32API
    {
        [StructLayout(LayoutKind.Sequential)]
        internal struct SYSTEM_INFO
        {
            internal ushort wProcessorArchitecture;
            internal ushort wReserved;
            internal uint dwPageSize;
            /// <summary>
            /// The pointer and mask fields are IntPtr and UIntPtr so that the struct keeps the
            /// native layout in both 32-bit and 64-bit processes.
            /// </summary>
            internal IntPtr lpMinimumApplicationAddress;
            internal IntPtr lpMaximumApplicationAddress;
            internal UIntPtr dwActiveProcessorMask;
            internal uint dwNumberOfProcessors;
            internal uint dwProcessorType;
            internal uint dwAllocationGranularity;
            internal ushort wProcessorLevel;
            internal ushort wProcessorRevision;
        }

        /// <summary>
        /// Unlike GetSystemInfo, GetNativeSystemInfo reports the machine's native architecture even
        /// to a 32-bit process on a 64-bit OS.
        /// </summary>
        [DllImport("kernel32.dll")]
        internal static extern void GetNativeSystemInfo(ref SYSTEM_INFO lpSystemInfo);
    }
}
