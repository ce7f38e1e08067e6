/*
 * Describes the byte layouts that gdi32's ExtEscape carries for the video adjustment requests. A
 * get sends a CWDDECMD_GETMMACEINFO and has the driver fill an ADJUSTINFOALL or a DEINTINFOALL. A
 * set sends the command and set header followed by an ADJUSTINPUTALL or a DEINTINPUTALL, with a
 * single IntPtr left to take output. The compiler picks the ExtEscape overload from the ref
 * argument types, so each pairing of input and output layout needs its own declaration. The
 * structs use C#'s default sequential layout, and every field must keep its order and width,
 * because the driver reads the buffers as raw bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace PRIRETIA.ACE.DEM.Graphics
{
    /// <summary>
    /// Declarations for the video adjustment (MMACE) escape path: a CWDDECMD header whose
    /// ulEscape32 is MMACEGET or MMACESET, a get or set header naming the component, and for a
    /// set the input items. The driver answers SUCCESSED when it served the request.
    /// </summary>
    internal abstract class Gdi32APIVA : Gdi32API
    {
        internal enum EscapeCodes
        {
            MMACE_ESCAPE_EXTENSION_INTERFACE = 0x7002
        }

        internal enum EscapeCode : uint
        {
            MMACEGET = 0xA00004,
            MMACESET = 0xA00005
        }

        internal enum EResult
        {
            SUCCESSED = 0xA00001,
            FAIL = 0xA00002
        }

        /// <summary>
        /// The component a get or set header names (mmaceFlag).
        /// </summary>
        internal enum BrightnessContrastHue : uint
        {
            /// <summary>
            /// These values belong to a different enum type from MMACECOMPONENT, so storing one in
            /// mmaceFlag takes an explicit cast.
            /// </summary>
            MMACEGETBRIGHTNESSCONTRASTHUECOMPONENT = 1,
            MMACESETBRIGHTNESSCONTRASTHUECOMPONENT = 2,
            MMACEGETDEINTERLACINGCOMPONENT = 3,
            MMACESETDEINTERLACINGCOMPONENT = 4
        }

        /// <summary>
        /// This enum has no named members, so its values arrive only by cast. Its uint base keeps
        /// mmaceFlag four bytes wide.
        /// </summary>
        internal enum MMACECOMPONENT : uint { }

        /// <summary>
        /// The adjustment an item stands for, numbered from 0 like Adjustment1..Adjustment6.
        /// </summary>
        internal enum ADJUSTPROPERTY { }

        internal struct GETMMACEINFO
        {
            internal UInt32 ulSize;
            internal UInt32 ulCount;
            internal MMACECOMPONENT mmaceFlag;
            /// <summary>
            /// The padding is marshalled inline as five UInt32s, which brings this header to eight
            /// UInt32s, or 32 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            internal UInt32[] ulPadding;
        }

        /// <summary>
        /// boEnable false leaves the adjustments to the application.
        /// </summary>
        internal struct SETMMACEDATA
        {
            internal UInt32 ulSize;
            internal UInt32 ulCount;
            internal MMACECOMPONENT mmaceFlag;
            internal bool boEnable;
            /// <summary>
            /// Only four padding words are needed here because boEnable takes a 4-byte slot: a bool
            /// field marshals as a 4-byte Win32 BOOL by default, so this header is also 32 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            internal UInt32[] ulPadding;
        }

        internal struct CWDDECMD_GETMMACEINFO
        {
            internal CWDDECMD cmd;
            internal GETMMACEINFO VAGetCommand;
        }

        internal struct CWDDECMD_SETMMACEDATA
        {
            internal CWDDECMD cmd;
            internal SETMMACEDATA VASetCommand;
        }

        internal struct CWDDECMD_SETMMACEDATA_ADJUSTINPUTALL
        {
            internal CWDDECMD cmd;
            internal SETMMACEDATA VASetCommand;
            internal ADJUSTINPUTALL DataInput;
        }

        internal struct CWDDECMD_SETMMACEDATA_DEINTINPUTALL
        {
            internal CWDDECMD cmd;
            internal SETMMACEDATA VASetCommand;
            internal DEINTINPUTALL DataInput;
        }

        /// <summary>
        /// One adjustment: fValue is the committed value, fTempValue the value last tried.
        /// </summary>
        internal struct ADJUSTMENT
        {
            /// <summary>
            /// The 4-byte enum, the 4-byte BOOL of boSupport and six floats make each ADJUSTMENT 32
            /// bytes. ADJUSTINFOALL is therefore 4 bytes for boAdjustEnable plus 6 × 32, which is
            /// 196 bytes.
            /// </summary>
            internal ADJUSTPROPERTY adjustProperty;
            internal bool boSupport;
            internal float fDefault;
            internal float fValue;
            internal float fTempValue;
            internal float fMin;
            internal float fMax;
            internal float fStep;
        }

        internal struct ADJUSTINFOALL
        {
            internal bool boAdjustEnable;
            internal ADJUSTMENT Adjustment1;
            internal ADJUSTMENT Adjustment2;
            internal ADJUSTMENT Adjustment3;
            internal ADJUSTMENT Adjustment4;
            internal ADJUSTMENT Adjustment5;
            internal ADJUSTMENT Adjustment6;
        }

        internal struct ADJUSTINPUT
        {
            /// <summary>
            /// The enum, float, BOOL and four reserved UInt32s give a marshalled size of 32 bytes,
            /// so ADJUSTINPUTALL, holding six of these, is 192 bytes.
            /// </summary>
            internal UInt32 ulSize;
            internal ADJUSTPROPERTY adjustProperty;
            internal float fValue;
            internal bool boCommit;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            internal UInt32[] ulReserved;
        }

        internal struct ADJUSTINPUTALL
        {
            internal ADJUSTINPUT AdjustInput1;
            internal ADJUSTINPUT AdjustInput2;
            internal ADJUSTINPUT AdjustInput3;
            internal ADJUSTINPUT AdjustInput4;
            internal ADJUSTINPUT AdjustInput5;
            internal ADJUSTINPUT AdjustInput6;
        }

        internal struct DEINTINFOALL { }

        internal struct DEINTINPUT { }

        internal struct DEINTINPUTALL
        {
            internal DEINTINPUT DeIntInput1;
        }

        /// <summary>
        /// cbOutput tells the driver how many bytes it may write into lpszOutData, so it has to
        /// match the marshalled size of the ref argument, for example
        /// Marshal.SizeOf(typeof(ADJUSTINFOALL)) for this overload.
        /// </summary>
        [DllImport("gdi32.dll")]
        internal static extern int ExtEscape(IntPtr hdc, int nEscape, int cbInput, ref CWDDECMD_GETMMACEINFO lpszInData, int cbOutput, ref ADJUSTINFOALL lpszOutData);
        [DllImport("gdi32.dll")]
        internal static extern int ExtEscape(IntPtr hdc, int nEscape, int cbInput, ref CWDDECMD_GETMMACEINFO lpszInData, int cbOutput, ref DEINTINFOALL lpszOutData);
        /// <summary>
        /// For a set, the output buffer is a single IntPtr, so cbOutput must not exceed
        /// IntPtr.Size, which is 4 or 8 bytes depending on the process.
        /// </summary>
        [DllImport("gdi32.dll")]
        internal static extern int ExtEscape(IntPtr hdc, int nEscape, int cbInput, ref CWDDECMD_SETMMACEDATA_ADJUSTINPUTALL lpszInData, int cbOutput, ref IntPtr lpszOutData);
        [DllImport("gdi32.dll")]
        internal static extern int ExtEscape(IntPtr hdc, int nEscape, int cbInput, ref CWDDECMD_SETMMACEDATA_DEINTINPUTALL lpszInData, int cbOutput, ref IntPtr lpszOutData);
    }
}
