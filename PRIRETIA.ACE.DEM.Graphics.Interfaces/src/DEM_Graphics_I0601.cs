/*
 * Declares the data shapes and interfaces used to query and change graphics adapter, controller
 * and display settings, with every interface method taking the adapter index as its first
 * argument. The structs use sequential layout with MarshalAs sizes, so their field order, inline
 * array lengths and string buffer sizes fix a memory layout for native interop. Get methods fill
 * these structs through ref or out parameters or return arrays, and the matching Set methods take
 * the same struct types, so a caller can read a value, edit it and write it back. Most methods
 * return an Int32 alongside their results, while the settings interface exchanges nested
 * AspectSetting, FeatureSetting and PropertySetting trees or single typed keys.
 */
using System;
using System.Runtime.InteropServices;

using PRIRETIA.ACE.DEM.Foundation;
using PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared;


namespace PRIRETIA.ACE.DEM.Graphics
{
    /// <summary>
    /// Pairs a name with an array of PropertySetting entries. Because it is a struct holding array
    /// and string references, copying a FeatureSetting copies only the references, so two copies
    /// share the same PropertyList elements and see each other's edits to them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct FeatureSetting
    {
        public PropertySetting[] PropertyList;
        public string Name;

        /// <summary>
        /// Stores the given array reference without copying it, so later writes to the elements of
        /// aProp_ show through PropertyList; a null aProp_ is accepted and leaves PropertyList
        /// null.
        /// </summary>
        public FeatureSetting(string sName_, PropertySetting[] aProp_)
        {
            Name = sName_;
            PropertyList = aProp_;
        }

    }

    /// <summary>
    /// Under sequential layout the declared field order is the marshaled order, so fields must not
    /// be reordered, inserted or retyped unless the native side changes to match. Each bool here
    /// marshals by default as a 4-byte Win32 BOOL, not one byte, and that width has to be counted
    /// when matching offsets.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct PRIRETIAAdapterInfoDataStruct
    {
        public Int32 DriverIndex;
        public Int32 NoOfControllers;                        // Number of Devices in the Adapter
        public uint AdapterID;
        /// <summary>
        /// Marshaled as an inline block of MaxPossibleAdapterCount Int32 values; before the struct
        /// is passed to native code the managed array has to be allocated with that many elements,
        /// because the interop marshaler rejects an embedded array shorter than SizeConst.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = PriretiaApiConstants.MaxPossibleAdapterCount)]
        public Int32[] AssociatedAdapters;
        /// <summary>
        /// This count is a separate field; the marshaled length of AssociatedAdapters stays at
        /// SizeConst whatever value it holds, so code that fills the array must set this count
        /// itself.
        /// </summary>
        public Int32 NoOfAssociatedAdapters;
        public uint FamilyID;
        public ushort Revision;
        public ushort DeviceID;
        public uint Connector;
        /// <summary>
        /// ByValTStr copies the string into a fixed inline buffer of SizeConst characters including
        /// the terminating null, so at most SizeConst minus one characters survive and longer
        /// values are truncated.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PriretiaApiConstants.MaxDriverTypeName)]
        public string DriverType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PriretiaApiConstants.MaxDriverReleaseName)]
        public string DriverRelease;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PriretiaApiConstants.MaxBIOSVersionValueName)]
        public string VideoBIOSVersion;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PriretiaApiConstants.MaxBIOSVersionValueName)]
        public string VideoBIOSPartNumber;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PriretiaApiConstants.MaxBIOSPartNumberName)]
        public string VideoBIOSDate;
        public bool IsWorkstation;
        public bool IsFireMV;
        public short ASICPlatform;
        public ushort PCISlotNumber;
        public uint BusType;
        public uint CurrentAGPSpeed;
        public uint SupportedAGPSpeed;
        public uint AGPSpeedRange;
        public bool IsSmartgartInstalled;
        public Int32 Signature;    // Added for DPMgr use
        public Int32 SignatureMatchFlag;  // Added for DPMgr use
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PriretiaApiConstants.MaxDriverNameLength)]
        public string DriverPath;
        public bool IsMultifunction;
        public bool IsPseudoLargeDesktopSupport;
        public bool IsUMAFrameBufferSupport;
        public ushort NBVendorID;
        public ushort NBDeviceID;
        public ushort SBVendorID;
        public ushort SBDeviceID;
        public uint FbMemorySize;
        public uint MemorySize;
        public uint MemoryType;
        /// <summary>
        /// Unlike the neighbouring strings, MemoryTypeString has no MarshalAs attribute, so it
        /// marshals as a pointer to a separately allocated string rather than an inline buffer, and
        /// adds pointer size to the layout, 4 bytes in a 32-bit process and 8 in a 64-bit one.
        /// </summary>
        public string MemoryTypeString;
        public Int32 CoreClock;    //MHz
        public Int32 MemoryClock;    //MHz
        public uint SubsystemID;

    }
    /// <summary>
    /// Gathers controller, link and display tables into one block. All five arrays are ByValArray
    /// fields, so a value built for SetPRIRETIAControllerToDisplayMapping needs Cd, Link,
    /// DisplayList, OffConnectedDisplays and UnConnectedDisplays each allocated at full SizeConst
    /// length before native code sees it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct PRIRETIADisplaysManagerInfoDataStruct
    {
        /// <summary>
        /// Each ControllerDataStruct element carries its own inline MappedDisplay array, so every
        /// element of Cd also needs that array allocated, and those arrays alone take
        /// MaxPossibleControllersCount times MaxPossibleDisplaysCount Int32 values.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = PriretiaApiConstants.MaxPossibleControllersCount)]
        public ControllerDataStruct[] Cd;
        public Int32 NumControllersInTheAdater;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = PriretiaApiConstants.MaxPossibleNumOfLinks)]
        public Links[] Link;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = PriretiaApiConstants.MaxPossibleDisplaysCount)]
        public Displays[] DisplayList;
        /// <summary>
        /// Counts like this are plain Int32 fields beside their arrays; nothing in the struct ties
        /// them to array contents, so writing entries without updating the count leaves the two out
        /// of step.
        /// </summary>
        public Int32 NumSupportedDisplays;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = PriretiaApiConstants.MaxPossibleDisplaysCount)]
        public Int32[] OffConnectedDisplays;    //this just contains the display indexes that are connected but not enabled
        public Int32 NumOffConnectedDisplays;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = PriretiaApiConstants.MaxPossibleDisplaysCount)]
        public Int32[] UnConnectedDisplays;
        public Int32 NumUnConnectedDisplays;
    }

    /// <summary>
    /// Top of the nested settings tree passed to the IDEMDriverSettings_0601 Get and Set overloads:
    /// an aspect holds features, and each feature holds PropertySetting entries.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct AspectSetting
    {

        /// <summary>
        /// FeatureList has no MarshalAs attribute, unlike Name, so it is not an inline fixed-length
        /// array; its length is whatever the caller allocates.
        /// </summary>
        public FeatureSetting[] FeatureList;

        /// <summary>
        /// Name keeps at most 31 characters plus the terminating null in its 32-character buffer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string Name;

    }

    /// <summary>
    /// Implicit numbering gives AGP = 0, PCI = 1 and PCI_E = 2, so inserting a member before PCI_E
    /// renumbers it and any stored or native value would then map to the wrong member.
    /// </summary>
    public enum BUSTYPE
    {
        AGP = 0,                          // AGP BUS
        PCI,
        PCI_E
    }

    /// <summary>
    /// Each member is a distinct bit, so capabilities combine with bitwise OR and are tested with
    /// AND: 480P and 720P together give 0x02 | 0x08 = 0x0A, and (0x0A &amp; 0x08) != 0 shows 720P
    /// is present. The enum has no Flags attribute, so ToString on a combined value prints the
    /// number, not member names.
    /// </summary>
    public enum COMPOENENTVIDEMODECONFIGCAP
    {
        DEVCONFIGCAP_480I = 0x01,
        DEVCONFIGCAP_480P = 0x02,
        DEVCONFIGCAP_540P = 0x04,
        DEVCONFIGCAP_720P = 0x08,
        DEVCONFIGCAP_1080I = 0x10,
        DEVCONFIGCAP_1080P = 0x20,
        DEVCONFIGCAP_16_9 = 0x40
    }

    /// <summary>
    /// Uses the same single-bit scheme: D1 with D3 is 0x01 | 0x04 = 0x05, and all six together are
    /// 0x3F.
    /// </summary>
    public enum COMPOENENTVIDEMODECONFIGCAPDDongle
    {
        DEVCONFIGCAP_D1 = 0x01,
        DEVCONFIGCAP_D2 = 0x02,
        DEVCONFIGCAP_D3 = 0x04,
        DEVCONFIGCAP_D4 = 0x08,
        DEVCONFIGCAP_D5 = 0x10,
        DEVCONFIGCAP_D6 = 0x20
    }

    /// <summary>
    /// Numbering starts at 1, so default(COMPONENTVIDEOCOLOURITEMS), which is 0, matches no member.
    /// </summary>
    public enum COMPONENTVIDEOCOLOURITEMS
    {
        BRIGHTNESS = 1,
        CONTRAST,                //1 = brightness, 2 = contrast, 3 = saturation
        SATURATION
    }

    /// <summary>
    /// Implicit numbering puts CONTYPE_UNKNOWN at 0 and the last member at 7; declaration order is
    /// the value mapping, so new members belong at the end.
    /// </summary>
    public enum CONNECTTYPE
    {
        CONTYPE_UNKNOWN = 0,    //Type Unknown
        CONTYPE_VGA,            //Type CRT VGA
        CONTYPE_DVI_D,          //Type DVI-D
        CONTYPE_DVI_I,          //Type DVI-I
        CONTYPE_ATICVDONGLE_NA, //Type Component Video Dongle for North America
        CONTYPE_ATICVDONGLE_JP, //Type Component Video Dongle for Japan
        CONTYPE_ATICVDONGLE_NONI2C,//NonI2C video dongle
        CONTYPE_ATICVDONGLE_NONI2C_D//NonI2C video dongle for 480p
    }

    /// <summary>
    /// Three Int32 fields, 12 bytes when marshaled; GetCRTControllerSupportedResolution hands back
    /// an array of these through an out parameter.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CRTControllerResolutionInfoStruct
    {
        public Int32 ResolutionX;
        public Int32 ResolutionY;
        public Int32 RefreshRate;
    }

    /// <summary>
    /// Has the same field sequence as DFPDDCStruct and DFP2DDCStruct, but the three are distinct
    /// types with no conversion between them, so values have to be copied field by field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CRTDDCStruct
    {
        public bool Supported;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PriretiaApiConstants.MaxDisplayNameString)]
        public string DisplayName;
        public Int32 MaxResolutionX;
        public Int32 MaxResolutionY;
        public Int32 MaxRefreshRate;
    }

    /// <summary>
    /// Four Int32 fields, 16 bytes marshaled; UsePRIRETIAOverride is an Int32, not a bool, so any
    /// nonzero value can be stored in it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CRTDisplayLimitsInfoStruct
    {
        public Int32 MaxResolutionX;
        public Int32 MaxResolutionY;
        public Int32 MaxRefreshRate;
        public Int32 UsePRIRETIAOverride;
    }

    /// <summary>
    /// Four numeric items followed by three boolean items. With bools marshaled as 4-byte BOOL,
    /// each CRTSingleItemGenStruct is 5 × 4 + 4 = 24 bytes and each CRTSingleItemBoolStruct is 3 ×
    /// 4 = 12, so the struct is 4 × 24 + 3 × 12 = 132 bytes, and moving a field shifts every offset
    /// after it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CRTInfoStruct
    {
        public CRTSingleItemGenStruct ScreenSizeVertical;
        public CRTSingleItemGenStruct ScreenSizeHorizontal;
        public CRTSingleItemGenStruct ScreenPosVertical;
        public CRTSingleItemGenStruct ScreenPosHorizontal;
        public CRTSingleItemBoolStruct HorizontalSync;
        public CRTSingleItemBoolStruct VerticalSync;
        public CRTSingleItemBoolStruct CompositeSync;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CRTSingleItemBoolStruct
    {
        public bool DefaultValue;
        public bool CurrentValue;
        public bool Adjustable;
    }

    /// <summary>
    /// Describes one numeric setting by default, current, minimum, maximum and step. Nothing in the
    /// struct keeps CurrentValue between MinValue and MaxValue or on a Step boundary, so any
    /// clamping is up to the code that edits it; with MinValue 0, MaxValue 100 and Step 5, a wanted
    /// 73 would have to be snapped to 70 or 75 by that code.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CRTSingleItemGenStruct
    {
        public Int32 DefaultValue;
        public Int32 CurrentValue;
        public Int32 MinValue;
        public Int32 MaxValue;
        public Int32 Step;
        public bool Adjustable;
    }

    /// <summary>
    /// Same shape as DFP2InfoSizeAndPosStruct: a leading 4-byte Adjustable, two 24-byte ranged
    /// items and two 12-byte default/current/adjustable items, 4 + 48 + 24 = 76 bytes marshaled.
    /// Sizes use the ranged item, while positions use the item that has no range or step.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CV2InfoSizeAndPosStruct
    {
        public bool Adjustable;
        public CV2SingleItemGenStruct ScreenSizeVertical;
        public CV2SingleItemGenStruct ScreenSizeHorizontal;
        public CV2SingleItemEnumStruct ScreenPosVertical;
        public CV2SingleItemEnumStruct ScreenPosHorizontal;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CV2SingleItemEnumStruct
    {
        public Int32 DefaultValue;
        public Int32 CurrentValue;
        public bool Adjustable;
    }

    /// <summary>
    /// Field for field identical to CRTSingleItemGenStruct and DFP2SingleItemGenStruct, but a
    /// separate type, so the compiler allows no direct assignment between them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CV2SingleItemGenStruct
    {
        public Int32 DefaultValue;
        public Int32 CurrentValue;
        public Int32 MinValue;
        public Int32 MaxValue;
        public Int32 Step;
        public bool Adjustable;
    }

    public enum CVSCANMODE
    {
        PROGRESSIVE = 0,
        INTERLACING
    }

    /// <summary>
    /// Five Int32 timing values, four 16-bit overscan values, then five more Int32 values. The
    /// shorts take 8 bytes, so the second Int32 group starts at offset 28, already 4-byte aligned,
    /// and the struct marshals as 48 bytes with no padding; widening a short to Int32 would shift
    /// every later field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ComponentVideoControllerTimingDataStruct
    {
        public Int32 HTotal;                   // Horizontal total
        public Int32 HDisp;                    // Horizontal displayed
        public Int32 VTotal;                   // Vertical total
        public Int32 VDisp;                    // Vertical displayed
        public Int32 ProgClockRate;            // Programmable clock rate
        public short HOverscanRight;             // Overscan right
        public short HOverscanLeft;              // Overscan left
        public short VOverscanBottom;            // Overscan bottom
        public short VOverscanTop;               // Overscan top
        public Int32 HSyncStart;               // Horizontal sync start
        public Int32 HSyncWidth;               // Horizontal sync width
        public Int32 VSyncStart;               // Vertical sync start
        public Int32 VSyncWidth;               // Vertical sync width
        public Int32 VActiveStart;             // Vertical active start
    }

    /// <summary>
    /// One colour item with its range. GetComponentVideoColourDataAndInfo returns an array of
    /// these, and one SetComponentVideoColourData overload takes the whole array back.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ComponentVideoDisplayColourDataStruct
    {
        public Int32 ColourItemIndex;
        public Int32 DefaultValue;    //default vale of a item
        public Int32 CurrentValue;    //current value of item
        public Int32 MinValue;        //minimum value
        public Int32 MaxValue;        //maximum value
        public Int32 Step;            //value change per step
    }

    /// <summary>
    /// Serializable lets this struct go through .NET serialization as well as interop. It matches
    /// the first five uint fields of DisplayCustomizedModeStruct (20 bytes) but lacks ModeFlag, so
    /// the two are not interchangeable in either form.
    /// </summary>
    [Serializable, StructLayout(LayoutKind.Sequential)]
    public struct ComponentVideoDisplayCustomizedModeStruct
    {
        public uint ModeWidth;
        public uint ModeHeight;
        public uint BaseModeWidth;
        public uint BaseModeHeight;
        public uint RefreshRate;
    }

    /// <summary>
    /// Holds an inline MappedDisplay array plus nested DisplayModeInfoDataStruct and XY values
    /// whose layouts come from their own declarations; the Timing string has no MarshalAs attribute
    /// and so marshals as a pointer, not an inline buffer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ControllerDataStruct
    {
        public Int32 DEMAdapterIndex;  //demAdapterIndex
        public Int32 ControllerIndex; //relationship between contInd and adpInd = contInd - adpInd
        //if checkDisplayIndex = -1 then the controller is not enabled, otherwise is enabled and this equals the display index.
        //thus, the driver is enabled if any index in this driver is greater than -1, can tell from this that the driver is a MVPU driver
        public bool ControllerEnabled;
        public Int32 NumOfMappedDisplays; //how many display indexes are mapped to this controller
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = PriretiaApiConstants.MaxPossibleDisplaysCount)]
        public Int32[] MappedDisplay;    //indexes
        public DisplayModeInfoDataStruct ModeInfo;
        public XY ViewSzie;    //to say control is connected
        public string Timing;
    }

    /// <summary>
    /// Serves as input for current mappings and as output for candidate mappings in the Displays
    /// Manager interface. DisplayIndexList is sized by MaxPossibleControllersCount, not by the
    /// displays count, so one entry can list at most that many display indexes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ControllerDisplaysMapping
    {
        public Int32 ControllerIndex;
        public Int32 NumOfDisplays;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = PriretiaApiConstants.MaxPossibleControllersCount)]
        public Int32[] DisplayIndexList;
    }

    /// <summary>
    /// The U4 attributes restate the default 4-byte marshaling of uint. Between them sits an inline
    /// table of GammaTableSize RGBTRPL16 entries, so TriGamma16 must be allocated at that length
    /// before the struct reaches native code.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ControllerGamma16Data
    {
        [MarshalAs(UnmanagedType.U4)]
        public uint UlSize;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = PriretiaApiConstants.GammaTableSize)]

        public RGBTRPL16[] TriGamma16;

        [MarshalAs(UnmanagedType.U4)]
        public uint UlFlags;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DFP2DDCStruct
    {
        public bool Supported;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PriretiaApiConstants.MaxDisplayNameString)]
        public string DisplayName;
        public Int32 MaxResolutionX;
        public Int32 MaxResolutionY;
        public Int32 MaxRefreshRate;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DFP2InfoSizeAndPosStruct
    {
        public bool Adjustable;
        public DFP2SingleItemGenStruct ScreenSizeVertical;
        public DFP2SingleItemGenStruct ScreenSizeHorizontal;
        public DFP2SingleItemEnumStruct ScreenPosVertical;
        public DFP2SingleItemEnumStruct ScreenPosHorizontal;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DFP2SingleItemEnumStruct
    {
        public Int32 DefaultValue;
        public Int32 CurrentValue;
        public bool Adjustable;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DFP2SingleItemGenStruct
    {
        public Int32 DefaultValue;
        public Int32 CurrentValue;
        public Int32 MinValue;
        public Int32 MaxValue;
        public Int32 Step;
        public bool Adjustable;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DFPDDCStruct
    {
        public bool Supported;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PriretiaApiConstants.MaxDisplayNameString)]
        public string DisplayName;
        public Int32 MaxResolutionX;
        public Int32 MaxResolutionY;
        public Int32 MaxRefreshRate;
    }

    /// <summary>
    /// Values are 0, 1, 2, 4 and 0xFFFF (65535), not a contiguous range, so code cannot step
    /// through them by counting.
    /// </summary>
    public enum DRIVER_REG_OPTIONS
    {
        CURRENT_DEVICE = 0,
        DEVICE_FUNCTION_1 = 1,  // for multifunctional family products: e.g. R600 have two function devices
        DEVICE_FUNCTION_2 = 2,
        CIREG_ALL_MVPUDEVICES = 4,
        ALL_DEVICES = 0xFFFF                       // Assumption not more that 65535 DRIVER_FUNCTIONS, 65535*65535 Processor
    }


    /// <summary>
    /// Implicit values run from PRIRETIA_NORMAL = 0 to ABNORMAL = 6; the semicolon after the
    /// closing brace is legal C# and has no effect.
    /// </summary>
    public enum DRIVER_STATUS
    {
        PRIRETIA_NORMAL = 0,
        PRIRETIA_DRIVER_DISBALED,
        PRIRETIA_DRIVER_NOT_INSTALLED,
        PRIRETIA_REMOTESESSION,
        NON_PRIRETIA_ADAPTER,                //Supported product, but its driver is not installed, can't call any API
        NO_WMI_SUPPORT,
        ABNORMAL
    };


    /// <summary>
    /// Three 48-byte items make this struct 144 bytes when marshaled.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DeviceCommon2InfoStruct
    {
        public DeviceCommon2SingleItemGenStruct Saturation;
        public DeviceCommon2SingleItemGenStruct Temperature;
        public DeviceCommon2SingleItemGenStruct Hue;
    }

    /// <summary>
    /// Each item is five Int32 fields (20 bytes), an inline Sets block of six Int32 values (24
    /// bytes) and a 4-byte BOOL, 48 bytes in all; Sets must hold six elements when marshaled, and a
    /// default-initialized item has Sets null.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DeviceCommon2SingleItemGenStruct
    {
        public Int32 DefaultValue;
        public Int32 CurrentValue;
        public Int32 MinValue;
        public Int32 MaxValue;
        public Int32 Step;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public Int32[] Sets;
        public bool Adjustable;
    }

    /// <summary>
    /// Four BOOLs, 16 bytes. It and ForceModeInfoStruct are the two struct types that choose
    /// between the GetDeviceTroubleShootInfo and SetDeviceTroubleShootInfo overloads.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DeviceTroubleShootInfoStruct
    {
        public bool Force720Enabled;
        public bool Force1080Enabled;
        public bool Force720;
        public bool Force1080;
    }

    /// <summary>
    /// Extends the component-video customized mode layout with a trailing ModeFlag, six uints or 24
    /// bytes. AddDisplayCustomizedMode and ValidDisplayCustomizedMode take one of these by value,
    /// while GetDisplayCustomizedMode returns an array of them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct DisplayCustomizedModeStruct
    {
        public uint ModeWidth;
        public uint ModeHeight;
        public uint BaseModeWidth;
        public uint BaseModeHeight;
        public uint RefreshRate;
        public uint ModeFlag;
    }

    /// <summary>
    /// Four Int32 fields, 16 bytes; GetXDTVModeListInfo returns an array of these through an out
    /// parameter.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DisplayXDTVModeDataStruct
    {
        public Int32 ScanMode;
        public Int32 XRes;
        public Int32 YRes;
        public Int32 RefreshRate;
    }

    /// <summary>
    /// With the default ANSI character set of StructLayout, DisplayName takes 32 inline bytes and
    /// holds at most 31 characters; the two bools marshal as 4-byte BOOLs.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Displays
    {
        public Int32 DisplayIndex;
        public Int32 DisplayType;
        public bool DisplayStatus;    //have an option DM's give to enable/disable displays by clicking on the checkbox
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string DisplayName;
        public Int32 DisplayOutputType;
        public bool MVPUSupportedType;
    }

    /// <summary>
    /// Only a driver index and an inline ControllerIndex array sized by
    /// MaxPossibleControllersCount; there is no count field, so the number of meaningful entries is
    /// not recorded in the struct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DriverControllersMapping
    {
        public Int32 DriverIndex;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = PriretiaApiConstants.MaxPossibleControllersCount)]
        public Int32[] ControllerIndex;
    }

    /// <summary>
    /// Three power-mode blocks, one for each power source the driver reports.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct EventPowerModeEverythingStruct
    {
        /// <summary>
        /// TriggerPowerSourceID comes before the array, so the three 20-byte EventPowerModeStruct
        /// blocks start at offset 4 and the struct marshals as 4 + 3 × 20 = 64 bytes.
        /// </summary>
        public uint TriggerPowerSourceID;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public EventPowerModeStruct[] EventPowerMode;
    }

    /// <summary>
    /// Five uint fields, 20 bytes; ValidPowerModes and DefaultPowerModes are plain uints, not typed
    /// as an enum.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct EventPowerModeStruct
    {
        public uint PowerSourceID;
        public uint EventData;
        public uint PowerMode;
        public uint ValidPowerModes;
        public uint DefaultPowerModes;
    }

    /// <summary>
    /// Three pairs of Supported and Enabled BOOLs, 3 × 8 = 24 bytes. Unlike
    /// DeviceTroubleShootInfoStruct, which has only 720 and 1080 flags, this struct keeps 1080i and
    /// 1080p apart.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ForceModeInfoStruct
    {
        public HDTVOneModeInfoStruct Force720p;
        public HDTVOneModeInfoStruct Force1080i;
        public HDTVOneModeInfoStruct Force1080p;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct HDTVOneModeInfoStruct
    {
        public bool Supported;
        public bool Enabled;
    }

    

    /// <summary>
    /// Adapter-level queries. Most report through ref parameters and return an Int32, but
    /// InitAspectList, IsExclusiveMode and GetPRIRETIADriverActive return bool directly, and
    /// GetPRIRETIAControllerCount returns an Int32 with no out or ref parameter.
    /// </summary>
    public interface IDEMATIAdapterInfo_0601 : IDEMI
    {
        /// <summary>
        /// The ref argument must be initialized by the caller; a default-initialized struct has a
        /// null AssociatedAdapters array and null strings until the implementation fills them.
        /// </summary>
        Int32 GetPRIRETIAAdapterInfo(Int32 demAdapterIndex_, ref PRIRETIAAdapterInfoDataStruct PRIRETIAAdapterInfo_);

        /// <summary>
        /// aspectList_ is passed by ref, so the caller supplies a starting string and receives
        /// whatever string the implementation assigns, separately from the bool return.
        /// </summary>
        bool InitAspectList(Int32 demAdapterIndex_, ref string aspectList_);

        Int32 GetPRIRETIAControllerCount(Int32 demAdapterIndex_);
        
        bool IsExclusiveMode(Int32 demAdapterIndex_);

        /// <summary>
        /// The comparison result comes back through isTheSame_, kept apart from the Int32 return,
        /// so reading one does not tell a caller the other.
        /// </summary>
        Int32 IsSamePhysicalAdapter(Int32 demAdapterIndex_, Int32 searchAdapterIndex_, ref bool isTheSame_);

        Int32 GetLCDDisplayNativeRes(Int32 demAdapterIndex_, ref Int32 displayResX_, ref Int32 displayResY_);

        Int32 GetPRIRETIADriverStatusInfo(Int32 demAdapterIndex_, ref Int32 driverStatusInfo_);

        bool GetPRIRETIADriverActive(Int32 demAdapterIndex_);  //This one referenced by DM V&M, but if this function return false, the UI_Status will be changed to DM_INITIALIZED and disable DM VC
    }

    /// <summary>
    /// Mode, mapping, view-size and timing queries for controllers and displays. Their parameters
    /// form a chain: the mode-list calls take controller mappings, the view-size call takes a
    /// mapping and a mode, and the timing call takes a mapping, a mode and a view size, so a caller
    /// gathers each input before the next query.
    /// </summary>
    public interface IDEMATIDisplaysManagerSettings_0601 : IDEMI
    {
        bool IsLargeDesktopSupported(Int32 demAdapterIndex_);

        Int32 GetPRIRETIADisplaysManagerInfo(Int32 demAdapterIndex_, bool forceDetection_, ref PRIRETIADisplaysManagerInfoDataStruct priretiaDMInfo);

        /// <summary>
        /// otherControllerDisplaysMapping is input only, and the candidate list is an out array the
        /// implementation creates; numberOfPossibleMappingCombination is a ref count returned
        /// beside it, separate from the array's Length.
        /// </summary>
        Int32 GetPRIRETIAAllPossibleControllerToDisplaysMappingListInfo(Int32 demAdapterIndex_, Int32 controllerIndex_, ControllerDisplaysMapping[] otherControllerDisplaysMapping, out ControllerDisplaysMapping[] controllerDisplaysMappingList, ref Int32 numberOfPossibleMappingCombination);

        /// <summary>
        /// The two overloads differ only in the type of the fifth argument: a bool selects this one
        /// and an Int32 selects the next, so changing a variable's type silently changes which
        /// implementation runs.
        /// </summary>
        Int32 GetPRIRETIAAllPossibleModeListInfo(Int32 demAdapterIndex_, ControllerDisplaysMapping[] currentDriverMapping_, ControllerDisplaysMapping[] otherDriverMapping_, DisplayModeInfoDataStruct otherDriverMode_, bool largeDesktopSupported_, Int32 devicePanningControl_, out DisplayModeInfoDataStruct[] modeList_);
        Int32 GetPRIRETIAAllPossibleModeListInfo(Int32 demAdapterIndex_, ControllerDisplaysMapping[] currentDriverMapping_, ControllerDisplaysMapping[] otherDriverMapping_, DisplayModeInfoDataStruct otherDriverMode_, Int32 largeDesktopSupportedType_, Int32 devicePanningControl_, out DisplayModeInfoDataStruct[] modeList_);
        /// <summary>
        /// viewSizeList_ here and timingList on the next method are plain arrays, not out or ref,
        /// so the implementation can only write into elements of an array the caller has already
        /// allocated; it cannot resize or replace it, and the array's length caps how many entries
        /// come back.
        /// </summary>
        Int32 GetPRIRETIAAllPossibleViewSizeListInfo(Int32 demAdapterIndex_, Int32 controllerIndex_, ControllerDisplaysMapping[] currentMapping_, DisplayModeInfoDataStruct currentMode_, XY[] viewSizeList_);
        Int32 GetATIALLPossibleTimingListInfo(Int32 demAdapterIndex_, Int32 controllerIndex_, ControllerDisplaysMapping[] currentMapping_, DisplayModeInfoDataStruct currentMode_, XY currentViewSize, string[] timingList);
        Int32 SetPRIRETIAModeInfo(Int32 demAdapterIndex_, Int32 controllerIndex_, DisplayModeInfoDataStruct priretiaModeInfo_);
        Int32 GetPRIRETIAModeInfo(Int32 demAdapterIndex_, ref DisplayModeInfoDataStruct priretiaModeInfo_);
        /// <summary>
        /// The whole Displays Manager info struct is passed by value, so the caller's copy of its
        /// scalar fields is unchanged by the call, though its arrays are shared references; flag is
        /// an untyped Int32.
        /// </summary>
        Int32 SetPRIRETIAControllerToDisplayMapping(Int32 demAdapterIndex_, PRIRETIADisplaysManagerInfoDataStruct priretiaDMInfo, Int32 flag);
        Int32 SetOSModeInfoWithNoPruning(Int32 demAdapterIndex_, DisplayModeInfoDataStruct osModeInfo_);
        Int32 ModeSwitch(Int32 demAdapterIndex_);
        Int32 ModeSwitch(Int32 demAdapterIndex_, bool hideModeSwicth_);
        bool IsGDIRotationSupported(Int32 demAdapterIndex_);

        bool IsCloneModeSupported(Int32 demAdapterIndex_);
        bool IsExtendedModeSupported(Int32 demAdapterIndex_);
        /// <summary>
        /// These three take a display index and answer through a ref bool, the same shape as the
        /// DFP and DFP2 interfaces' MVPUAnalogConnected, BaseAudioDeviceSupport and HDMIConnectType
        /// calls.
        /// </summary>
        Int32 GetMVPUAnalogConnected(Int32 demAdapterIndex_, Int32 displayIndex_, ref bool isMVPUAnalogConneted_);
        Int32 GetBaseAudioDeviceSupport(Int32 demAdapterIndex_, Int32 displayIndex_, ref bool baseAudioDeviceSupport_);
        Int32 GetDMHDMIConnectType(Int32 demAdapterIndex_, Int32 displayIndex_, ref bool isHDMIConnectType_);
    }

    /// <summary>
    /// Getters that use ref need an initialized struct from the caller, while
    /// GetCRTDisplayLimitsInfo and GetCRTControllerSupportedResolution use out, so their
    /// implementations must assign the value before returning and the caller's earlier contents are
    /// ignored.
    /// </summary>
    public interface IDEMDeviceCRTSettings_0601 : IDEMI
    {
        Int32 GetCRTDisplayDataAndInfo(Int32 demAdapterIndex_, Int32 displayIndex_, ref CRTInfoStruct crtInfo_);
        Int32 SetCRTDisplayDataAndInfo(Int32 demAdapterIndex_, Int32 displayIndex_, CRTInfoStruct crtInfo_);
        Int32 GetCRTDDCInfo(Int32 demAdapterIndex_, Int32 displayIndex_, ref CRTDDCStruct retStruct_);
        Int32 GetCRTDisplayLimitsInfo(Int32 demAdapterIndex_, Int32 displayIndex_, out CRTDisplayLimitsInfoStruct displayLimitsInfo_);
        Int32 SetCRTDisplayLimitsInfo(Int32 demAdapterIndex_, Int32 displayIndex_, CRTDisplayLimitsInfoStruct displayLimitsInfo_);
        /// <summary>
        /// displayIndexList_ is input only; the resolution array is created by the implementation
        /// and returned through out.
        /// </summary>
        Int32 GetCRTControllerSupportedResolution(Int32 demAdapterIndex_, Int32 controllerIndex_, Int32[] displayIndexList_, out CRTControllerResolutionInfoStruct[] resolutionInfo_);
    }

    /// <summary>
    /// Both methods exchange the 144-byte DeviceCommon2InfoStruct; the Set call gets a copy of the
    /// struct, but the inline Sets arrays inside it are still the same array objects the caller
    /// holds.
    /// </summary>
    public interface IDEMDeviceCommon2Settings_0601 : IDEMI
    {
        Int32 GetDeviceCommon2DisplayDataAndInfo(Int32 demAdapterIndex_, Int32 displayIndex_, ref DeviceCommon2InfoStruct deviceCommon2Info_);
        Int32 SetDeviceCommon2DisplayDataAndInfo(Int32 demAdapterIndex_, Int32 displayIndex_, DeviceCommon2InfoStruct deviceCommon2Info_);
    }

    /// <summary>
    /// The GetDeviceTroubleShootInfo and SetDeviceTroubleShootInfo overloads are chosen by struct
    /// type alone: DeviceTroubleShootInfoStruct or ForceModeInfoStruct.
    /// </summary>
    public interface IDEMDeviceCommonSettings_0601 : IDEMI
    {

        Int32 GetDeviceTroubleShootInfo(Int32 demAdapterIndex_, Int32 displayIndex_, ref DeviceTroubleShootInfoStruct troubleShootStruct_);
        Int32 SetDeviceTroubleShootInfo(Int32 demAdapterIndex_, Int32 displayIndex_, DeviceTroubleShootInfoStruct troubleShootInfo_);
        Int32 GetDeviceTroubleShootInfo(Int32 demAdapterIndex_, Int32 displayIndex_, ref ForceModeInfoStruct troubleShootStruct_);
        Int32 SetDeviceTroubleShootInfo(Int32 demAdapterIndex_, Int32 displayIndex_, ForceModeInfoStruct troubleShootInfo_);
        Int32 GetCustomizedModeSupport(Int32 demAdapterIndex_, Int32 displayIndex_, ref bool customizedModeSupport_);
        /// <summary>
        /// Customized modes are read as an out array, added and validated one struct at a time, and
        /// deleted by an Int32 index number.
        /// </summary>
        Int32 GetDisplayCustomizedMode(Int32 demAdapterIndex_, Int32 displayIndex_, out DisplayCustomizedModeStruct[] customizedMode_);
        Int32 AddDisplayCustomizedMode(Int32 demAdapterIndex_, Int32 displayIndex_, DisplayCustomizedModeStruct customizedMode_);
        Int32 ValidDisplayCustomizedMode(Int32 demAdapterIndex_, Int32 displayIndex_, DisplayCustomizedModeStruct customizedMode_);
        Int32 DeleteDisplayCustomizedMode(Int32 demAdapterIndex_, Int32 displayIndex_, Int32 modeIndexNumber_);
        Int32 GetXDTVModeListInfo(Int32 demAdapterIndex_, Int32 displayIndex_, out DisplayXDTVModeDataStruct[] modeList_);
    }

    /// <summary>
    /// Component video colour, centre-timing, dongle and size/position calls; colour data comes
    /// back as an out array of ranged items.
    /// </summary>
    public interface IDEMDeviceComponentVideoSettings_0601 : IDEMI
    {
        Int32 GetComponentVideoColourDataAndInfo(Int32 demAdapterIndex_, Int32 displayIndex_, out ComponentVideoDisplayColourDataStruct[] colourData_);
        Int32 SetComponentVideoColourData(Int32 demAdapterIndex_, Int32 displayIndex_, ComponentVideoDisplayColourDataStruct[] colourData_);
        /// <summary>
        /// This overload sets a single item by number and value instead of sending back the whole
        /// array from GetComponentVideoColourDataAndInfo.
        /// </summary>
        Int32 SetComponentVideoColourData(Int32 demAdapterIndex_, Int32 displayIndex_, Int32 colourItemNumber, Int32 colourValue_);
        Int32 GetComponentVideoCentreTimingSupport(Int32 demAdapterIndex_, Int32 displayIndex_, ref bool centreTimingSupport_);
        Int32 GetComponentVideoCentreTiming(Int32 demAdapterIndex_, Int32 displayIndex_, ref bool centreTimingEnabled_);
        Int32 SetComponentVideoCentreTiming(Int32 demAdapterIndex_, Int32 displayIndex_, bool centreTimingEnabled_);
        /// <summary>
        /// The only method in this interface without a display index; its timing struct is returned
        /// through out, so the implementation assigns it.
        /// </summary>
        Int32 GetComponentVideoControllerTimingData(Int32 demAdapterIndex_, out ComponentVideoControllerTimingDataStruct controllerTimingDataOut_);
        Int32 GetComponentVideoFormatChangeSupport(Int32 demAdapterIndex_, Int32 displayIndex_, ref bool formatchangeSupport_);
        /// <summary>
        /// Returns four separate values through ref parameters, each of which the caller must
        /// initialize before the call.
        /// </summary>
        Int32 GetComponentVideoDongleSettings(Int32 demAdapterIndex_, Int32 displayIndex_, ref Int32 connectType_, ref uint dongleSetting_, ref uint customSettingSupport_, ref uint customSetting_);
        Int32 SetComponentVideoUseDongleSetting(Int32 demAdapterIndex_, Int32 displayIndex_);
        Int32 SetComponentVideoUseOverrideSetting(Int32 demAdapterIndex_, Int32 displayIndex_, uint overrideSetting_);
        Int32 IsCV2DisplaySupportUnderScan(Int32 demAdapterIndex_, Int32 displayIndex_, ref bool supportUnderScan_);
        Int32 GetCV2DisplaySizeAndPosition(Int32 demAdapterIndex_, Int32 displayIndex_, ref CV2InfoSizeAndPosStruct cv2SizeAndPosInfo_);
        Int32 SetCV2DisplaySizeAndPosition(Int32 demAdapterIndex_, Int32 displayIndex_, CV2InfoSizeAndPosStruct cv2SizeAndPosInfo_);
    }

    /// <summary>
    /// Mirrors the DFP interface, adding an overload of GetDFP2DVIReduceBlankingInfo with a
    /// needModeSwitch_ flag, plus underscan and size/position calls that use
    /// DFP2InfoSizeAndPosStruct.
    /// </summary>
    public interface IDEMDeviceDFP2Settings_0601 : IDEMI
    {
        Int32 GetDFP2DDCInfo(Int32 demAdapterIndex_, Int32 displayIndex_, ref DFP2DDCStruct retStruct_);

        /// <summary>
        /// Image expansion calls take both a controller index and a display index, unlike most
        /// per-display calls here.
        /// </summary>
        Int32 GetDFP2ImageExpansion(Int32 demAdapterIndex_, Int32 controllerIndex_, Int32 displayIndex_, ref bool imageExpansionSupport_, ref bool imageExpansionEnable_);

        Int32 SetDFP2ImageExpansion(Int32 demAdapterIndex_, Int32 controllerIndex_, Int32 displayIndex_, bool imageExpansionEnable_);

        Int32 GetDFP2DVIReduceBlankingInfo(Int32 demAdapterIndex_, Int32 displayIndex_, ref bool dviReduceBlankingSupported_, ref bool dviReduceBlankingEnabled_);
        Int32 GetDFP2DVIReduceBlankingInfo(Int32 demAdapterIndex_, Int32 displayIndex_, ref bool dviReduceBlankingSupported_, ref bool dviReduceBlankingEnabled_, ref bool needModeSwitch_);
        Int32 GetDFP2DVIAlternateModeInfo(Int32 demAdapterIndex_, Int32 displayIndex_, ref bool dviAlternateModeSupported_, ref bool dviAlternateModeEnabled_);
        Int32 SetDFP2DVIReduceBlankingData(Int32 demAdapterIndex_, Int32 displayIndex_, bool dviReduceBlankingEnabled_);
        Int32 SetDFP2DVIAlternateModeData(Int32 demAdapterIndex_, Int32 displayIndex_, bool dviAlternateModeEnabled_);
        Int32 GetDFP2MVPUAnalogConnected(Int32 demAdapterIndex_, Int32 displayIndex_, ref bool isMVPUAnalogConneted_);
        Int32 GetDFP2BaseAudioDeviceSupport(Int32 demAdapterIndex_, Int32 displayIndex_, ref bool baseAudioDeviceSupport_);
        Int32 GetDFP2HDMIConnectType(Int32 demAdapterIndex_, Int32 displayIndex_, ref bool isHDMIConnectType_);
        Int32 IsDFP2DisplaySupportUnderScan(Int32 demAdapterIndex_, Int32 displayIndex_, ref bool supportUnderScan_);
        Int32 GetDFP2DisplaySizeAndPosition(Int32 demAdapterIndex_, Int32 displayIndex_, ref DFP2InfoSizeAndPosStruct dfp2SizeAndPosInfo_);
        Int32 SetDFP2DisplaySizeAndPosition(Int32 demAdapterIndex_, Int32 displayIndex_, DFP2InfoSizeAndPosStruct dfp2SizeAndPosInfo_);
    }

    public interface IDEMDeviceDFPSettings_0601 : IDEMI
    {
        Int32 GetDFPDDCInfo(Int32 demAdapterIndex_, Int32 displayIndex_, ref DFPDDCStruct retStruct_);

        Int32 GetDFPImageExpansion(Int32 demAdapterIndex_, Int32 controllerIndex_, Int32 displayIndex_, ref bool imageExpansionSupport_, ref bool imageExpansionEnable_);

        Int32 SetDFPImageExpansion(Int32 demAdapterIndex_, Int32 controllerIndex_, Int32 displayIndex_, bool imageExpansionEnable_);

        Int32 GetDFPDVIReduceBlankingInfo(Int32 demAdapterIndex_, Int32 displayIndex_, ref bool dviReduceBlankingSupported_, ref bool dviReduceBlankingEnabled_);

        Int32 GetDFPDVIAlternateModeInfo(Int32 demAdapterIndex_, Int32 displayIndex_, ref bool dviAlternateModeSupported_, ref bool dviAlternateModeEnabled_);

        Int32 SetDFPDVIReduceBlankingData(Int32 demAdapterIndex_, Int32 displayIndex_, bool dviReduceBlankingEnabled_);

        Int32 SetDFPDVIAlternateModeData(Int32 demAdapterIndex_, Int32 displayIndex_, bool dviAlternateModeEnabled_);
        Int32 GetDFPMVPUAnalogConnected(Int32 demAdapterIndex_, Int32 displayIndex_, ref bool isMVPUAnalogConneted_);
        Int32 GetDFPBaseAudioDeviceSupport(Int32 demAdapterIndex_, Int32 displayIndex_, ref bool baseAudioDeviceSupport_);
        Int32 GetDFPHDMIConnectType(Int32 demAdapterIndex_, Int32 displayIndex_, ref bool isHDMIConnectType_);
    }

    /// <summary>
    /// Both LCD getters have overloads that add a ref Default_ parameter;
    /// SetLCDPerservedAspectRatio takes a controller index that its matching getters do not.
    /// </summary>
    public interface IDEMDeviceLCDSettings_0601 : IDEMI
    {
        Int32 GetLCDDDCInfo(Int32 demAdapterIndex_, Int32 displayIndex_, ref LCDDDCStruct retStruct_);

        Int32 GetLCDImageExpansion(Int32 demAdapterIndex_, Int32 controllerIndex_, Int32 displayIndex_, ref bool imageExpansionSupport_, ref bool imageExpansionEnable_, ref bool imageExpansionEnableDefault_);
        Int32 GetLCDImageExpansion(Int32 demAdapterIndex_, Int32 controllerIndex_, Int32 displayIndex_, ref bool imageExpansionSupport_, ref bool imageExpansionEnable_);

        Int32 SetLCDImageExpansion(Int32 demAdapterIndex_, Int32 controllerIndex_, Int32 displayIndex_, bool imageExpansionEnable_);

        Int32 GetLCDPerservedAspectRatio(Int32 demAdapterIndex_, Int32 displayIndex_, ref bool perservedAspectRatioSupport_, ref Int32 perservedAspectRatio_, ref Int32 perservedAspectRatioDefault_);
        Int32 GetLCDPerservedAspectRatio(Int32 demAdapterIndex_, Int32 displayIndex_, ref bool perservedAspectRatioSupport_, ref Int32 perservedAspectRatio_);

        Int32 SetLCDPerservedAspectRatio(Int32 demAdapterIndex_, Int32 controllerIndex_, Int32 displayIndex_, Int32 perservedAspectRatio_);
    }

    /// <summary>
    /// Unlike the CRT and TV interfaces, GetTV2DisplayLimitsInfo uses ref, so the caller must
    /// initialize the limits struct before the call.
    /// </summary>
    public interface IDEMDeviceTV2Settings_0601 : IDEMI
    {
        Int32 GetTV2DisplayDataAndInfo(Int32 demAdapterIndex_, Int32 displayIndex_, ref TV2InfoStruct tv2Info_);
        Int32 SetTV2DisplayDataAndInfo(Int32 demAdapterIndex_, Int32 displayIndex_, TV2InfoStruct tv2Info_);
        Int32 IsTV2DisplaySupportUnderScan(Int32 demAdapterIndex_, Int32 displayIndex_, ref bool supportUnderScan_);
        Int32 GetTV2DisplaySizeAndPosition(Int32 demAdapterIndex_, Int32 displayIndex_, ref TV2InfoSizeAndPosStruct tv2SizeAndPosInfo_);
        Int32 SetTV2DisplaySizeAndPosition(Int32 demAdapterIndex_, Int32 displayIndex_, TV2InfoSizeAndPosStruct tv2SizeAndPosInfo_);
        Int32 GetTV2DDCInfo(Int32 demAdapterIndex_, Int32 displayIndex_, ref TV2DDCStruct retStruct_);
        Int32 GetTV2DisplayLimitsInfo(Int32 demAdapterIndex_, Int32 displayIndex_, ref TV2DisplayLimitsInfoStruct displayLimitsInfo_);
        Int32 SetTV2DisplayLimitsInfo(Int32 demAdapterIndex_, Int32 displayIndex_, TV2DisplayLimitsInfoStruct displayLimitsInfo_);
    }

    /// <summary>
    /// Mirrors the CRT interface's data, DDC and limits calls, with GetTVDisplayLimitsInfo using
    /// out.
    /// </summary>
    public interface IDEMDeviceTVSettings_0601 : IDEMI
    {
        Int32 GetTVDisplayDataAndInfo(Int32 demAdapterIndex_, Int32 displayIndex_, ref TVInfoStruct tvInfo_);
        Int32 SetTVDisplayDataAndInfo(Int32 demAdapterIndex_, Int32 displayIndex_, TVInfoStruct tvInfo_);
        Int32 GetTVDDCInfo(Int32 demAdapterIndex_, Int32 displayIndex_, ref TVDDCStruct retStruct_);
        Int32 GetTVDisplayLimitsInfo(Int32 demAdapterIndex_, Int32 displayIndex_, out TVDisplayLimitsInfoStruct displayLimitsInfo_);
        Int32 SetTVDisplayLimitsInfo(Int32 demAdapterIndex_, Int32 displayIndex_, TVDisplayLimitsInfoStruct displayLimitsInfo_);
    }

    /// <summary>
    /// GetGamma and SetGamma each have an adapter-only overload and one that also names a
    /// controller; a ControllerGamma16Data built for SetGamma needs its TriGamma16 table allocated
    /// at GammaTableSize entries.
    /// </summary>
    public interface IDEMDisplaysColourSettings_0601 : IDEMI
    {
        Int32 GetGamma(Int32 demAdapterIndex_, ref ControllerGamma16Data gammaValue_);   //Current driver

        Int32 GetGamma(Int32 demAdapterIndex_, Int32 controllerIndex_, ref ControllerGamma16Data gammaValue_);   //Current driver

        Int32 SetGamma(Int32 demAdapterIndex_, ControllerGamma16Data gammaValue_);

        Int32 SetGamma(Int32 demAdapterIndex_, Int32 controllerIndex_, ControllerGamma16Data gammaValue_);

        /// <summary>
        /// Support, current level and new level are separate calls, and the level is a plain Int32
        /// with no range declared here.
        /// </summary>
        Int32 GetBlackAndWhiteLevelSupport(Int32 demAdapterIndex_, ref bool balckAndWhiteLevelSupport_);

        Int32 GetBlackAndWhiteLevel(Int32 demAdapterIndex_, ref Int32 balckAndWhiteLevel_);

        Int32 SetBlackAndWhiteLevel(Int32 demAdapterIndex_, Int32 balckAndWhiteLevel_);

    }

    /// <summary>
    /// Mouse-track support comes back as a bool return, while its status uses an Int32 return with
    /// a ref bool; GetControllerSupportedRefreshRate returns a new Int32 array through out.
    /// </summary>
    public interface IDEMDisplaysManagerOptionsSettings_0601 : IDEMI
    {
        bool GetMouseTrackSupport(Int32 demAdapterIndex_);

        Int32 GetMouseTrackStatus(Int32 demAdapterIndex_, ref bool mouseTrackEnabled_);

        Int32 SetMouseTrackStatus(Int32 demAdapterIndex_, bool mouseTrackEnabled_);

        Int32 GetControllerSupportedRefreshRate(Int32 demAdapterIndex_, Int32 controllerIndex_, Int32[] displayIndexList_, out Int32[] controllerRefreshRate_);

        Int32 SetForceDeviceConnection(Int32 demAdapterIndex_, Int32 displayIndex_, bool forceDeviceConnection_);

        /// <summary>
        /// Fills two ref bools: whether forcing the connection is supported and its current state.
        /// </summary>
        Int32 GetForceDeviceConnection(Int32 demAdapterIndex_, Int32 displayIndex_, ref bool forceDeviceConnectionSupport_, ref bool forceDeviceConnection_);
    }

    /// <summary>
    /// Key/value settings access keyed by adapter. Overloads are picked by argument types: an
    /// optional Int32 driverPathOption_ comes second, an optional subKey string comes before
    /// keyName_, and the value is Int32 or string. For example, Get(i, "k", ref n) with an Int32 n
    /// reads an integer, while Get(i, 2, "s", "k", ref text) with a string reads a string under a
    /// subkey.
    /// </summary>
    public interface IDEMDriverSettings_0601 : IDEMI
    {	
        /// <summary>
        /// AspectSetting arrays are passed by value, so Get can report only by writing into
        /// elements of the caller's array; the caller allocates it, and its length bounds what
        /// comes back.
        /// </summary>
        Int32 Get(Int32 demAdapterIndex_, AspectSetting[] aspectInfo_);

        Int32 Get(Int32 demAdapterIndex_, Int32 driverPathOption_, AspectSetting[] aspectInfo_);

        Int32 Set(Int32 demAdapterIndex_, AspectSetting[] aspectInfo_);

        Int32 Set(Int32 demAdapterIndex_, Int32 driverPathOption_, AspectSetting[] aspectInfo_);

        Int32 Get(Int32 demAdapterIndex_, string keyName_, ref Int32 keyValue_);

        Int32 Get(Int32 demAdapterIndex_, Int32 driverPathOption_, string keyName_, ref Int32 keyValue_);

        Int32 Get(Int32 demAdapterIndex_, string subKey_, string keyName_, ref Int32 keyValue_);

        Int32 Get(Int32 demAdapterIndex_, Int32 driverPathOption_, string subKey_, string keyName_, ref Int32 keyValue_);

        /// <summary>
        /// A string keyValue_ and an Int32 keyValue_ select different overloads, so Set(i, "k", 1)
        /// and Set(i, "k", "1") call different methods.
        /// </summary>
        Int32 Set(Int32 demAdapterIndex_, string keyName_, Int32 keyValue_);

        Int32 Set(Int32 demAdapterIndex_, Int32 driverPathOption_, string keyName_, Int32 keyValue_);

        Int32 Set(Int32 demAdapterIndex_, string subKey_, string keyName_, Int32 keyValue_);

        Int32 Set(Int32 demAdapterIndex_, Int32 driverPathOption_, string subKey_, string keyName_, Int32 keyValue_);

        Int32 Get(Int32 demAdapterIndex_, string keyName_, ref string keyValue_);

        Int32 Get(Int32 demAdapterIndex_, Int32 driverPathOption_, string keyName_, ref string keyValue_);

        Int32 Get(Int32 demAdapterIndex_, string subKey, string keyName_, ref string keyValue_);

        Int32 Get(Int32 demAdapterIndex_, Int32 driverPathOption_, string subKey, string keyName_, ref string keyValue_);

        Int32 Set(Int32 demAdapterIndex_, string keyName_, string keyValue_);

        Int32 Set(Int32 demAdapterIndex_, Int32 driverPathOption_, string keyName_, string keyValue_);
        /// <summary>
        /// Here the overload with driverPathOption_ and subKey_ is declared before the one without
        /// driverPathOption_; declaration order has no effect on overload resolution.
        /// </summary>
        Int32 Set(Int32 demAdapterIndex_, Int32 driverPathOption_, string subKey_, string keyName_, string keyValue_);

        Int32 Set(Int32 demAdapterIndex_, string subKey_, string keyName_, string keyValue_);

        /// <summary>
        /// Returns void, so a caller gets no status from it.
        /// </summary>
        void FlushDALKey(Int32 demAdapterIndex_);

        Int32 RestoreACEDefaults(Int32 demAdapterIndex_);
    }
}
