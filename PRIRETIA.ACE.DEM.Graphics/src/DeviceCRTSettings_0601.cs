/*
 * Reads and writes CRT monitor settings for one display on one adapter by calling the DemDI driver
 * interface, which is always addressed by the device name looked up from the adapter index. To
 * read, the code gets three driver structs: display info with each item's default, min, max and
 * step; display config with the current values; and display caps with one bit per adjustable item.
 * It merges them item by item into a CRTInfoStruct. Writing reads the current config first,
 * overwrites the current values and sends the whole struct back. Exceptions raised inside the try
 * blocks are rethrown as a plain Exception that keeps only the message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using PRIRETIA.ACE.DEM.Foundation;
using PRIRETIA.ACE.DEM.Foundation.ErrorHandle;

namespace PRIRETIA.ACE.DEM.Graphics
{
    public class DeviceCRTSettings_0601 : DemDeviceBase, IDEMDeviceCRTSettings_0601
    {
        // Constructor
        public DeviceCRTSettings_0601(DemDriverDI demDITemp_, DemDriverCI demCITemp_, OSAdapterInfo adapterInformation_)
            : base(demDITemp_, demCITemp_, adapterInformation_)
        {
        }

        /// <summary>
        /// Returns the code of the first driver call that fails. crtInfo_ is reset before any call,
        /// so on failure the caller gets a default struct and not stale data.
        /// </summary>
        public int GetCRTDisplayDataAndInfo(int demAdapterIndex_, int displayIndex_, ref CRTInfoStruct crtInfo_)
        {
            int retCode = (int)DEMRetCode.SUCCESS;

            crtInfo_ = new CRTInfoStruct();

            Gdi32APIDI.DISPLAYINFO displayInfo = new Gdi32APIDI.DISPLAYINFO();

            Gdi32APIDI.DISPLAYCONFIG displayConfig = new Gdi32APIDI.DISPLAYCONFIG();
            Gdi32APIDI.DISPLAYCAPS displayCaps = new Gdi32APIDI.DISPLAYCAPS();

            try
            {
                // Caps are fetched only after both info and config succeed, and crtInfo_ is filled
                // only after all three succeed.
                retCode = GetCRTDisplayDataAndInfo(demAdapterIndex_, displayIndex_, ref displayInfo, ref displayConfig);

                if (retCode == (int)DEMRetCode.SUCCESS)
                {
                    retCode = GetDisplayCaps(demAdapterIndex_, displayIndex_, ref displayCaps);
                }
                if (retCode == (int)DEMRetCode.SUCCESS)
                {
                    // Each item takes its range from displayInfo, its current value from
                    // displayConfig, and its adjustable flag from its own bit in ulConfig. If
                    // ulConfig has the SCREEN_SIZE_V bit set, the masked value is nonzero and
                    // Adjustable becomes true; if the bit is clear, it becomes false.
                    GetOneSingleItem(ref crtInfo_.ScreenSizeVertical, displayInfo.ScreenSizeVertical,
                        displayConfig.lScreenSizeVertical, displayCaps.ulConfig & (uint)Gdi32API.DISPLAY_CAP.SCREEN_SIZE_V);

                    GetOneSingleItem(ref crtInfo_.ScreenSizeHorizontal, displayInfo.ScreenSizeHorizontal,
                        displayConfig.lScreenSizeHorizontal, displayCaps.ulConfig & (uint)Gdi32API.DISPLAY_CAP.SCREEN_SIZE_H);

                    GetOneSingleItem(ref crtInfo_.ScreenPosVertical, displayInfo.ScreenPosVertical,
                        displayConfig.lScreenPosVertical, displayCaps.ulConfig & (uint)Gdi32API.DISPLAY_CAP.SCREEN_POS_V);

                    GetOneSingleItem(ref crtInfo_.ScreenPosHorizontal, displayInfo.ScreenPosHorizontal,
                        displayConfig.lScreenPosHorizontal, displayCaps.ulConfig & (uint)Gdi32API.DISPLAY_CAP.SCREEN_POS_H);

                    // The three sync items use the bool overload, so only their default, current
                    // and adjustable flags are kept and the min, max and step values are dropped.
                    GetOneSingleItem(ref crtInfo_.HorizontalSync, displayInfo.HorizontalSync,
                        displayConfig.lHorizontalSync, displayCaps.ulConfig & (uint)Gdi32API.DISPLAY_CAP.HVSYNC_H);

                    GetOneSingleItem(ref crtInfo_.VerticalSync, displayInfo.VerticalSync,
                        displayConfig.lVerticalSync, displayCaps.ulConfig & (uint)Gdi32API.DISPLAY_CAP.HVSYNC_V);

                    GetOneSingleItem(ref crtInfo_.CompositeSync, displayInfo.CompositeSync,
                        displayConfig.lCompositeSync, displayCaps.ulConfig & (uint)Gdi32API.DISPLAY_CAP.SYNC_COMPOSITE);
                }

            }

            catch (Exception ex)
            {
                // Callers receive a new Exception carrying only the message, not the original
                // exception type.
                throw new Exception(ex.Message);
            }

            return retCode;
        }

        /// <summary>
        /// Read-modify-write: the current config is fetched first so that config fields this method
        /// does not touch are sent back unchanged. Only CurrentValue is taken from each item; the
        /// ranges and Adjustable flags in crtInfo_ are ignored.
        /// </summary>
        public int SetCRTDisplayDataAndInfo(int demAdapterIndex_, int displayIndex_, CRTInfoStruct crtInfo_)
        {
            int retCode = (int)DEMRetCode.SUCCESS;

            try
            {
                Gdi32APIDI.DISPLAYCONFIG displayConfig = new Gdi32APIDI.DISPLAYCONFIG();
                retCode = GetCRTDisplayConfig(demAdapterIndex_, displayIndex_, ref displayConfig);
                // ulSize is set here after the read, and the private setter sets it again before
                // sending.
                displayConfig.ulSize = (uint)Marshal.SizeOf(displayConfig);

                if (retCode == (int)DEMRetCode.SUCCESS)
                {
                    displayConfig.lScreenSizeVertical = crtInfo_.ScreenSizeVertical.CurrentValue;
                    displayConfig.lScreenSizeHorizontal = crtInfo_.ScreenSizeHorizontal.CurrentValue;

                    displayConfig.lScreenPosVertical = crtInfo_.ScreenPosVertical.CurrentValue;
                    displayConfig.lScreenPosHorizontal = crtInfo_.ScreenPosHorizontal.CurrentValue;

                    // Each bool is sent as 1 or 0; on read, any value above 0 maps back to true.
                    displayConfig.lHorizontalSync = crtInfo_.HorizontalSync.CurrentValue ? 1 : 0;
                    displayConfig.lVerticalSync = crtInfo_.VerticalSync.CurrentValue ? 1 : 0;
                    displayConfig.lCompositeSync = crtInfo_.CompositeSync.CurrentValue ? 1 : 0;

                    // If reading the config failed, nothing is written and the read's code is
                    // returned.
                    retCode = SetCRTDisplayDataAndInfo(demAdapterIndex_, displayIndex_, displayConfig);
                }

            }

            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return retCode;
        }

        /// <summary>
        /// Unlike the other getters, retStruct_ is not reset, so on failure it keeps whatever the
        /// caller passed in.
        /// </summary>
        public int GetCRTDDCInfo(int demAdapterIndex_, int displayIndex_, ref CRTDDCStruct retStruct_)
        {
            Gdi32APIDI.DISPLAYDDCINFO ddcInfo = new Gdi32APIDI.DISPLAYDDCINFO();

            int retCode = GetDDCInfo(demAdapterIndex_, displayIndex_, ref ddcInfo);

            if (retCode == (int)DEMRetCode.SUCCESS)
            {
                retStruct_.Supported = (ddcInfo.ulSupportsDDC != 0) ? true : false;
                retStruct_.DisplayName = ddcInfo.cDisplayName;

                // Unsigned driver values are cast to int; any value above int.MaxValue wraps to a
                // negative number.
                retStruct_.MaxResolutionX = (int)ddcInfo.ulMaxHResolution;
                retStruct_.MaxResolutionY = (int)ddcInfo.ulMaxVResolution;

                retStruct_.MaxRefreshRate = (int)ddcInfo.ulMaxRefresh;
            }

            return retCode;
        }

        public int GetCRTDisplayLimitsInfo(int demAdapterIndex_, int displayIndex_, out CRTDisplayLimitsInfoStruct displayLimitsInfo_)
        {
            int retCode = (int)DEMRetCode.SUCCESS;

            // The out parameter is assigned before the try, so it is always set even when the
            // driver call fails.
            displayLimitsInfo_ = new CRTDisplayLimitsInfoStruct();

            Gdi32APIDI.DISPLAYLIMITS displayLimits = new Gdi32APIDI.DISPLAYLIMITS();
            displayLimits.ulSize = (uint)Marshal.SizeOf(displayLimits);

            try
            {
                retCode = DemDI.DIGetDisplayLimits(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref displayLimits);

                if (retCode == (int)DEMRetCode.SUCCESS)
                {
                    displayLimitsInfo_.MaxResolutionX = (int)displayLimits.ulMaxHResolution;
                    displayLimitsInfo_.MaxResolutionY = (int)displayLimits.ulMaxVResolution;

                    displayLimitsInfo_.MaxRefreshRate = (int)displayLimits.ulMaxRefresh;
                    displayLimitsInfo_.UsePRIRETIAOverride = (int)displayLimits.ulUsePRIRETIAOverride;
                }

            }

            catch (Exception ex)
            {
                throw new Exception(ex.Message);

            }

            return retCode;
        }

        /// <summary>
        /// Returns the return code of DISetDisplayLimits.
        /// </summary>
        public int SetCRTDisplayLimitsInfo(int demAdapterIndex_, int displayIndex_, CRTDisplayLimitsInfoStruct displayLimitsInfo_)
        {
            int retCode = (int)DEMRetCode.SUCCESS;

            // The struct is built entirely from the input, with nothing read back first. A
            // negative int wraps when cast to UInt32; for example, -1 becomes 4294967295.
            Gdi32APIDI.DISPLAYLIMITS displayLimits = new Gdi32APIDI.DISPLAYLIMITS();
            displayLimits.ulSize = (uint)Marshal.SizeOf(displayLimits);
            displayLimits.ulMaxHResolution = (UInt32)displayLimitsInfo_.MaxResolutionX;
            displayLimits.ulMaxVResolution = (UInt32)displayLimitsInfo_.MaxResolutionY;
            displayLimits.ulMaxRefresh = (UInt32)displayLimitsInfo_.MaxRefreshRate;
            displayLimits.ulUsePRIRETIAOverride = (UInt32)displayLimitsInfo_.UsePRIRETIAOverride;

            try
            {
                retCode = DemDI.DISetDisplayLimits(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, displayLimits);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return retCode;
        }

        /// <summary>
        /// Validates the controller index, turns the display list into a bitmap, then collects
        /// every view the driver reports for that controller and bitmap into resolutionInfo_.
        /// </summary>
        public int GetCRTControllerSupportedResolution(int demAdapterIndex_, int controllerIndex_, int[] displayIndexList_, out CRTControllerResolutionInfoStruct[] resolutionInfo_)
        {

            resolutionInfo_ = null;

            int retCode = (int)DEMRetCode.SUCCESS;

            int displayBitmap = 0;

            int nextIndex = 0;

            resolutionInfo_ = null;

            // A negative controller index returns NOT_SUPPORTED. When IsTheSameElementInArray
            // returns true, displayBitmap stays 0 and the enumeration still runs with a bitmap of
            // 0.
            if (controllerIndex_ < 0)
            {
                retCode = (int)DEMRetCode.NOT_SUPPORTED;
            }
            else if (IsTheSameElementInArray(displayIndexList_) == false)
            {
                displayBitmap = GetSumOfPowerTwo(displayIndexList_);
            }

            // A negative value from GetSumOfPowerTwo is rejected as INVALID_ARG before any driver
            // call.
            if (retCode == (int)DEMRetCode.SUCCESS && displayBitmap < 0)
            {
                retCode = (int)DEMRetCode.INVALID_ARG;
            }

            if (retCode != (int)DEMRetCode.SUCCESS)
            {
                return retCode;
            }

            // One struct, with ulSize set once, is passed to every call in the loop.
            Gdi32APIDI.CONTROLLERVIEW resolutionStruct = new Gdi32APIDI.CONTROLLERVIEW();
            resolutionStruct.ulSize = (uint)Marshal.SizeOf(resolutionStruct);

            List<Gdi32APIDI.CONTROLLERVIEW> controllerView = new List<Gdi32APIDI.CONTROLLERVIEW>();

            try
            {
                // View indices are probed from 0 upward until the first non-success code. For
                // example, if indices 0, 1 and 2 succeed and 3 fails, three views are collected.
                while (retCode == (int)DEMRetCode.SUCCESS)
                {
                    retCode = DemDI.DIGetControllerView(AdapterInformation.GetDeviceName(demAdapterIndex_), controllerIndex_, nextIndex, displayBitmap, ref resolutionStruct);

                    if (retCode == (int)DEMRetCode.SUCCESS)
                    {
                        controllerView.Add(resolutionStruct);
                    }

                    nextIndex++;
                }

                resolutionInfo_ = new CRTControllerResolutionInfoStruct[controllerView.Count];

                for (int i = 0; i < controllerView.Count; i++)
                {
                    resolutionInfo_[i].ResolutionX = controllerView[i].lViewResolutionCx;
                    resolutionInfo_[i].ResolutionY = controllerView[i].lViewResolutionCy;

                    resolutionInfo_[i].RefreshRate = (int)controllerView[i].ulRefreshRate;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            // The loop always ends on a failing code, so that code is discarded: the result is
            // ERROR when no view was found and SUCCESS otherwise.
            if (controllerView.Count <= 0)
            {
                return (int)DEMRetCode.ERROR;
            }
            return (int)DEMRetCode.SUCCESS;
        }

        /// <summary>
        /// Fills displayInfo_ first; the config is queried only if that succeeds, but
        /// displayConfig_ is reset either way, so the caller never sees its previous contents.
        /// </summary>
        private int GetCRTDisplayDataAndInfo(int demAdapterIndex_, int displayIndex_, ref Gdi32APIDI.DISPLAYINFO displayInfo_, ref Gdi32APIDI.DISPLAYCONFIG displayConfig_)
        {
            int retCode = (int)DEMRetCode.SUCCESS;

            try
            {
                displayInfo_ = new Gdi32APIDI.DISPLAYINFO();
                // The marshalled size of the struct is written into it before each driver call.
                displayInfo_.ulSize = (uint)Marshal.SizeOf(displayInfo_);

                retCode = DemDI.DIGetDisplayInfo(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref displayInfo_);

                displayConfig_ = new Gdi32APIDI.DISPLAYCONFIG();
                displayConfig_.ulSize = (uint)Marshal.SizeOf(displayConfig_);

                if (retCode == (int)DEMRetCode.SUCCESS)
                {
                    retCode = DemDI.DIGetDisplayConfig(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref displayConfig_);
                }
            }

            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return retCode;
        }

        /// <summary>
        /// Serves as the read step of the public setter; it resets displayConfig_ and asks the
        /// driver for the current config.
        /// </summary>
        private int GetCRTDisplayConfig(int demAdapterIndex_, int displayIndex_, ref Gdi32APIDI.DISPLAYCONFIG displayConfig_)
        {
            int retCode = (int)DEMRetCode.SUCCESS;

            try
            {
                displayConfig_ = new Gdi32APIDI.DISPLAYCONFIG();
                displayConfig_.ulSize = (uint)Marshal.SizeOf(displayConfig_);

                retCode = DemDI.DIGetDisplayConfig(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref displayConfig_);

            }

            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return retCode;
        }

        /// <summary>
        /// Sends a full DISPLAYCONFIG to the driver, refreshing ulSize first.
        /// </summary>
        private int SetCRTDisplayDataAndInfo(int demAdapterIndex_, int displayIndex_, Gdi32APIDI.DISPLAYCONFIG displayConfig_)
        {
            int retCode = (int)DEMRetCode.SUCCESS;

            try
            {
                displayConfig_.ulSize = (uint)Marshal.SizeOf(displayConfig_);

                retCode = DemDI.DISetDisplayConfig(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, displayConfig_);
            }

            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return retCode;
        }

        private int GetDisplayCaps(int demAdapterIndex_, int displayIndex_, ref Gdi32APIDI.DISPLAYCAPS displayCaps_)
        {
            int retCode = (int)DEMRetCode.SUCCESS;


            try
            {
                displayCaps_ = new Gdi32APIDI.DISPLAYCAPS();
                displayCaps_.ulSize = (uint)Marshal.SizeOf(displayCaps_);

                retCode = DemDI.DIGetDisplayCaps(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref displayCaps_);

            }

            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return retCode;
        }

        /// <summary>
        /// Integer item: copies the whole range, and the masked caps value counts as adjustable
        /// when it is nonzero.
        /// </summary>
        private void GetOneSingleItem(ref CRTSingleItemGenStruct destAll_, Gdi32APIDI.ADJUSTMENTINFO sourceInfo_, Int32 currentValue_, uint adjustable_)
        {
            destAll_.DefaultValue = sourceInfo_.lDefault;
            destAll_.MinValue = sourceInfo_.lMin;
            destAll_.MaxValue = sourceInfo_.lMax;
            destAll_.CurrentValue = currentValue_;
            destAll_.Step = sourceInfo_.lStep;
            destAll_.Adjustable = (0 < adjustable_) ? true : false;
        }

        /// <summary>
        /// Bool item: a default or current value above 0 becomes true, while 0 and negatives become
        /// false. Min, max and step are not stored.
        /// </summary>
        private void GetOneSingleItem(ref CRTSingleItemBoolStruct destAll_, Gdi32APIDI.ADJUSTMENTINFO sourceInfo_, Int32 currentValue_, uint adjustable_)
        {
            destAll_.DefaultValue = (sourceInfo_.lDefault > 0) ? true : false;
            destAll_.CurrentValue = (currentValue_ > 0) ? true : false;
            destAll_.Adjustable = (0 < adjustable_) ? true : false;
        }

    }
}
