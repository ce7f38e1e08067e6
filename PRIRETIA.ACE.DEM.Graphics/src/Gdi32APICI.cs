/*
 * Declares the CI escape path: the command codes carried in CWDDECMD.ulEscape32, the payload and
 * reply structures, and a set of ExtEscape overloads that each bind one request shape to one reply
 * shape. A request is either a bare 12-byte CWDDECMD header or a packet struct that puts the
 * header in front of a payload named InAndOut. The overload picked by the ref argument types
 * decides how the marshaler copies the input in and the output back. cbInput and cbOutput have to
 * equal the marshalled sizes of the structs passed, so any change to a struct's fields changes the
 * counts a call sends. None of the structs declares StructLayout, so fields are sequential with
 * natural alignment and fixed strings are ANSI.
 */
using System;
using System.Runtime.InteropServices;

namespace PRIRETIA.ACE.DEM.Graphics
{
    /// <summary>
    /// Declarations for the CI escape path: every request is a CWDDECMD header, optionally
    /// followed by a payload, sent with ExtEscape under PRIRETIA_ESCAPE_ID; the reply is written
    /// into the output struct. A return of 0 (CISTATUS_OK) means success.
    /// </summary>
    internal abstract class Gdi32APICI : Gdi32API
    {
        /// <summary>
        /// Passed as nEscape on every CI call; the DI path uses 0x7003, and these two IDs are what
        /// keep CI and DI requests apart at the ExtEscape boundary.
        /// </summary>
        internal const int PRIRETIA_ESCAPE_ID = 0x7001;

        #region CI commands

        /// <summary>
        /// Command codes run from 0x01 to 0x15 without gaps. Here a Get and its Set are
        /// neighbouring codes (GetRegistryData 0x03, SetRegistryData 0x04), unlike the DI path,
        /// where a Set is its Get plus 0x80. A new CI command therefore needs its own unused value.
        /// </summary>
        internal const UInt32 CWDDECMD_GetChipSetID = 0x01;
        internal const UInt32 CWDDECMD_GetAsicID = 0x02;
        internal const UInt32 CWDDECMD_GetRegistryData = 0x03;
        internal const UInt32 CWDDECMD_SetRegistryData = 0x04;
        internal const UInt32 CWDDECMD_HideModeSet = 0x05;
        internal const UInt32 CWDDECMD_GetWorkStationFlag = 0x06;
        internal const UInt32 CWDDECMD_GetDriverCaps = 0x07;
        internal const UInt32 CWDDECMD_GetTheaterMode = 0x08;
        internal const UInt32 CWDDECMD_GetUserSelections = 0x09;
        internal const UInt32 CWDDECMD_SetUserSelections = 0x0A;
        internal const UInt32 CWDDECMD_GetRotation = 0x0B;
        internal const UInt32 CWDDECMD_SetRotation = 0x0C;
        internal const UInt32 CWDDECMD_ValidationRotation = 0x0D;
        internal const UInt32 CWDDECMD_GetAceAspect = 0x0E;
        internal const UInt32 CWDDECMD_RestoreAceDefault = 0x0F;
        internal const UInt32 CWDDECMD_GetVideoBiosInfo = 0x10;
        internal const UInt32 CWDDECMD_MultiVPUControl = 0x11;
        internal const UInt32 CWDDECMD_GetMultiVPUCaps = 0x12;
        internal const UInt32 CWDDECMD_GetDriverDumpData = 0x13;
        internal const UInt32 CWDDECMD_GetVldMode = 0x14;
        internal const UInt32 CWDDECMD_SetVldMode = 0x15;

        #endregion

        /// <summary>
        /// Registry value types, as the registry numbers them.
        /// </summary>
        internal const int CI_REGISTRY_STRING_TYPE = 1;
        /// <summary>
        /// Registry type 4 is REG_DWORD and 1 is REG_SZ. DwordSize is the byte count of a DWORD
        /// value, which is what ulDataSize holds alongside CI_REGISTRY_DWORD_TYPE.
        /// </summary>
        internal const int CI_REGISTRY_DWORD_TYPE = 4;
        internal const int DwordSize = 4;

        /// <summary>
        /// Declared const so it can size sulVLDParticipants in CIVLDMODESET. Changing it changes
        /// that struct's marshalled size (16 bytes of fields plus 4 bytes per participant) and so
        /// the bytes the driver receives.
        /// </summary>
        internal const int CI_VLD_MAX_PARTICIPANTS = 4;

        internal const UInt32 HIDEMODE_SETUNHIDDEN = 0;
        internal const UInt32 HIDEMODE_SETHIDDEN = 1;

        /// <summary>
        /// ulFunction of a MultiVPUControl request.
        /// </summary>
        internal const UInt32 CI_VPUMULTI_GET = 1;
        internal const UInt32 CI_VPUMULTI_SET = 2;
        internal const UInt32 CI_VPUMULTI_GETSLAVESTATUS = 3;

        /// <summary>
        /// Defined from Gdi32API's DEM_OK and DEM_ERR_INVALID_PARAM, so a CI status of 0 or 3
        /// already equals the matching DEM status and needs no translation.
        /// </summary>
        internal enum GddiApiStatus
        {
            CISTATUS_OK = DEM_OK,
            CISTATUS_INVALID_PARAM = DEM_ERR_INVALID_PARAM
        }

        /// <summary>
        /// Stereo emitter bits of CIDRIVERCAPS.ulDriverCaps1; each is also the STEREOSUPPORTTYPE
        /// value reported for it.
        /// </summary>
        internal enum CIDRIVERCAPSSTEREO : uint
        {
            /// <summary>
            /// Each member takes its number from STEREOSUPPORTTYPE, so a bit found in ulDriverCaps1
            /// is already the support type to report. Renumbering either enum changes which
            /// capability bits are tested.
            /// </summary>
            CIDC_NO_STEREO_EMITTER = STEREOSUPPORTTYPE.NOT_SUPPORT,
            CIDC_HW_STEREO_EMITTER = STEREOSUPPORTTYPE.STEREO_HAS_CONNECTOR,
            CIDC_DUALCARD_STEREO_EMITTER = STEREOSUPPORTTYPE.STEREO_BLUE_LINE
        }

        #region Payloads and replies

        /// <summary>
        /// Single-value reply shape with the value in ulData, 8 bytes. The user selections,
        /// rotation and two-devices-in-one-adapter packets all answer into it, as their ExtEscape
        /// overloads show.
        /// </summary>
        internal struct CIULONG
        {
            internal UInt32 ulSize;
            internal UInt32 ulData;
        }

        internal struct CICHIPSETID { }

        internal struct CIASICID { }

        /// <summary>
        /// Reply to a header-only request. Unlike most replies it has no leading ulSize, so it
        /// marshals to exactly 4 bytes.
        /// </summary>
        internal struct CIWSINFO
        {
            internal UInt32 ulWSCaps1;
        }

        /// <summary>
        /// ulDriverCaps1 is where the CIDRIVERCAPSSTEREO bits are read.
        /// </summary>
        internal struct CIDRIVERCAPS
        {
            internal UInt32 ulSize;
            internal UInt32 ulDriverCaps1;
        }

        /// <summary>
        /// Serves both as the reply to a bare header and as the payload of
        /// CWDDECMD_CIOVLTHEATERMODE. Five UInt32 fields plus the two-entry ulPadding make 28
        /// bytes.
        /// </summary>
        internal struct CIOVLTHEATERMODE
        {
            internal UInt32 ulSize;
            internal UInt32 ulOvlTheaterMode;
            internal UInt32 ulOvlSavedSettings;
            internal UInt32 ulOvlDisableFlags;
            internal UInt32 ulFlags;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            internal UInt32[] ulPadding;
        }

        internal struct CIUSERSELECTIONS { }

        internal struct CIROTATION { }

        internal struct CIMOUSEORIENTATION { }

        internal struct CIACEASPECT { }

        internal struct CIVIDEOBIOSINFO { }

        internal struct CIDRIVERDUMP { }

        /// <summary>
        /// Sent inside CWDDECMD_CIHIDEMODESET and also the reply shape of that request, so the
        /// driver answers in the same 8-byte layout.
        /// </summary>
        internal struct CIHIDEMODESET
        {
            internal UInt32 ulSize;
            internal UInt32 ulFunction;
        }

        /// <summary>
        /// Whichever CI_VPUMULTI_* function ulFunction names, the reply is read as CIMULTIVPUSTATUS
        /// (see the CWDDECMD_CIMULTIVPU overload).
        /// </summary>
        internal struct CIMULTIVPU
        {
            internal UInt32 ulSize;
            internal UInt32 ulFunction;
            internal UInt32 ulArg1;
        }

        /// <summary>
        /// Seven UInt32 fields, 28 bytes, written back by the driver for a CWDDECMD_CIMULTIVPU
        /// packet.
        /// </summary>
        internal struct CIMULTIVPUSTATUS
        {
            internal UInt32 ulSize;
            internal UInt32 ulMVPUState;
            internal UInt32 ulCurrentSlaves;
            internal UInt32 ulDongleDisplayIndex;
            internal UInt32 ulMVPUMaxFBSize;
            internal UInt32 ulMVPUMaxVisFBSize;
            internal UInt32 ulMVPUMaxPipes;
        }

        /// <summary>
        /// Up to four adapters take part in multi-VPU; cAdapterPathN is the device key of the
        /// adapter whose bit is 1 &lt;&lt; N in the masks.
        /// </summary>
        internal struct CIMULTIVPUCAPS
        {
            internal UInt32 ulAdapterCount;
            /// <summary>
            /// Example: a masters mask of 0x5 has bits 0 and 2 set, naming the adapters in
            /// cAdapterPath0 and cAdapterPath2.
            /// </summary>
            internal UInt32 ulPossibleMVPUMasters;
            internal UInt32 ulPossibleMVPUSlaves;
            /// <summary>
            /// Each path is a fixed 256-byte ANSI buffer holding at most 255 characters plus the
            /// null, so the whole reply is 3 × 4 + 4 × 256 = 1036 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            internal string cAdapterPath0;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            internal string cAdapterPath1;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            internal string cAdapterPath2;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            internal string cAdapterPath3;
        }

        /// <summary>
        /// The device key of the other display; the reply's ulData is 0 when both sit on one
        /// adapter.
        /// </summary>
        internal struct CI2DEVICESIN1ADAPTER
        {
            /// <summary>
            /// One 256-byte ANSI field, so the CWDDECMD_CI2DEVICESIN1ADAPTER packet is 12 + 256 =
            /// 268 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            internal string cDeviceKey;
        }

        /// <summary>
        /// pValueName points at the ANSI value name and pData at the value bytes; ulDataSize is
        /// the byte count (on a read, the capacity in and the length out).
        /// </summary>
        internal struct CIREGISTRYDATA
        {
            /// <summary>
            /// Because of the two pointers, the size depends on the process: 24 bytes in 32-bit and
            /// 40 in 64-bit (4 bytes of padding after ulSize and 4 at the end). Sizes should
            /// therefore come from Marshal.SizeOf rather than a fixed number.
            /// </summary>
            internal UInt32 ulSize;
            /// <summary>
            /// pValueName and pData are bare addresses. The marshaler copies only the pointer
            /// values, so the name and data buffers have to be unmanaged memory that stays
            /// allocated until ExtEscape returns.
            /// </summary>
            internal IntPtr pValueName;
            internal IntPtr pData;
            internal UInt32 ulDataSize;
            internal UInt32 ulType;
            internal UInt16 usDevice;
            internal UInt16 usDeviceAsciiCode;
        }

        /// <summary>
        /// Four UInt32 fields plus CI_VLD_MAX_PARTICIPANTS entries make 32 bytes, or 44 with the
        /// header in CWDDECMD_CIVLDMODESET.
        /// </summary>
        internal struct CIVLDMODESET
        {
            internal UInt32 ulSize;
            internal UInt32 ulFlags;
            internal UInt32 ulVLDMode;
            internal UInt32 ulVLDParticipants;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = CI_VLD_MAX_PARTICIPANTS)]
            internal UInt32[] sulVLDParticipants;
        }

        /// <summary>
        /// Reply both for a bare GetVldMode header and for the CWDDECMD_CIVLDMODESET packet. It
        /// carries only ulSize, 4 bytes.
        /// </summary>
        internal struct CIVLDMODEGET
        {
            internal UInt32 ulSize;
        }

        #endregion

        #region Header and payload packets

        /// <summary>
        /// Each packet puts its CWDDECMD header first with InAndOut right behind it, so one ref
        /// argument hands the driver header and payload as one contiguous input. Here
        /// CIREGISTRYDATA is pointer-aligned: in a 64-bit process the payload starts at offset 16
        /// and the packet is 56 bytes, while in 32-bit it is 12 + 24 = 36.
        /// </summary>
        internal struct CWDDECMD_CIREGISTRYDATA
        {
            internal CWDDECMD cmd;
            internal CIREGISTRYDATA InAndOut;
        }

        /// <summary>
        /// 12 + 8 = 20 bytes. That is the cbInput for this request, and the whole-input size the
        /// header's ulSize reports.
        /// </summary>
        internal struct CWDDECMD_CIHIDEMODESET
        {
            internal CWDDECMD cmd;
            internal CIHIDEMODESET InAndOut;
        }

        internal struct CWDDECMD_CIOVLTHEATERMODE
        {
            internal CWDDECMD cmd;
            internal CIOVLTHEATERMODE InAndOut;
        }

        internal struct CWDDECMD_CIUSERSELECTIONS
        {
            internal CWDDECMD cmd;
            internal CIUSERSELECTIONS InAndOut;
        }

        internal struct CWDDECMD_CIROTATION
        {
            internal CWDDECMD cmd;
            internal CIROTATION InAndOut;
        }

        internal struct CWDDECMD_CIMOUSEORIENTATION
        {
            internal CWDDECMD cmd;
            internal CIMOUSEORIENTATION InAndOut;
        }

        internal struct CWDDECMD_CIMULTIVPU
        {
            internal CWDDECMD cmd;
            internal CIMULTIVPU InAndOut;
        }

        internal struct CWDDECMD_CI2DEVICESIN1ADAPTER
        {
            internal CWDDECMD cmd;
            internal CI2DEVICESIN1ADAPTER InAndOut;
        }

        internal struct CWDDECMD_CIVLDMODESET
        {
            internal CWDDECMD cmd;
            internal CIVLDMODESET InAndOut;
        }

        #endregion

        #region Kernel-mode escape path (Gdi32APILHCI)

        internal struct PRIRETIA_LHESCAPE_HDR { }

        internal struct D3DKMT_ESCAPE { }

        internal struct D3DKMT_OPENADAPTERFROMHDC { }

        #endregion

        #region ExtEscape, one overload per request and reply shape

        /// <summary>
        /// All overloads bind to the same gdi32 ExtEscape export and differ only in their ref
        /// types, which tell the marshaler what to copy in and back. This group takes a bare
        /// 12-byte header as input, so only the reply struct varies.
        /// </summary>
        [DllImport("gdi32.dll")]
        internal static extern int ExtEscape(IntPtr hdc, int nEscape, int cbInput, ref CWDDECMD lpszInData, int cbOutput, ref CICHIPSETID lpszOutData);
        [DllImport("gdi32.dll")]
        internal static extern int ExtEscape(IntPtr hdc, int nEscape, int cbInput, ref CWDDECMD lpszInData, int cbOutput, ref CIASICID lpszOutData);
        [DllImport("gdi32.dll")]
        internal static extern int ExtEscape(IntPtr hdc, int nEscape, int cbInput, ref CWDDECMD lpszInData, int cbOutput, ref CIWSINFO lpszOutData);
        [DllImport("gdi32.dll")]
        internal static extern int ExtEscape(IntPtr hdc, int nEscape, int cbInput, ref CWDDECMD lpszInData, int cbOutput, ref CIDRIVERCAPS lpszOutData);
        [DllImport("gdi32.dll")]
        internal static extern int ExtEscape(IntPtr hdc, int nEscape, int cbInput, ref CWDDECMD lpszInData, int cbOutput, ref CIOVLTHEATERMODE lpszOutData);
        [DllImport("gdi32.dll")]
        internal static extern int ExtEscape(IntPtr hdc, int nEscape, int cbInput, ref CWDDECMD lpszInData, int cbOutput, ref CIUSERSELECTIONS lpszOutData);
        [DllImport("gdi32.dll")]
        internal static extern int ExtEscape(IntPtr hdc, int nEscape, int cbInput, ref CWDDECMD lpszInData, int cbOutput, ref CIROTATION lpszOutData);
        [DllImport("gdi32.dll")]
        internal static extern int ExtEscape(IntPtr hdc, int nEscape, int cbInput, ref CWDDECMD lpszInData, int cbOutput, ref CIMOUSEORIENTATION lpszOutData);
        [DllImport("gdi32.dll")]
        internal static extern int ExtEscape(IntPtr hdc, int nEscape, int cbInput, ref CWDDECMD lpszInData, int cbOutput, ref CIACEASPECT lpszOutData);
        /// <summary>
        /// The reply here is a single pointer-sized value, 4 bytes in a 32-bit process and 8 in a
        /// 64-bit one, which cbOutput has to match.
        /// </summary>
        [DllImport("gdi32.dll")]
        internal static extern int ExtEscape(IntPtr hdc, int nEscape, int cbInput, ref CWDDECMD lpszInData, int cbOutput, ref IntPtr lpszOutData);
        [DllImport("gdi32.dll")]
        internal static extern int ExtEscape(IntPtr hdc, int nEscape, int cbInput, ref CWDDECMD lpszInData, int cbOutput, ref CIVIDEOBIOSINFO lpszOutData);
        [DllImport("gdi32.dll")]
        internal static extern int ExtEscape(IntPtr hdc, int nEscape, int cbInput, ref CWDDECMD lpszInData, int cbOutput, ref CIMULTIVPUCAPS lpszOutData);
        [DllImport("gdi32.dll")]
        internal static extern int ExtEscape(IntPtr hdc, int nEscape, int cbInput, ref CWDDECMD lpszInData, int cbOutput, ref CIDRIVERDUMP lpszOutData);
        [DllImport("gdi32.dll")]
        internal static extern int ExtEscape(IntPtr hdc, int nEscape, int cbInput, ref CWDDECMD lpszInData, int cbOutput, ref CIVLDMODEGET lpszOutData);
        /// <summary>
        /// The driver writes a CIREGISTRYDATA into the separate output struct, so the length read
        /// after a call comes from the reply's ulDataSize, not from the packet.
        /// </summary>
        [DllImport("gdi32.dll")]
        internal static extern int ExtEscape(IntPtr hdc, int nEscape, int cbInput, ref CWDDECMD_CIREGISTRYDATA lpszInData, int cbOutput, ref CIREGISTRYDATA lpszOutData);
        [DllImport("gdi32.dll")]
        internal static extern int ExtEscape(IntPtr hdc, int nEscape, int cbInput, ref CWDDECMD_CIHIDEMODESET lpszInData, int cbOutput, ref CIHIDEMODESET lpszOutData);
        /// <summary>
        /// Theater mode and mouse orientation packets get the same pointer-sized reply as the
        /// IntPtr overload above.
        /// </summary>
        [DllImport("gdi32.dll")]
        internal static extern int ExtEscape(IntPtr hdc, int nEscape, int cbInput, ref CWDDECMD_CIOVLTHEATERMODE lpszInData, int cbOutput, ref IntPtr lpszOutData);
        [DllImport("gdi32.dll")]
        internal static extern int ExtEscape(IntPtr hdc, int nEscape, int cbInput, ref CWDDECMD_CIUSERSELECTIONS lpszInData, int cbOutput, ref CIULONG lpszOutData);
        [DllImport("gdi32.dll")]
        internal static extern int ExtEscape(IntPtr hdc, int nEscape, int cbInput, ref CWDDECMD_CIROTATION lpszInData, int cbOutput, ref CIULONG lpszOutData);
        [DllImport("gdi32.dll")]
        internal static extern int ExtEscape(IntPtr hdc, int nEscape, int cbInput, ref CWDDECMD_CIMOUSEORIENTATION lpszInData, int cbOutput, ref IntPtr lpszOutData);
        [DllImport("gdi32.dll")]
        internal static extern int ExtEscape(IntPtr hdc, int nEscape, int cbInput, ref CWDDECMD_CIMULTIVPU lpszInData, int cbOutput, ref CIMULTIVPUSTATUS lpszOutData);
        [DllImport("gdi32.dll")]
        internal static extern int ExtEscape(IntPtr hdc, int nEscape, int cbInput, ref CWDDECMD_CI2DEVICESIN1ADAPTER lpszInData, int cbOutput, ref CIULONG lpszOutData);
        [DllImport("gdi32.dll")]
        internal static extern int ExtEscape(IntPtr hdc, int nEscape, int cbInput, ref CWDDECMD_CIVLDMODESET lpszInData, int cbOutput, ref CIVLDMODEGET lpszOutData);

        #endregion
    }
}
