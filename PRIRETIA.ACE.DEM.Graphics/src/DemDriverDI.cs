/*
 * Declares the abstract contract that each concrete driver of this family derives from
 * DemDriverBase and must implement. Every member is an abstract method that returns an int. Nearly
 * all take a display name string, and many add a controller or display index to pick one
 * controller or output. Queries receive their target by ref so an override fills it in place. Most
 * setters take their struct by value, so changes made to it inside an override never reach the
 * caller. A few setters take ref instead.
 */
using System.Management;

namespace PRIRETIA.ACE.DEM.Graphics
{
    //-----------------------------------------------------//
    //      Base DI Class for All Different DI Driver      //
    //-----------------------------------------------------//
    public abstract class DemDriverDI : DemDriverBase
    {
        /// <summary>
        /// The path comes back through a ref string, so the caller's variable is replaced outright
        /// rather than a buffer being filled.
        /// </summary>
        internal abstract int DIGetSavedPath(string displayName_, ref string regPath_);

        /// <summary>
        /// The version is returned as a plain int through the ref argument, not inside a struct.
        /// </summary>
        internal abstract int DIGetDriverVersion(string displayName_, ref int driverVersion_);

        internal abstract int DIGetAdapterCaps(string displayName_, ref Gdi32APIDI.ADAPTERCAPS adapterCaps_);

        internal abstract int DIGetDisplayCrtcOwner(string displayName_, ref Gdi32APIDI.CRTCOWNED displayCrtcOwner_);

        /// <summary>
        /// This getter and the setter below use the same ADAPTERCONFIG type, so a value read here
        /// can be changed and passed straight back.
        /// </summary>
        internal abstract int DIGetAdapterConfig(string displayName_, ref Gdi32APIDI.ADAPTERCONFIG adapterConfig_);

        internal abstract int DISetAdapterConfig(string displayName_, Gdi32APIDI.ADAPTERCONFIG adapterConfig_);

        /// <summary>
        /// doDetection_ is an int rather than a bool and is passed with the info request.
        /// </summary>
        internal abstract int DIGetAdapterInfo(string displayName_, ref Gdi32APIDI.ADAPTERINFO adapterInfo_, int doDetection_);
        
        internal abstract int DIGetAdapterAdjustCaps(string displayName_, ref Gdi32APIDI.DI_ADAPTERADJUSTCAPS adapterAdjustCaps_);

        /// <summary>
        /// The adjustment item is chosen by the DI_ADAPTERADJUSTINPUT struct. Info fills
        /// DI_ADAPTERADJUSTINFO, and the data call returns one value in an OUTPUTLONG.
        /// </summary>
        internal abstract int DIGetAdapterAdjustInfo(string displayName_, Gdi32APIDI.DI_ADAPTERADJUSTINPUT adapterAdjustInput_, ref Gdi32APIDI.DI_ADAPTERADJUSTINFO adapterAdjustInfo_);

        internal abstract int DIGetAdapterAdjustData(string displayName_, Gdi32APIDI.DI_ADAPTERADJUSTINPUT adapterAdjustInput_, ref Gdi32APIDI.OUTPUTLONG adapterAdjustData_);

        /// <summary>
        /// There is no separate value argument, so the value to set must travel inside the input
        /// struct.
        /// </summary>
        internal abstract int DISetAdapterAdjustData(string displayName_, Gdi32APIDI.DI_ADAPTERADJUSTINPUT adapterAdjustInput_);
        
        internal abstract int DIGetAdapterDriverConfig(string displayName_, ref Gdi32APIDI.DI_ADAPTERDRIVERCONFIG adapterDriverConfig_);

        internal abstract int DISetAdapterDriverConfig(string displayName_, Gdi32APIDI.DI_ADAPTERDRIVERCONFIG adapterDriverConfig_);

        internal abstract int DIGetAdapterDriverInfo(string displayName_, ref Gdi32APIDI.DRIVERINFO adapterDriverInfo_);

        /// <summary>
        /// crtcMapped is a uint passed by value, used to shape the possible-mapping result.
        /// </summary>
        internal abstract int DIGetAdapterCRTCMapping(string displayName_, uint crtcMapped, ref Gdi32APIDI.DI_POSSIBLECRTCMAPPING adapterCRTCMapping_);

        /// <summary>
        /// Adds a controller index to the mapping query, unlike the CRTC mapping call above.
        /// </summary>
        internal abstract int DIGetAdapterDisplayMapping(string displayName_, int controllerIndex_, uint displayMapped_, ref Gdi32APIDI.DI_POSSIBLEDISPLAYMAPPINGS adapterDisplayMapping_);

        /// <summary>
        /// This call and the next take the same DI_POSSIBLEMODEREQUEST_INFO. This one returns a
        /// count in an OUTPUTULONG, and the next returns the modes in DI_POSSIBLEMODES_TMP.
        /// </summary>
        internal abstract int DIGetAdapterNumOfPossibleMode(string displayName_, Gdi32APIDI.DI_POSSIBLEMODEREQUEST_INFO possibleModeRequest_, ref Gdi32APIDI.OUTPUTULONG adapterNumOfMode_);

        internal abstract int DIGetAdapterPossibleMode(string displayName_, Gdi32APIDI.DI_POSSIBLEMODEREQUEST_INFO possibleModeRequest_, ref Gdi32APIDI.DI_POSSIBLEMODES_TMP adapterNumModeTmp_);        

        internal abstract int DIGetAdapterOverlayInfo(string displayName_, ref Gdi32APIDI.DIOVERLAYINFO adapterOverlayInfo_);

        /// <summary>
        /// SAVEDATA is passed by ref, so an override can both read the caller's values and write
        /// results back.
        /// </summary>
        internal abstract int DIAdapterFlushSaveData(string displayName_, ref Gdi32APIDI.SAVEDATA saveData_);

        internal abstract int DIGetAdapterPowerFeature(string displayName_, ref Gdi32APIDI.DI_POWERFEATURE adapterPowerFeature_);

        internal abstract int DISetAdapterPowerFeature(string displayName_, Gdi32APIDI.DI_POWERFEATURE adapterPowerFeature_);

        internal abstract int DIGetAdapterPowerState(string displayName_, ref Gdi32APIDI.POWERSETTING adapterPowerSetting_);

        internal abstract int DIGetAdapterPowerCaps(string displayName_, ref Gdi32APIDI.ADAPTERPOWERCAPS adapterPowerCaps_);

        internal abstract int DIGetAdapterClockInfo(string displayName_, ref Gdi32APIDI.DI_ADAPTERCLOCK_INFO adapterClockInfo_);

        /// <summary>
        /// Overdrive clock info uses the same DI_ADAPTERCLOCK_INFO type as the regular clock query.
        /// </summary>
        internal abstract int DIGetAdapterODClockInfo(string displayName_, ref Gdi32APIDI.DI_ADAPTERCLOCK_INFO adapterClockInfo_);

        /// <summary>
        /// Unlike most setters, the clock config is passed by ref, so an override may change the
        /// caller's struct.
        /// </summary>
        internal abstract int DISetAdapterODClockConfig(string displayName_, ref Gdi32APIDI.DI_ADAPTERCLOCK_CONFIG adapterODClockConfig_);

        internal abstract int DIGetAdapterPowerStateOptions(string displayName_, ref Gdi32APIDI.DI_POWERSTATEOPTIONS adapterPowerStateOptions_);

        internal abstract int DISetAdapterPowerStateOptions(string displayName_, Gdi32APIDI.DI_POWERSTATEOPTIONS adapterPowerStateOptions_);

        internal abstract int DIGetAdapterEventsPowerCaps(string displayName_, ref Gdi32APIDI.DI_EVENTSPOWERMODECAPS adapterEventsPowerCaps_);

        /// <summary>
        /// numberOfPowerMode_ and the index struct choose which power modes to read, and all of
        /// their data is written into one DI_EVENTSPOWERMODEINFOEVERYTHING.
        /// </summary>
        internal abstract int DIGetAdapterPowerModeEverything(string displayName_, int numberOfPowerMode_, Gdi32APIDI.DI_EVENTSPOWERMODEINDEX itemIndexArray, ref Gdi32APIDI.DI_EVENTSPOWERMODEINFOEVERYTHING eventPowerModeEverything_);

        /// <summary>
        /// The setter takes a count and the combined struct by value, with no separate index
        /// argument.
        /// </summary>
        internal abstract int DISetAdapterPowerModeEverything(string displayName_, int numberOfPowerMode, Gdi32APIDI.DI_EVENTSPOWERMODEINFOEVERYTHING eventPowerModeEverything_);

        /// <summary>
        /// Refresh-rate caps and options are keyed by display index, not by controller index.
        /// </summary>
        internal abstract int DIGetAdapterRefreshRateCaps(string displayName_, int displayIndex_, ref Gdi32APIDI.DISPLAYREFRESHRATECAPS adapterRefreshRateCaps_);

        internal abstract int DIGetAdapterRefreshRateOption(string displayName_, int displayIndex_, ref Gdi32APIDI.DISPLAYREFRESHRATE displayRefreshRateOption_);

        internal abstract int DISetAdapterRefreshRateOption(string displayName_, int displayIndex_, Gdi32APIDI.DISPLAYREFRESHRATE displayRefreshRateOption_);
        
        /// <summary>
        /// Gamma is read and written per controller index through the CONTROLLERGAMMA16 struct.
        /// </summary>
        internal abstract int DIGetGamma16(string displayName_, int controllerIndex_, ref Gdi32APIDI.CONTROLLERGAMMA16 gamma16_);

        internal abstract int DISetGamma16(string displayName_, int controllerIndex_, Gdi32APIDI.CONTROLLERGAMMA16 gamma16_);

        internal abstract int DIGetControllerConfig(string displayName_, int controllerIndex_, ref Gdi32APIDI.CONTROLLERCONFIG controllerConfig_);

        internal abstract int DISetControllerConfig(string displayName_, int controllerIndex_, Gdi32APIDI.CONTROLLERCONFIG controllerConfig_);

        /// <summary>
        /// This overload has no index. The compiler picks it over the one above by the
        /// CONTROLLERCONFIGDOUBLE argument type.
        /// </summary>
        internal abstract int DISetControllerConfig(string displayName_, Gdi32APIDI.CONTROLLERCONFIGDOUBLE ControllerConfigDouble_);

        /// <summary>
        /// overlayParaType_ selects which overlay parameter is described. The matching data getter
        /// returns its value in an OUTPUTLONG.
        /// </summary>
        internal abstract int DIGetOverlayInfo(string displayName_, int controllerIndex_, int overlayParaType_, ref Gdi32APIDI.CONTROLLEROVERLAYINFO overlayInfo_);

        internal abstract int DIGetOverlayData(string displayName_, int controllerIndex_, int overlayParaType_, ref Gdi32APIDI.OUTPUTLONG overlayData_);

        /// <summary>
        /// The overlay value is passed as a plain int, not wrapped in a struct.
        /// </summary>
        internal abstract int DISetOverlayData(string displayName_, int controllerIndex_, int overlayParaType_, int overlayDataValue_);

        internal abstract int DIGetDisplayCaps(string displayName_, int displayIndex_, ref Gdi32APIDI.DISPLAYCAPS displayCaps_);

        internal abstract int DIGetDDCInfo(string displayName_, int displayIndex_, ref Gdi32APIDI.DISPLAYDDCINFO displayDDCInfo_);

        /// <summary>
        /// The extended DDC query uses a different struct type from DIGetDDCInfo, so the two
        /// results cannot be used in place of each other.
        /// </summary>
        internal abstract int DIGetDDCInfoEx(string displayName_, int displayIndex_, ref Gdi32APIDI.DISPLAYDDCINFOEX displayDDCInfoEx_);

        internal abstract int DIGetDisplayInfo(string displayName_, int displayIndex_, ref Gdi32APIDI.DISPLAYINFO displayInfo_);

        internal abstract int DIGetDisplayConfig(string displayName_, int displayIndex_, ref Gdi32APIDI.DISPLAYCONFIG DisplayConfig_);

        internal abstract int DISetDisplayConfig(string displayName_, int displayIndex_, Gdi32APIDI.DISPLAYCONFIG displayConfig_);

        internal abstract int DIGetDisplayLimits(string displayName_, int displayIndex_, ref Gdi32APIDI.DISPLAYLIMITS displayLimits_);

        internal abstract int DISetDisplayLimits(string displayName_, int displayIndex_, Gdi32APIDI.DISPLAYLIMITS displayLimits_);

        internal abstract int DIGetControllerInfo(string displayName_, int controllerIndex_, ref Gdi32APIDI.CONTROLLERINFO ControllerInfo_);

        /// <summary>
        /// enumIndex_ walks the controller's views, and displayFilter_ restricts which displays are
        /// considered.
        /// </summary>
        internal abstract int DIGetControllerView(string displayName_, int controllerIndex_, int enumIndex_, int displayFilter_, ref Gdi32APIDI.CONTROLLERVIEW controllerViewRes_);

        /// <summary>
        /// Adds a resolution, as width resolutionCx and height resolutionCy, to the same
        /// enumeration, returning the refresh-rate data for that size in an OUTPUTULONG.
        /// </summary>
        internal abstract int DIGetControllerEnumRefresh(string displayName_, int controllerIndex_, int enumIndex, int displayFilter, int resolutionCx, int resolutionCy, ref Gdi32APIDI.OUTPUTULONG RefreshRateData_);

        internal abstract int DIGetDisplayDeviceConfig(string displayName_, int displayIndex_, ref Gdi32APIDI.DISPLAYGETDEVICECONFIG displayGetDeviceConfig_);

        /// <summary>
        /// Unlike most setters, the device config is passed by ref, and it uses a different struct
        /// type from the getter above.
        /// </summary>
        internal abstract int DISetDisplayDeviceConfig(string displayName_, int displayIndex_, ref Gdi32APIDI.DISPLAYSETDEVICECONFIG displaySetDeviceConfig_);

        internal abstract int DIGetDisplayOption(string displayName_, int displayIndex_, ref Gdi32APIDI.DI_DISPLAYOPTION DisplayOption_);

        internal abstract int DISetDisplayOption(string displayName_, int displayIndex_, Gdi32APIDI.DI_DISPLAYOPTION displayOption_);
        
        internal abstract int DIGetControllerTimingData(string displayName_, int controllerIndex_, ref Gdi32APIDI.CONTROLLERTIMINGDATA ControllerTimingData_);

        /// <summary>
        /// A customized mode is read by modeIndex_. Add and validate take a whole
        /// DISPLAYCUSTOMIZEDMODE by value, and delete needs only the index.
        /// </summary>
        internal abstract int DIGetDisplayCustomizedMode(string displayName_, int displayIndex_, int modeIndex_, ref Gdi32APIDI.DISPLAYCUSTOMIZEDMODE DisplayCustomizedMode_);

        internal abstract int DIAddDisplayCustomizedMode(string displayName_, int displayIndex_, Gdi32APIDI.DISPLAYCUSTOMIZEDMODE DisplayCustomizedMode_);

        internal abstract int DIValidateDisplayCustomizedMode(string displayName_, int displayIndex_, Gdi32APIDI.DISPLAYCUSTOMIZEDMODE DisplayCustomizedMode_);

        internal abstract int DIDeleteDisplayCustomizedMode(string displayName_, int displayIndex_, int modeIndex_);

        internal abstract int DIGetXDTVMode(string displayName_, int displayIndex_, ref Gdi32APIDI.DI_DISPLAYSUPPORTEDXDTVMODES_TMP xDTVModeTmp_);

        internal abstract int DIGetDisplayDeviceInfo(string displayName_, int displayIndex_, ref Gdi32APIDI.DISPLAYDEVICEINFO displayDeviceInfo_);

        internal abstract int DIGetControllerMode(string displayName_, int controllerIndex_, ref Gdi32APIDI.CONTROLLERMODE controllerMode_);

        /// <summary>
        /// One CONTROLLERMODE is passed along with numberOfControllersToBeSet_, rather than a
        /// controller index as in the getter.
        /// </summary>
        internal abstract int DISetControllerMode(string displayName_, int numberOfControllersToBeSet_, Gdi32APIDI.CONTROLLERMODE controllerMode_);

        /// <summary>
        /// displayParameterItem_ selects the adjustment. Its data is read and written as a plain
        /// int, while its info uses DI_ADJUSTMENTINFOEX.
        /// </summary>
        internal abstract int DIGetDisplayAdjustmentInfoEx(string displayName_, int displayIndex_, int displayParameterItem_, ref Gdi32APIDI.DI_ADJUSTMENTINFOEX DisplayAdjustmentInfoEx_);

        internal abstract int DIGetDisplayAdjustmentData(string displayName_, int displayIndex_, int displayParameterItem_, ref int displayParameterValue_);

        internal abstract int DISetDisplayAdjustmentData(string displayName_, int displayIndex_, int displayParameterItem_, int displayParameterValue_);

        /// <summary>
        /// Underscan info and mode info use different structs. Only the mode description,
        /// UNDERSCANDESC, has a setter.
        /// </summary>
        internal abstract int DIGetUnderScanInfo(string displayName_, int displayIndex_, ref Gdi32APIDI.UNDERSCANINFO underScanInfo_);

        internal abstract int DIGetUnderScanModeInfo(string displayName_, int displayIndex_, ref Gdi32APIDI.UNDERSCANDESC underScanModeInfo_);

        internal abstract int DISetUnderScanModeInfo(string displayName_, int displayIndex_, Gdi32APIDI.UNDERSCANDESC underScanModeInfo_);
        
        /// <summary>
        /// Neither temperature call takes a display name or index, and both return a uint through
        /// ref.
        /// </summary>
        internal abstract int DIGetTemperatureOffset(ref uint temperatureOffset_);

        internal abstract int DIGetRemoteTemperature(ref uint temperature_);

        /// <summary>
        /// The output descriptor is read per display index into DI_DISPLAYOUTPUTDESCRIPTOR.
        /// </summary>
        internal abstract int DIGetDisplayOutputDescriptor(string displayName_, int displayIndex_, ref Gdi32APIDI.DI_DISPLAYOUTPUTDESCRIPTOR displayOutputDescriptor_);
    }
}
