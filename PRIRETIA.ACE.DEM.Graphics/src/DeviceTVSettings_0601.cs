/*
 * Reads and writes TV-output adjustment settings, DDC data and display limits for one display on
 * one adapter. It converts between the driver's Gdi32APIDI structures and the DEM-facing structs.
 * Each method resolves the adapter's device name through AdapterInformation.GetDeviceName, calls a
 * DemDI driver entry and returns its int status; later steps run only while that status is 0.
 * Reading TV settings chains three driver queries: display info for defaults and ranges, display
 * config for current values, and display caps for adjustability bits. Each setting's results are
 * then merged through a GetOneSingleItem overload. Writing reads the current config first,
 * overwrites the TV fields and sends the whole config back.
 */
using System;
using System.Runtime.InteropServices;
using System.Management;
using PRIRETIA.ACE.DEM.Foundation;

namespace PRIRETIA.ACE.DEM.Graphics
{
    /// <summary>
    /// Adds no fields of its own; driver access (DemDI) and adapter lookup (AdapterInformation)
    /// come from DemDeviceBase, and every call builds fresh marshalling structs.
    /// </summary>
    public class DeviceTVSettings_0601 : DemDeviceBase, IDEMDeviceTVSettings_0601, IDEMI
    {
        /// <summary>
        /// Passes the driver interfaces and adapter information straight to the base class.
        /// </summary>
        public DeviceTVSettings_0601(DemDriverDI demDITemp_, DemDriverCI demCITemp_, OSAdapterInfo adapterInformation_)
            : base(demDITemp_, demCITemp_, adapterInformation_)
        {
        }

        /// <summary>
        /// tvInfo_ is replaced with a new struct before any query, so on a nonzero return the
        /// caller gets default values alongside the code. Caps are queried only after info and
        /// config both returned 0.
        /// </summary>
        public int GetTVDisplayDataAndInfo(int demAdapterIndex_, int displayIndex_, ref TVInfoStruct tvInfo_)
        {
            int retVal = 0;
            tvInfo_ = new PRIRETIA.ACE.DEM.Graphics.TVInfoStruct();
            Gdi32APIDI.DISPLAYINFO displayInfo = new Gdi32APIDI.DISPLAYINFO();
            Gdi32APIDI.DISPLAYCONFIG displayConfig = new Gdi32APIDI.DISPLAYCONFIG();
            Gdi32APIDI.DISPLAYCAPS displayCaps = new Gdi32APIDI.DISPLAYCAPS();

            try
            {
                // Overload resolution picks the private four-argument version taking DISPLAYINFO
                // and DISPLAYCONFIG by ref, so this is not a recursive call.
                retVal = GetTVDisplayDataAndInfo(demAdapterIndex_, displayIndex_, ref displayInfo, ref displayConfig);
                if (retVal == 0)
                {
                    retVal = GetDisplayCaps(demAdapterIndex_, displayIndex_, ref displayCaps);
                }
                if (retVal == 0)
                {
                    // The overload is chosen by the static type of the tvInfo_ field. Defaults and
                    // ranges come from the info struct, the current value from the config struct,
                    // and adjustability from one masked caps bit. For example, if ulConfig has
                    // 0x00000004 set, the masked value is 4 and Saturation is marked adjustable.
                    GetOneSingleItem(ref tvInfo_.Saturation, displayInfo.ColourControl, displayConfig.lColourControl, displayCaps.ulConfig & 0x00000004);
                    GetOneSingleItem(ref tvInfo_.Contrast, displayInfo.Contrast, displayConfig.lContrast, displayCaps.ulConfig & 0x00000008);
                    GetOneSingleItem(ref tvInfo_.ScreenSizeVertical, displayInfo.ScreenSizeVertical, displayConfig.lScreenSizeVertical, displayCaps.ulConfig & (uint)Gdi32API.DISPLAY_CAP.SCREEN_SIZE_V);
                    GetOneSingleItem(ref tvInfo_.ScreenSizeHorizontal, displayInfo.ScreenSizeHorizontal, displayConfig.lScreenSizeHorizontal, displayCaps.ulConfig & (uint)Gdi32API.DISPLAY_CAP.SCREEN_SIZE_H);
                    GetOneSingleItem(ref tvInfo_.ScreenPosVertical, displayInfo.ScreenPosVertical, displayConfig.lScreenPosVertical, displayCaps.ulConfig & (uint)Gdi32API.DISPLAY_CAP.SCREEN_POS_V);
                    GetOneSingleItem(ref tvInfo_.ScreenPosHorizontal, displayInfo.ScreenPosHorizontal, displayConfig.lScreenPosHorizontal, displayCaps.ulConfig & (uint)Gdi32API.DISPLAY_CAP.SCREEN_POS_H);
                    GetOneSingleItem(ref tvInfo_.Overscan, displayInfo.Overscan, displayConfig.lOverscan, displayCaps.ulConfig & 0x00010000);
                    GetOneSingleItem(ref tvInfo_.SignalStandard, displayInfo.SignalStandard, displayConfig.lSignalStandard, displayCaps.ulConfig & 0x00004000);
                    // MultimediaPassThru uses the bool overload, so the driver's integer default
                    // and current value become true only when greater than 0.
                    GetOneSingleItem(ref tvInfo_.MultimediaPassThru, displayInfo.MultimediaPass, displayConfig.lMultimediaPassThru, displayCaps.ulConfig & 0x00020000);
                    GetOneSingleItem(ref tvInfo_.VideoFormat, displayInfo.VideoFormat, displayConfig.lVideoFormat, displayCaps.ulConfig & 0x00002000);
                    GetOneSingleItem(ref tvInfo_.LumaFlickerRemoval, displayInfo.LumaFlickerRemoval, displayConfig.lLumaFlickerRemoval, displayCaps.ulConfig & 0x00001000);
                    // The return code of the output-type query is ignored; if it fails, outputType
                    // stays 0 and neither filter override applies.
                    int outputType = 0;
                    GetDisplayOutputTypeInfo(demAdapterIndex_, displayIndex_, ref outputType);
                    GetOneSingleItem(ref tvInfo_.FilterControlSVideo, displayInfo.FilterControlSVideo, displayConfig.lFilterControlSVideo, displayCaps.ulConfig & 0x00000200);
                    // This override must come after GetOneSingleItem, because that call writes
                    // Adjustable from the caps bit. When the current output is S-Video, the filter
                    // is reported as not adjustable even if the caps bit is set.
                    if (outputType == (int)DemDisplayType.SVideoOut)
                    {
                        tvInfo_.FilterControlSVideo.Adjustable = false;
                    }
                    GetOneSingleItem(ref tvInfo_.FilterControlComp, displayInfo.FilterControlComp, displayConfig.lFilterControlComp, displayCaps.ulConfig & 0x00000400);
                    // Same rule for composite output: it runs after the fill and forces Adjustable
                    // to false regardless of the caps bit.
                    if (outputType == (int)DemDisplayType.CompositeOut)
                    {
                        tvInfo_.FilterControlComp.Adjustable = false;
                    }
                    GetOneSingleItem(ref tvInfo_.DotCrawl, displayInfo.DotCrawl, displayConfig.lDotCrawl, displayCaps.ulConfig & 0x00000100);
                }
            }
            catch (Exception ex)
            {
                // The rethrown exception carries only the original message; the inner exception
                // and its type are not attached.
                throw new System.Exception(ex.Message);
            }
            return retVal;
        }

        /// <summary>
        /// Works as read-modify-write, so config fields not covered by TVInfoStruct keep the values
        /// the driver reported. Only each item's CurrentValue is used; Adjustable, defaults and
        /// ranges are not consulted before writing.
        /// </summary>
        public int SetTVDisplayDataAndInfo(int demAdapterIndex_, int displayIndex_, TVInfoStruct tvInfo_)
        {
            int retVal = 0;
            try
            {
                Gdi32APIDI.DISPLAYCONFIG displayConfig = new Gdi32APIDI.DISPLAYCONFIG();
                // If this read fails, nothing is written and the read's code is returned.
                retVal = this.GetTVDisplayConfig(demAdapterIndex_, displayIndex_, ref displayConfig);
                displayConfig.ulSize = (uint)Marshal.SizeOf(displayConfig);

                if (retVal == 0)
                {
                    displayConfig.lColourControl = tvInfo_.Saturation.CurrentValue;
                    displayConfig.lContrast = tvInfo_.Contrast.CurrentValue;
                    displayConfig.lScreenSizeVertical = tvInfo_.ScreenSizeVertical.CurrentValue;
                    displayConfig.lScreenSizeHorizontal = tvInfo_.ScreenSizeHorizontal.CurrentValue;
                    displayConfig.lScreenPosVertical = tvInfo_.ScreenPosVertical.CurrentValue;
                    displayConfig.lScreenPosHorizontal = tvInfo_.ScreenPosHorizontal.CurrentValue;
                    displayConfig.lOverscan = tvInfo_.Overscan.CurrentValue;
                    displayConfig.lSignalStandard = tvInfo_.SignalStandard.CurrentValue;
                    // The bool is mapped back to the driver's integer form: true becomes 1 and
                    // false becomes 0.
                    displayConfig.lMultimediaPassThru = tvInfo_.MultimediaPassThru.CurrentValue ? 1 : 0;
                    displayConfig.lVideoFormat = tvInfo_.VideoFormat.CurrentValue;
                    displayConfig.lLumaFlickerRemoval = tvInfo_.LumaFlickerRemoval.CurrentValue;
                    displayConfig.lFilterControlSVideo = tvInfo_.FilterControlSVideo.CurrentValue;
                    displayConfig.lFilterControlComp = tvInfo_.FilterControlComp.CurrentValue;
                    displayConfig.lDotCrawl = tvInfo_.DotCrawl.CurrentValue;

                    // Resolves to the private overload that takes a DISPLAYCONFIG by value and
                    // returns the driver's set result.
                    retVal = SetTVDisplayDataAndInfo(demAdapterIndex_, displayIndex_, displayConfig);
                }
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
            return retVal;
        }

        /// <summary>
        /// Unlike the other public methods, this one has no try/catch and does not reset
        /// retStruct_. On a nonzero code the caller's struct keeps its previous contents.
        /// </summary>
        public int GetTVDDCInfo(int demAdapterIndex_, int displayIndex_, ref TVDDCStruct retStruct_)
        {
            int retVal = 0;
            Gdi32APIDI.DISPLAYDDCINFO ddcInfo = new Gdi32APIDI.DISPLAYDDCINFO();
            retVal = GetDDCInfo(demAdapterIndex_, displayIndex_, ref ddcInfo);
            if (retVal == 0)
            {
                // Any nonzero driver flag counts as supported.
                retStruct_.Supported = (ddcInfo.ulSupportsDDC == 0) ? false : true;
                retStruct_.DisplayName = ddcInfo.cDisplayName;
                // These uint-to-int casts run in the default unchecked context, so a value above
                // int.MaxValue wraps to a negative number (4294967295 becomes -1).
                retStruct_.MaxResolutionX = (int)ddcInfo.ulMaxHResolution;
                retStruct_.MaxResolutionY = (int)ddcInfo.ulMaxVResolution;
                retStruct_.MaxRefreshRate = (int)ddcInfo.ulMaxRefresh;
            }

            return retVal;
        }

        /// <summary>
        /// The out parameter is assigned first so it is set on every path; when the driver call
        /// fails, all its fields stay 0.
        /// </summary>
        public int GetTVDisplayLimitsInfo(int demAdapterIndex_, int displayIndex_, out TVDisplayLimitsInfoStruct displayLimitsInfo_)
        {
            int retVal = 0;
            displayLimitsInfo_ = new TVDisplayLimitsInfoStruct();
            Gdi32APIDI.DISPLAYLIMITS displayLimits = new Gdi32APIDI.DISPLAYLIMITS();
            // The size field is filled before the struct goes to the driver by ref.
            displayLimits.ulSize = (uint)Marshal.SizeOf(displayLimits);
            try
            {
                retVal = this.DemDI.DIGetDisplayLimits(this.AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref displayLimits);
                if (retVal == 0)
                {
                    displayLimitsInfo_.MaxResolutionX = (int)displayLimits.ulMaxHResolution;
                    displayLimitsInfo_.MaxResolutionY = (int)displayLimits.ulMaxVResolution;
                    displayLimitsInfo_.MaxRefreshRate = (int)displayLimits.ulMaxRefresh;
                    displayLimitsInfo_.UsePRIRETIAOverride = (int)displayLimits.ulUsePRIRETIAOverride;
                }
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
            return retVal;
        }

        /// <summary>
        /// Returns the driver call's result. Negative ints cast to uint wrap to large values, e.g.
        /// -1 becomes 4294967295.
        /// </summary>
        public int SetTVDisplayLimitsInfo(int demAdapterIndex_, int displayIndex_, TVDisplayLimitsInfoStruct displayLimitsInfo_)
        {
            int retVal = 0;
            Gdi32APIDI.DISPLAYLIMITS displayLimits = new Gdi32APIDI.DISPLAYLIMITS();
            // The struct is fully built from the caller's values before the driver call, and the
            // driver's return code is passed through unchanged.
            displayLimits.ulSize = (uint)Marshal.SizeOf(displayLimits);
            displayLimits.ulMaxHResolution = (uint)displayLimitsInfo_.MaxResolutionX;
            displayLimits.ulMaxVResolution = (uint)displayLimitsInfo_.MaxResolutionY;
            displayLimits.ulMaxRefresh = (uint)displayLimitsInfo_.MaxRefreshRate;
            displayLimits.ulUsePRIRETIAOverride = (uint)displayLimitsInfo_.UsePRIRETIAOverride;
            try
            {
                retVal = this.DemDI.DISetDisplayLimits(this.AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, displayLimits);
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
            return retVal;
        }

        /// <summary>
        /// Returns the first nonzero code. The config struct is reset and sized even when the info
        /// query fails, so the caller's ref never keeps stale config data. The config is fetched
        /// only when the info query returned 0.
        /// </summary>
        private int GetTVDisplayDataAndInfo(int demAdapterIndex_, int displayIndex_, ref Gdi32APIDI.DISPLAYINFO displayInfo_, ref Gdi32APIDI.DISPLAYCONFIG displayConfig_)
        {
            int retVal = 0;
            try
            {
                displayInfo_ = new Gdi32APIDI.DISPLAYINFO();
                displayInfo_.ulSize = (uint)Marshal.SizeOf(displayInfo_);
                retVal = this.DemDI.DIGetDisplayInfo(this.AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref displayInfo_);

                displayConfig_ = new Gdi32APIDI.DISPLAYCONFIG();
                displayConfig_.ulSize = (uint)Marshal.SizeOf(displayConfig_);

                // only do the next steps if all good
                if (retVal == 0)
                {
                    retVal = this.DemDI.DIGetDisplayConfig(this.AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref displayConfig_);
                }
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
            return retVal;
        }

        /// <summary>
        /// Single config read used by the public set path, so the fields it does not overwrite keep
        /// the driver's current values.
        /// </summary>
        private int GetTVDisplayConfig(int demAdapterIndex_, int displayIndex_, ref Gdi32APIDI.DISPLAYCONFIG displayConfig_)
        {
            int retVal = 0;
            try
            {
                displayConfig_ = new Gdi32APIDI.DISPLAYCONFIG();
                displayConfig_.ulSize = (uint)Marshal.SizeOf(displayConfig_);
                retVal = this.DemDI.DIGetDisplayConfig(this.AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref displayConfig_);
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
            return retVal;
        }

        /// <summary>
        /// displayConfig_ is a by-value copy, so setting ulSize here affects only the struct sent
        /// to the driver, not the caller's variable.
        /// </summary>
        private int SetTVDisplayDataAndInfo(int demAdapterIndex_, int displayIndex_, Gdi32APIDI.DISPLAYCONFIG displayConfig_)
        {
            int retVal = 0;
            try
            {
                displayConfig_.ulSize = (uint)Marshal.SizeOf(displayConfig_);
                retVal = this.DemDI.DISetDisplayConfig(this.AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, displayConfig_);
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
            return retVal;
        }

        /// <summary>
        /// Resets and sizes the caps struct before the driver fills it; the caller reads
        /// adjustability bits from ulConfig.
        /// </summary>
        private int GetDisplayCaps(int demAdapterIndex_, int displayIndex_, ref Gdi32APIDI.DISPLAYCAPS displayCaps_)
        {
            int retVal = 0;
            try
            {
                displayCaps_ = new Gdi32APIDI.DISPLAYCAPS();
                displayCaps_.ulSize = (uint)Marshal.SizeOf(displayCaps_);
                retVal = this.DemDI.DIGetDisplayCaps(this.AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref displayCaps_);
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
            return retVal;
        }

        /// <summary>
        /// Used for settings whose supported values form a bit vector. The driver's lMax is stored
        /// as that vector, and lMin and lStep are not copied. Because adjustable_ is unsigned, &lt;
        /// 1 means exactly 0, so any set masked bit (such as 0x00002000) yields true.
        /// </summary>
        private void GetOneSingleItem(ref PRIRETIA.ACE.DEM.Graphics.SingleItemRangeBitVectorStruct destAll_, Gdi32APIDI.ADJUSTMENTINFO sourceInfo_, int currentValue_, uint adjustable_)
        {
            destAll_.DefaultValue = sourceInfo_.lDefault;
            destAll_.SuppportedRangeBitVector = sourceInfo_.lMax;
            destAll_.CurrentValue = currentValue_;
            destAll_.Adjustable = (adjustable_ < 1) ? false : true;
        }

        /// <summary>
        /// Copies the full numeric range (default, min, max, step) plus the current value and
        /// adjustability.
        /// </summary>
        private void GetOneSingleItem(ref PRIRETIA.ACE.DEM.Graphics.SingleItemGenStruct destAll_, Gdi32APIDI.ADJUSTMENTINFO sourceInfo_, int currentValue_, uint adjustable_)
        {
            destAll_.DefaultValue = sourceInfo_.lDefault;
            destAll_.MinValue = sourceInfo_.lMin;
            destAll_.MaxValue = sourceInfo_.lMax;
            destAll_.CurrentValue = currentValue_;
            destAll_.Step = sourceInfo_.lStep;
            destAll_.Adjustable = (adjustable_ < 1) ? false : true;
        }

        /// <summary>
        /// Enumerated settings carry only default, current value and adjustability; the range
        /// fields of ADJUSTMENTINFO are not used.
        /// </summary>
        private void GetOneSingleItem(ref PRIRETIA.ACE.DEM.Graphics.SingleItemEnumStruct destAll_, Gdi32APIDI.ADJUSTMENTINFO sourceInfo_, int currentValue_, uint adjustable_)
        {
            destAll_.DefaultValue = sourceInfo_.lDefault;
            destAll_.CurrentValue = currentValue_;
            destAll_.Adjustable = (adjustable_ < 1) ? false : true;
        }

        /// <summary>
        /// Only strictly positive values become true, so a driver default of -1 or 0 both read as
        /// false.
        /// </summary>
        private void GetOneSingleItem(ref PRIRETIA.ACE.DEM.Graphics.SingleItemBoolStruct destAll_, Gdi32APIDI.ADJUSTMENTINFO sourceInfo_, int currentValue_, uint adjustable_)
        {
            destAll_.DefaultValue = sourceInfo_.lDefault > 0 ? true : false;
            destAll_.CurrentValue = currentValue_ > 0 ? true : false;
            destAll_.Adjustable = (adjustable_ < 1) ? false : true;
        }
    }
}
