/*
 * Declares the byte-level contract of the DI escape path: command codes for the DIREQUEST header,
 * the flag, item and connector values found in replies, and the fixed-layout structures that make
 * up the data block. Every DI call goes through the single ExtEscape overload that takes byte
 * arrays. A call therefore places a 32-byte DIREQUEST and a structure's bytes in one input buffer,
 * and reads the driver's rewritten block back out of the output buffer. No structure declares
 * StructLayout, so the C# defaults hold: sequential fields, natural alignment and ANSI fixed
 * strings, with sizes and offsets following from field order alone. Reordering, retyping or
 * resizing a field moves every later offset the driver reads.
 */
using System;
using System.Runtime.InteropServices;

namespace PRIRETIA.ACE.DEM.Graphics
{
    /// <summary>
    /// Declarations for the DI path: the structures a DemDriverDI call fills or sends, with the
    /// flag and item values read from them. Field order is the layout the driver reads.
    /// </summary>
    internal abstract class Gdi32APIDI : Gdi32API
    {
        /// <summary>
        /// nEscape for every DI call. CI requests go under 0x7001 with different packet shapes, and
        /// the two IDs keep the paths apart.
        /// </summary>
        internal const int DI_ESCAPE_ID = 0x7003;

        #region DI commands

        /// <summary>
        /// A Set command is its Get command plus DI_SET, so the driver keeps what a Set gives for
        /// the matching Get.
        /// </summary>
        internal const UInt32 DI_SET = 0x80;
        /// <summary>
        /// Example: DI_GetDisplayConfig 0x25 plus DI_SET gives 0xA5, the code that sets what 0x25
        /// returns. Since every Get code here stays below 0x80, adding DI_SET and OR-ing it in give
        /// the same result. A new Get code of 0x80 or more would clash with the Set range.
        /// </summary>
        internal const UInt32 DI_GetSavedPath = 0x01;
        internal const UInt32 DI_GetDriverVersion = 0x02;
        internal const UInt32 DI_GetAdapterCaps = 0x03;
        internal const UInt32 DI_GetDisplayCrtcOwner = 0x04;
        internal const UInt32 DI_GetAdapterConfig = 0x05;
        internal const UInt32 DI_GetAdapterInfo = 0x06;
        internal const UInt32 DI_GetAdapterAdjustCaps = 0x07;
        internal const UInt32 DI_GetAdapterAdjustInfo = 0x08;
        internal const UInt32 DI_GetAdapterAdjustData = 0x09;
        internal const UInt32 DI_GetAdapterDriverConfig = 0x0A;
        internal const UInt32 DI_GetAdapterDriverInfo = 0x0B;
        internal const UInt32 DI_GetAdapterCRTCMapping = 0x0C;
        internal const UInt32 DI_GetAdapterDisplayMapping = 0x0D;
        internal const UInt32 DI_GetAdapterNumOfPossibleMode = 0x0E;
        internal const UInt32 DI_GetAdapterPossibleMode = 0x0F;
        internal const UInt32 DI_GetAdapterOverlayInfo = 0x10;
        internal const UInt32 DI_AdapterFlushSaveData = 0x11;
        internal const UInt32 DI_GetAdapterPowerFeature = 0x12;
        internal const UInt32 DI_GetAdapterPowerState = 0x13;
        internal const UInt32 DI_GetAdapterPowerCaps = 0x14;
        internal const UInt32 DI_GetAdapterClockInfo = 0x15;
        internal const UInt32 DI_GetAdapterODClockInfo = 0x16;
        internal const UInt32 DI_GetAdapterPowerStateOptions = 0x17;
        internal const UInt32 DI_GetAdapterEventsPowerCaps = 0x18;
        internal const UInt32 DI_GetAdapterPowerModeEverything = 0x19;
        internal const UInt32 DI_GetAdapterRefreshRateCaps = 0x1A;
        internal const UInt32 DI_GetAdapterRefreshRateOption = 0x1B;
        internal const UInt32 DI_GetGamma16 = 0x1C;
        internal const UInt32 DI_GetControllerConfig = 0x1D;
        /// <summary>
        /// This Set is numbered as a command of its own inside the Get range, rather than as a Get
        /// plus DI_SET.
        /// </summary>
        internal const UInt32 DI_SetControllerConfigDouble = 0x1E;
        internal const UInt32 DI_GetOverlayInfo = 0x1F;
        internal const UInt32 DI_GetOverlayData = 0x20;
        internal const UInt32 DI_GetDisplayCaps = 0x21;
        internal const UInt32 DI_GetDDCInfo = 0x22;
        internal const UInt32 DI_GetDDCInfoEx = 0x23;
        internal const UInt32 DI_GetDisplayInfo = 0x24;
        internal const UInt32 DI_GetDisplayConfig = 0x25;
        internal const UInt32 DI_GetDisplayLimits = 0x26;
        internal const UInt32 DI_GetControllerInfo = 0x27;
        internal const UInt32 DI_GetControllerView = 0x28;
        internal const UInt32 DI_GetControllerEnumRefresh = 0x29;
        internal const UInt32 DI_GetDisplayDeviceConfig = 0x2A;
        internal const UInt32 DI_GetDisplayOption = 0x2B;
        internal const UInt32 DI_GetControllerTimingData = 0x2C;
        internal const UInt32 DI_GetDisplayCustomizedMode = 0x2D;
        internal const UInt32 DI_ValidateDisplayCustomizedMode = 0x2E;
        internal const UInt32 DI_DeleteDisplayCustomizedMode = 0x2F;
        internal const UInt32 DI_GetXDTVMode = 0x30;
        internal const UInt32 DI_GetDisplayDeviceInfo = 0x31;
        internal const UInt32 DI_GetControllerMode = 0x32;
        internal const UInt32 DI_GetDisplayAdjustmentInfoEx = 0x33;
        internal const UInt32 DI_GetDisplayAdjustmentData = 0x34;
        internal const UInt32 DI_GetUnderScanInfo = 0x35;
        internal const UInt32 DI_GetUnderScanModeInfo = 0x36;
        internal const UInt32 DI_GetTemperatureOffset = 0x37;
        internal const UInt32 DI_GetRemoteTemperature = 0x38;
        /// <summary>
        /// 0x39 is the highest Get code, which leaves room below 0x80 for new ones before they
        /// would reach the DI_SET bit.
        /// </summary>
        internal const UInt32 DI_GetDisplayOutputDescriptor = 0x39;

        #endregion

        /// <summary>
        /// Header of a DI request: cmd.ulEscape32 is the command and lArgs the display or
        /// controller index and the further arguments of the call; the data block follows, and the
        /// driver answers by rewriting it.
        /// </summary>
        internal struct DIREQUEST
        {
            internal CWDDECMD cmd;
            /// <summary>
            /// Always five Int32 slots, 20 bytes, whether or not a command uses them all. This
            /// makes DIREQUEST 12 + 20 = 32 bytes, so the data block starts at byte 32 of the
            /// input.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            internal Int32[] lArgs;
        }

        /// <summary>
        /// Both buffers are plain byte arrays passed as pointers. The driver reads cbInput bytes
        /// and writes up to cbOutput bytes, so neither count may exceed its array's length; [Out]
        /// brings the written bytes back into lpszOutData.
        /// </summary>
        [DllImport("gdi32.dll")]
        internal static extern int ExtEscape(IntPtr hdc, int nEscape, int cbInput, byte[] lpszInData, int cbOutput, [Out] byte[] lpszOutData);
        #region Codes and flags

        /// <summary>
        /// 0 equals DEM_OK, so a DI result of no error is also the DEM success status.
        /// </summary>
        internal enum DI_Error
        {
            DI_ERR_NONE = DEM_OK
        }

        /// <summary>
        /// DI_ADJUSTMENTINFOEX.ulFlags: the new value takes effect only after a mode switch.
        /// </summary>
        internal enum ADJUST_FLAGS : uint
        {
            ADJUST_NEED_MODE_SWITCH = 0x1
        }

        /// <summary>
        /// Display adjustment items of a TV (DIGet/SetDisplayAdjustmentData).
        /// </summary>
        internal enum CUIDI
        {
            /// <summary>
            /// Items are numbered from 1 to 10, and 0 names no item. Contrast is 2 and saturation 1
            /// here, the reverse of their order in DISPLAYINFO, so these numbers are not field
            /// positions.
            /// </summary>
            CUIDA_SATURATION = 1,
            CUIDA_CONTRAST = 2,
            CUIDA_OVERSCAN = 3,
            CUIDA_VIDEO_STANDARD = 4,
            CUIDA_MULTIMEDIA = 5,
            CUIDA_VIDEO_FORMAT = 6,
            CUIDA_TFC = 7,
            CUIDA_FILTER_S_VIDEO = 8,
            CUIDA_FILTER_COMPOSITE = 9,
            CUIDA_DOTCRAWL = 10
        }

        internal enum DISPLAYDDCINFOFLAGS : uint
        {
            BUILTIN_AUDIO_HWDEVICE = 0x1
        }

        /// <summary>
        /// Unlike the other enums, this one is 64-bit, so it has to be cast before being combined
        /// with the UInt32 fields of these structures.
        /// </summary>
        internal enum SUPPORTED_CONNECTION_TYPES : long
        {
            CHECK_MVPU_ANALOG = 0x1
        }

        internal enum DISPLAYOUTPUTDESCRIPTORFLAGS : uint
        {
            DISPLAY_MVPU_CAPABLE = 0x1
        }

        internal enum DI_OUTPUT_CONNECTOR_TYPE : uint
        {
            /// <summary>
            /// Connector types are values, not bits: compare them with equality, and treat both 12
            /// and 13 as HDMI.
            /// </summary>
            OUTPUT_CONNECTOR_HDMI = 12,
            OUTPUT_CONNECTOR_HDMI_SINGLE = 13
        }

        /// <summary>
        /// DISPLAYGETDEVICECONFIG.ulDeviceConfigCapEx: the force-mode bits are valid.
        /// </summary>
        internal enum DeviceConfigCapEx : uint
        {
            DISPLAY_GETDEVICECONFIG_1 = 0x1
        }

        /// <summary>
        /// Force-mode bits of ulDeviceConfigCap (supported) and ulOverrideDeviceData (enabled).
        /// </summary>
        internal enum EDIDOverRide : uint
        {
            /// <summary>
            /// Example: ulDeviceConfigCap 0x7 means all three forced modes are supported, and
            /// ulOverrideDeviceData 0x2 means only 1080i is enabled.
            /// </summary>
            FORCE720P = 0x1,
            FORCE1080I = 0x2,
            FORCE1080P = 0x4
        }

        /// <summary>
        /// DISPLAYSETDEVICECONFIG.ulDeviceConfigOption; 1 (override) and 2 (dongle) are the
        /// other options.
        /// </summary>
        internal enum EDeviceSettingsOptionDefine : uint
        {
            DISPLAY_TROUBLESHOOTING_SETTINGS = 3
        }

        internal enum Display_Caps_Extended : uint
        {
            /// <summary>
            /// A bit of DISPLAYCAPS.ulExtendedCaps, which is separate from the DISPLAY_CAP bits in
            /// ulConfig.
            /// </summary>
            DISPLAY_SUPPORT_CUSTOM_MODE = 0x1
        }

        #endregion

        #region Structures

        /// <summary>
        /// Four signed values, 16 bytes. The same block is embedded in CONTROLLEROVERLAYINFO, in
        /// DI_ADJUSTMENTINFOEX and nineteen times in DISPLAYINFO, so changing it shifts every
        /// offset in those structures.
        /// </summary>
        internal struct ADJUSTMENTINFO
        {
            internal Int32 lDefault;
            internal Int32 lMin;
            internal Int32 lMax;
            internal Int32 lStep;
        }

        /// <summary>
        /// One-value reply blocks: 4 bytes for the long and ulong forms, and a 256-byte ANSI buffer
        /// of at most 255 characters for the string form.
        /// </summary>
        internal struct OUTPUTLONG
        {
            internal Int32 lValue;
        }

        internal struct OUTPUTULONG
        {
            internal UInt32 ulValue;
        }

        internal struct OUTPUTSTRING
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            internal string cValue;
        }

        internal struct CRTCOWNED
        {
            internal UInt32 ulOwnedCRTCs;
        }

        internal struct ADAPTERCAPS { }

        internal struct ADAPTERINFO { }

        internal struct ADAPTERCONFIG
        {
            internal UInt32 ulSize;
            internal UInt32 ulConfig;
            internal UInt32 ulValue;
        }

        internal struct DI_ADAPTERADJUSTCAPS { }

        internal struct DI_ADAPTERADJUSTINPUT { }

        internal struct DI_ADAPTERADJUSTINFO { }

        internal struct DI_ADAPTERDRIVERCONFIG { }

        internal struct DRIVERINFO { }

        internal struct DI_POSSIBLECRTCMAPPING { }

        internal struct DI_POSSIBLEDISPLAYMAPPINGS { }

        internal struct DI_POSSIBLEMODEREQUEST_INFO { }

        internal struct DI_POSSIBLEMODES_TMP { }

        internal struct CONTROLLERCONFIG { }

        internal struct CONTROLLERCONFIGDOUBLE { }

        internal struct CONTROLLERINFO { }

        internal struct CONTROLLERMODE { }

        /// <summary>
        /// One record the driver still has to save: cStrName is the registry value name and
        /// ulReturnSize the byte count held in ulBuffer.
        /// </summary>
        internal struct SAVEDATA
        {
            /// <summary>
            /// 256 ANSI bytes of name, 4 bytes of count and 1024 bytes of buffer make 1284. With
            /// ulReturnSize 8, only ulBuffer[0] and ulBuffer[1] hold data, and the count can be at
            /// most 1024.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            internal string cStrName;
            internal UInt32 ulReturnSize;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            internal UInt32[] ulBuffer;
        }

        internal struct DI_POWERFEATURE
        {
            internal UInt32 ulSize;
            internal UInt32 ulFeature;
            internal UInt32 ulState;
            internal UInt32 ulDefaultState;
        }

        internal struct POWERSETTING
        {
            internal UInt32 ulSize;
            internal UInt32 ulRequestedPowerState;
            internal UInt32 ulCurrentPowerState;
        }

        /// <summary>
        /// sPowerState holds 8 values per power state (flags, memory clock, core clock, refresh
        /// rate, then reserved) for up to 6 states.
        /// </summary>
        internal struct ADAPTERPOWERCAPS
        {
            internal UInt32 ulSize;
            internal UInt32 ulAPIVersion;
            internal UInt32 ulNumberofPowerStates;
            internal UInt32 ulFlags;
            /// <summary>
            /// Power state n occupies sPowerState[n * 8] to [n * 8 + 7]. For state 2, the flags are
            /// at 16, the memory clock at 17, the core clock at 18 and the refresh rate at 19.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
            internal UInt32[] sPowerState;
            /// <summary>
            /// The single byte is followed by 3 padding bytes so the next UInt32 lands on a 4-byte
            /// boundary: ucOverdriveVersion is at offset 208, ulOverdriveThermalController at 212,
            /// ulOverdriveInterruptBitmap at 216 and ulReserved from 220.
            /// </summary>
            internal byte ucOverdriveVersion;
            internal UInt32 ulOverdriveThermalController;
            internal UInt32 ulOverdriveInterruptBitmap;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)Constants.ADL_OVERDRIVE8_NUMBER_OF_RESERVED)]
            internal UInt32[] ulReserved;
        }

        /// <summary>
        /// Six clock values, 24 bytes. DI_ADAPTERCLOCK_INFO holds one for the core and one for
        /// memory, 8 + 24 + 24 = 56 bytes.
        /// </summary>
        internal struct DI_CLOCKINFO
        {
            internal UInt32 ulDefaultClk;
            internal UInt32 ulCurrentClk;
            internal UInt32 ulMaxSetClk;
            internal UInt32 ulMinSetClk;
            internal UInt32 ulStepClk;
            internal UInt32 ulRequestedClk;
        }

        internal struct DI_ADAPTERCLOCK_INFO
        {
            internal UInt32 ulSize;
            internal UInt32 ulFlag;
            internal DI_CLOCKINFO sCoreClk;
            internal DI_CLOCKINFO sMemoryClk;
        }

        internal struct DI_ADAPTERCLOCK_CONFIG
        {
            internal UInt32 ulSize;
            internal UInt32 ulFlag;
            internal UInt32 ulMemClk;
            internal UInt32 ulCoreClk;
        }

        internal struct DI_POWERSTATEOPTIONS
        {
            internal UInt32 ulSize;
            internal UInt32 ulFeature;
            internal UInt32 ulOptions;
            internal UInt32 ulDefaults;
        }

        internal struct DI_EVENTSPOWERMODECAPS
        {
            internal UInt32 ulSize;
            internal UInt32 ulEventCaps;
        }

        /// <summary>
        /// Three entries, 12 bytes, as many as DI_EVENTSPOWERMODEINFOEVERYTHING has event records.
        /// </summary>
        internal struct DI_EVENTSPOWERMODEINDEX
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            internal UInt32[] ulIndex;
        }

        /// <summary>
        /// Eight UInt32 fields, 32 bytes per record.
        /// </summary>
        internal struct DI_EVENTPOWERMODE
        {
            internal UInt32 ulSize;
            internal UInt32 ulValidFields;
            internal UInt32 ulEventFlag;
            internal UInt32 ulEventID;
            internal UInt32 ulEventData;
            internal UInt32 ulPowerMode;
            internal UInt32 ulValidPowerModes;
            internal UInt32 ulDefaultPowerModes;
        }

        /// <summary>
        /// The three records are separate fields rather than an array, so they marshal inline
        /// without ByValArray: 8 + 3 × 32 = 104 bytes.
        /// </summary>
        internal struct DI_EVENTSPOWERMODEINFOEVERYTHING
        {
            internal UInt32 ulSize;
            internal UInt32 ulTriggerEventID;
            internal DI_EVENTPOWERMODE sEventPowerMode0;
            internal DI_EVENTPOWERMODE sEventPowerMode1;
            internal DI_EVENTPOWERMODE sEventPowerMode2;
        }

        internal struct DISPLAYREFRESHRATECAPS
        {
            internal UInt32 ulSize;
            internal UInt32 ulCapsFlag;
        }

        internal struct DISPLAYREFRESHRATE
        {
            internal UInt32 ulSize;
            internal UInt32 ulCapsFlag;
        }

        /// <summary>
        /// 256 entries of red, green, blue and a reserved value.
        /// </summary>
        internal struct CONTROLLERGAMMA16
        {
            internal UInt32 ulFlags;
            /// <summary>
            /// Entry i has red at triGamma16[4 * i], green at 4 * i + 1 and blue at 4 * i + 2. With
            /// ulFlags, the struct is 4 + 2048 = 2052 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
            internal UInt16[] triGamma16;
        }

        internal struct CONTROLLEROVERLAYINFO
        {
            internal ADJUSTMENTINFO sOverlayInfo;
        }

        /// <summary>
        /// ulAdjustable has one bit per overlay item, at its OverlayCallbackType shift.
        /// </summary>
        internal struct DIOVERLAYINFO
        {
            internal UInt32 ulAdjustable;
        }

        /// <summary>
        /// ulConfig is read with Gdi32API's DISPLAY_CAP bits. For example, 0x30 means both screen
        /// position items can be adjusted and 0xC0 both screen size items; ulExtendedCaps carries
        /// Display_Caps_Extended.
        /// </summary>
        internal struct DISPLAYCAPS
        {
            internal UInt32 ulSize;
            internal UInt32 ulConfig;
            internal UInt32 ulExtendedCaps;
        }

        internal struct DISPLAYDDCINFO
        {
            internal UInt32 ulSize;
            internal UInt32 ulSupportsDDC;
            internal UInt32 ulMaxHResolution;
            internal UInt32 ulMaxVResolution;
            internal UInt32 ulMaxRefresh;
            /// <summary>
            /// A fixed ANSI buffer sized by PriretiaApiConstants.MaxDisplayNameString. A longer
            /// name is cut to one character less than that size, leaving room for the null.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PriretiaApiConstants.MaxDisplayNameString)]
            internal string cDisplayName;
        }

        internal struct DISPLAYDDCINFOEX
        {
            internal UInt32 ulSize;
            internal UInt32 ulDDCInfoFlag;
        }

        /// <summary>
        /// The range of every display adjustment item.
        /// </summary>
        internal struct DISPLAYINFO
        {
            /// <summary>
            /// With nineteen ADJUSTMENTINFO blocks behind ulSize, the struct is 4 + 19 × 16 = 308
            /// bytes, and each block's offset is 4 + 16 × its position.
            /// </summary>
            internal UInt32 ulSize;
            internal ADJUSTMENTINFO Brightness;
            internal ADJUSTMENTINFO Contrast;
            internal ADJUSTMENTINFO Saturation;
            internal ADJUSTMENTINFO ColourControl;
            internal ADJUSTMENTINFO ScreenSizeVertical;
            internal ADJUSTMENTINFO ScreenSizeHorizontal;
            internal ADJUSTMENTINFO ScreenPosVertical;
            internal ADJUSTMENTINFO ScreenPosHorizontal;
            internal ADJUSTMENTINFO HorizontalSync;
            internal ADJUSTMENTINFO VerticalSync;
            internal ADJUSTMENTINFO CompositeSync;
            internal ADJUSTMENTINFO Overscan;
            internal ADJUSTMENTINFO SignalStandard;
            internal ADJUSTMENTINFO MultimediaPass;
            internal ADJUSTMENTINFO VideoFormat;
            internal ADJUSTMENTINFO LumaFlickerRemoval;
            internal ADJUSTMENTINFO FilterControlSVideo;
            internal ADJUSTMENTINFO FilterControlComp;
            internal ADJUSTMENTINFO DotCrawl;
        }

        /// <summary>
        /// The current value of every display adjustment item, in DISPLAYINFO's order.
        /// </summary>
        internal struct DISPLAYCONFIG
        {
            /// <summary>
            /// 4 + 19 × 4 = 80 bytes. Each value pairs with the DISPLAYINFO block of the same name,
            /// e.g. lOverscan with Overscan, whose lMin and lMax bound it.
            /// </summary>
            internal UInt32 ulSize;
            internal Int32 lBrightness;
            internal Int32 lContrast;
            internal Int32 lSaturation;
            internal Int32 lColourControl;
            internal Int32 lScreenSizeVertical;
            internal Int32 lScreenSizeHorizontal;
            internal Int32 lScreenPosVertical;
            internal Int32 lScreenPosHorizontal;
            internal Int32 lHorizontalSync;
            internal Int32 lVerticalSync;
            internal Int32 lCompositeSync;
            internal Int32 lOverscan;
            internal Int32 lSignalStandard;
            internal Int32 lMultimediaPassThru;
            internal Int32 lVideoFormat;
            internal Int32 lLumaFlickerRemoval;
            internal Int32 lFilterControlSVideo;
            internal Int32 lFilterControlComp;
            internal Int32 lDotCrawl;
        }

        internal struct DISPLAYLIMITS
        {
            internal UInt32 ulSize;
            internal UInt32 ulMaxHResolution;
            internal UInt32 ulMaxVResolution;
            internal UInt32 ulMaxRefresh;
            internal UInt32 ulUsePRIRETIAOverride;
        }

        internal struct CONTROLLERVIEW
        {
            /// <summary>
            /// The view size is signed and the refresh rate unsigned; 16 bytes in all.
            /// </summary>
            internal UInt32 ulSize;
            internal Int32 lViewResolutionCx;
            internal Int32 lViewResolutionCy;
            internal UInt32 ulRefreshRate;
        }

        internal struct DISPLAYGETDEVICECONFIG
        {
            internal UInt32 ulSize;
            internal UInt32 ulConnectorType;
            internal UInt32 ulDeviceConfigCap;
            internal UInt32 ulDeviceConfigCapEx;
            internal UInt32 ulDeviceData;
            internal UInt32 ulOverrideDeviceData;
        }

        internal struct DISPLAYSETDEVICECONFIG
        {
            internal UInt32 ulSize;
            internal UInt32 ulDeviceConfigOption;
            internal UInt32 ulDeviceData;
        }

        internal struct DI_DISPLAYOPTION
        {
            internal UInt32 ulSize;
            internal UInt32 ulOption;
            internal UInt32 ulValue;
        }

        /// <summary>
        /// Eleven UInt32 fields and four UInt16 overscan values make 44 + 8 = 52 bytes. There is no
        /// padding, since the UInt16 block ends on a 4-byte boundary, and each overscan value can
        /// hold at most 65535.
        /// </summary>
        internal struct CONTROLLERTIMINGDATA
        {
            internal UInt32 ulSize;
            internal UInt32 ulHTotal;
            internal UInt32 ulHDisp;
            internal UInt32 ulVTotal;
            internal UInt32 ulVDisp;
            internal UInt32 ulProgClockRate;
            internal UInt32 ulHSyncStart;
            internal UInt32 ulHSyncWidth;
            internal UInt32 ulVSyncStart;
            internal UInt32 ulVSyncWidth;
            internal UInt32 ulVActiveStart;
            internal UInt16 usHOverscanRight;
            internal UInt16 usHOverscanLeft;
            internal UInt16 usVOverscanBottom;
            internal UInt16 usVOverscanTop;
        }

        /// <summary>
        /// Seven UInt32 fields, 28 bytes, carrying the requested mode size next to its base mode
        /// size.
        /// </summary>
        internal struct DISPLAYCUSTOMIZEDMODE
        {
            internal UInt32 ulSize;
            internal UInt32 ulFlags;
            internal UInt32 ulModeWidth;
            internal UInt32 ulModeHeight;
            internal UInt32 ulBaseModeWidth;
            internal UInt32 ulBaseModeHeight;
            internal UInt32 ulRefreshRate;
        }

        /// <summary>
        /// Up to 10 modes of 8 values each: scan mode, then the EXDTVMode_INFO_OFFSET entries.
        /// </summary>
        internal struct DI_DISPLAYSUPPORTEDXDTVMODES_TMP
        {
            internal UInt32 ulSize;
            internal UInt32 ulNumOfXDTVModes;
            /// <summary>
            /// Mode k starts at sModes[k * 8] with its scan mode. For example, mode 3 starts at
            /// index 24, and the last of the 10 slots ends at index 79.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 80)]
            internal UInt32[] sModes;
        }

        internal struct DISPLAYDEVICEINFO
        {
            internal UInt32 ulSize;
            internal UInt32 ulTypeInfo;
            internal Int32 ulOutputType;
        }

        /// <summary>
        /// 24 bytes: ulInfoType, ulFlags and a 16-byte range. Test ulFlags against
        /// ADJUST_NEED_MODE_SWITCH to tell whether a new value needs a mode switch before it
        /// applies.
        /// </summary>
        internal struct DI_ADJUSTMENTINFOEX
        {
            internal UInt32 ulInfoType;
            internal UInt32 ulFlags;
            internal ADJUSTMENTINFO sRangeInfo;
        }

        /// <summary>
        /// Ten UInt32 values, 40 bytes. UNDERSCANDESC below carries one chosen size and position,
        /// 16 bytes.
        /// </summary>
        internal struct UNDERSCANINFO
        {
            internal UInt32 ulMinWidth;
            internal UInt32 ulMaxWidth;
            internal UInt32 ulMinHeight;
            internal UInt32 ulMaxHeight;
            internal UInt32 ulHStep;
            internal UInt32 ulVStep;
            internal UInt32 ulDefaultWidth;
            internal UInt32 ulDefaultHeight;
            internal UInt32 ulDefaultPositionX;
            internal UInt32 ulDefaultPositionY;
        }

        internal struct UNDERSCANDESC
        {
            internal UInt32 ulWidth;
            internal UInt32 ulHeight;
            internal UInt32 ulPositionX;
            internal UInt32 ulPositionY;
        }

        internal struct DI_DISPLAYOUTPUTDESCRIPTOR
        {
            /// <summary>
            /// Read with DISPLAY_MVPU_CAPABLE (0x1) from DISPLAYOUTPUTDESCRIPTORFLAGS.
            /// </summary>
            internal UInt32 ulDisplayOutputDescriptorFlags;
        }

        #endregion
    }
}
