using System;

namespace PRIRETIA.ACE.DEM.Graphics
{
    /// <summary>
    /// Values shared by the settings classes. Every "OK" status of the graphics layer is 0, the
    /// value the driver calls return on success.
    /// </summary>
    internal static class DemConst
    {
        internal const int DEM_OK = 0;

        /// <summary>
        /// The driver's own key, where values without a subkey are kept.
        /// </summary>
        internal const string SUB_KEY_NAME_GLOBAL = "";
        internal const char CHARZERO = '\0';

        /// <summary>
        /// Characters of a registry string read; the CI buffer check (twice the size against
        /// MaxBufferSize) lets at most 2048 through.
        /// </summary>
        internal const int MAX_REGKEYVALUESIZE = 2048;
        internal const string WHITESPACE = " ";
        internal const int REG_BINARY = 3;
        internal const int INDEX_FIRST = 0;
    }

    /// <summary>
    /// CI commands sent by DemDriverXPCI beside those of Gdi32APICI.
    /// </summary>
    internal static class DemConstXPCI
    {
        internal const UInt32 CWDDECMD_SetTheaterMode = 0x16;
        internal const UInt32 CWDDECMD_GetMouseTrack = 0x17;
        internal const UInt32 CWDDECMD_SetMouseTrack = 0x18;
        internal const UInt32 CWDDECMD_GetTwodevicesInOneAdapter = 0x19;
    }

    internal static class GdiDefines
    {
        internal const int GDI_OK = 0;
    }

    internal enum ReturnReason
    {
        RESULT_SUCCESS = 0
    }

    internal enum DemRetVals
    {
        DEM_OK = 0
    }

    internal enum EDemErrorCode
    {
        EDemErrorCodeNO_ERR = 0
    }

    internal enum ConstantsProtocol : uint
    {
        ZERO = 0
    }

    internal enum BinaryType
    {
        Bits32 = 0
    }

    /// <summary>
    /// ADAPTERPOWERCAPS.ulFlags bits.
    /// </summary>
    internal enum PowerCapsFlags : uint
    {
        CAPS_CODEVERSION_SUPPORTED = 0x1,
        CAPS_PAGE_NOT_REMOVED = 0x2,
        CAPS_DISABLE_PAGE = 0x4
    }

    internal enum StateOptionPowerState : uint
    {
        DI_POWERSTATE_ENABLED = 0x1
    }

    internal enum StateOptionColorDepthReduce : uint
    {
        DI_POWERSTATE_OPTIONS_BPPCHANGE = 0x1
    }

    internal enum RefreshRateCapsFlag : uint
    {
        REFRESHRATE_CAPSPRESENT = 0x1
    }

    /// <summary>
    /// DI_POWERFEATURE.ulFeature; feature 1 is overdrive.
    /// </summary>
    internal enum PowerFeature : uint
    {
        DI_POWERFEATURE_VARI_BRIGHT = 2
    }

    internal enum DI_STATE_VARI_BRIGHT : uint
    {
        DI_VARIBRIGHT_SUPPORTED = 1
    }

    /// <summary>
    /// The power sources a power mode block is kept for.
    /// </summary>
    internal enum PowerEventIndexValue
    {
        ACPOWER = 0,
        DCPOWER = 1,
        PPSAVE = 2
    }

    /// <summary>
    /// Display adjustment items of DeviceCommon2Settings (DIGet/SetDisplayAdjustmentData).
    /// </summary>
    internal enum DisplayParameter
    {
        PPARAM_SATURATION = 11,
        PPARAM_TEMPERATURE = 12,
        PPARAM_HUE = 13
    }

    /// <summary>
    /// DISPLAYDEVICEINFO.ulOutputType of a TV.
    /// </summary>
    internal enum DemDisplayType
    {
        SVideoOut = 1,
        CompositeOut = 2
    }

    /// <summary>
    /// Position of a value inside one 8-value XDTV mode entry; the scan mode is at 0.
    /// </summary>
    internal enum EXDTVMode_INFO_OFFSET
    {
        XResolutionIndex = 1,
        YResolutionIndex = 2,
        RefreshRateIndex = 3
    }

    internal enum Overdrive3Support
    {
        UnSupported_0601 = OVERDRIVESUPPORT.NOT_SUPPORT,
        OverDrive3ClockSetting_0601 = OVERDRIVESUPPORT.SUPPORT,
        Undefined_0601 = OVERDRIVESUPPORT.NOT_SURE
    }

    /// <summary>
    /// Overlay items, numbered 1..5 by the driver.
    /// </summary>
    internal enum OverlayParameter
    {
        OVL_OVERLAY_BRIGHTNESS = 1,
        OVL_OVERLAY_CONTRAST = 2,
        OVL_OVERLAY_DE_INTERLACE = 3,
        OVL_OVERLAY_GREEN_SATURATION = 4,
        OVL_OVERLAY_RED_SATURATION = 5
    }

    /// <summary>
    /// Bit of each overlay item in DIOVERLAYINFO.ulAdjustable.
    /// </summary>
    internal enum OverlayCallbackType
    {
        OVL_DPN_CALLBACK_BRIGHTNESS_SHIFT = 0,
        OVL_DPN_CALLBACK_CONTRAST_SHIFT = 1,
        OVL_DPN_CALLBACK_DEINTERLACE_SHIFT = 2,
        OVL_DPN_CALLBACK_SATURATION_G_SHIFT = 3,
        OVL_DPN_CALLBACK_SATURATION_R_SHIFT = 4
    }

    /// <summary>
    /// Component video colour items, as COMPONENTVIDEOCOLOURITEMS numbers them.
    /// </summary>
    public static class DisplayManager3
    {
        public enum ColourItemConst
        {
            ColourItemBrightness = COMPONENTVIDEOCOLOURITEMS.BRIGHTNESS,
            ColourItemContrast = COMPONENTVIDEOCOLOURITEMS.CONTRAST,
            ColourItemColourControl = COMPONENTVIDEOCOLOURITEMS.SATURATION
        }
    }

    /// <summary>
    /// The call object of DemDriverLHVA, which sends nothing yet.
    /// </summary>
    internal sealed class DEMToATMCall
    {
    }
}
