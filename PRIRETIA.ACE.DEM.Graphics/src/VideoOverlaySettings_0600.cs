/*
 * Handles video overlay settings for an adapter. Theater mode is read and written through the
 * DemCI interface. Overlay adjustments go through DemDI: one adapter-level call supplies a bitmask
 * that marks which items are adjustable, then each item from 1 to MAX_OVERLAY_ITEMS is queried on
 * the adapter's controller for its range and current value. Items are numbered from 1 and stored
 * at array slot number minus 1. Writes send item number and value pairs to the same controller.
 */
using System;
using System.Runtime.InteropServices;

using PRIRETIA.ACE.DEM.Foundation;
using PRIRETIA.ACE.DEM.Foundation.ErrorHandle;

namespace PRIRETIA.ACE.DEM.Graphics
{
    public class VideoOverlaySettings_0600 : DemBase, IDEMVideoOverlaySettings_0600
    {
        /// <summary>
        /// Sets both the length of the returned array and the highest item number queried, which is
        /// 5.
        /// </summary>
        private int MAX_OVERLAY_ITEMS = 5;

        // Constructor
        public VideoOverlaySettings_0600(DemDriverDI demDITemp_, DemDriverCI demCITemp_, OSAdapterInfo adapterInformation_)
            : base(demDITemp_, demCITemp_, adapterInformation_)
        {
        }

        /// <summary>
        /// The two outputs are written only on success; on failure, the caller's values are left
        /// unchanged.
        /// </summary>
        public int GetVideoOverlayTheaterModeInfo(int demAdapterIndex_, ref int overlayTheaterMode_, ref int overlaySavedSettings_)
        {
            int retCode = (int)DEMRetCode.SUCCESS;

            try
            {
                Gdi32APICI.CIOVLTHEATERMODE overlayTheaterMode = new Gdi32APICI.CIOVLTHEATERMODE();
                overlayTheaterMode.ulSize = (uint)Marshal.SizeOf(overlayTheaterMode);

                retCode = DemCI.CIGetTheaterMode(AdapterInformation.GetDeviceName(demAdapterIndex_), ref overlayTheaterMode);

                if (retCode == (int)DEMRetCode.SUCCESS)
                {
                    overlayTheaterMode_ = (int)overlayTheaterMode.ulOvlTheaterMode;
                    overlaySavedSettings_ = (int)overlayTheaterMode.ulOvlSavedSettings;
                }

            }

            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return retCode;
        }

        public int SetVideoOverlayTheaterModeInfo(int demAdapterIndex_, int overlayTheaterMode_, int overlaySavedSettings_)
        {
            int retCode = (int)DEMRetCode.SUCCESS;

            try
            {
                Gdi32APICI.CIOVLTHEATERMODE theaterMode = new Gdi32APICI.CIOVLTHEATERMODE();
                theaterMode.ulSize = (uint)Marshal.SizeOf(theaterMode);

                theaterMode.ulOvlTheaterMode = (UInt32)overlayTheaterMode_;
                theaterMode.ulOvlSavedSettings = (UInt32)overlaySavedSettings_;
                // Disable flags are cleared and ulFlags is set to 3 on every call. The padding
                // array is allocated with two elements.
                theaterMode.ulOvlDisableFlags = 0;
                theaterMode.ulFlags = 3;
                theaterMode.ulPadding = new UInt32[2];

                retCode = DemCI.CISetTheaterMode(AdapterInformation.GetDeviceName(demAdapterIndex_), theaterMode);

            }

            catch (Exception ex)
            {
                throw new Exception(ex.Message);

            }
            return retCode;
        }

        public int GetVideoOverlayAdjustDataAndInfo(int demAdapterIndex_, out OverlayDataStruct[] videoOverlayData_)
        {
            int retCode = (int)DEMRetCode.SUCCESS;

            // The array is allocated before any call, so the out parameter always has five
            // elements, even when the driver calls fail.
            videoOverlayData_ = new OverlayDataStruct[MAX_OVERLAY_ITEMS];

            int controllerIndex = -1;

            try
            {
                controllerIndex = GetControllerIndex(demAdapterIndex_);

                Gdi32APIDI.DIOVERLAYINFO adapterOverlayInfo = new Gdi32APIDI.DIOVERLAYINFO();

                // The return code of this call is not checked; if it fails, adapterOverlayInfo
                // keeps its initial values and every adjustable bit reads as whatever those values
                // contain.
                DemDI.DIGetAdapterOverlayInfo(AdapterInformation.GetDeviceName(demAdapterIndex_), ref adapterOverlayInfo);

                // Adjustments Properties
                videoOverlayData_[(int)OverlayParameter.OVL_OVERLAY_BRIGHTNESS - 1].OverlayItemIndex = (int)OverlayParameter.OVL_OVERLAY_BRIGHTNESS;
                // Each item's flag is one bit of ulAdjustable, found at that item's shift.
                // Example: with a shift of 2 and ulAdjustable equal to 4, (4 >> 2) & 1 equals 1,
                // so the item is adjustable.
                videoOverlayData_[(int)OverlayParameter.OVL_OVERLAY_BRIGHTNESS - 1].OverlayAdjustable = (((adapterOverlayInfo.ulAdjustable >> (int)OverlayCallbackType.OVL_DPN_CALLBACK_BRIGHTNESS_SHIFT) & 1) > 0) ? true : false;

                videoOverlayData_[(int)OverlayParameter.OVL_OVERLAY_CONTRAST - 1].OverlayItemIndex = (int)OverlayParameter.OVL_OVERLAY_CONTRAST;
                videoOverlayData_[(int)OverlayParameter.OVL_OVERLAY_CONTRAST - 1].OverlayAdjustable = (((adapterOverlayInfo.ulAdjustable >> (int)OverlayCallbackType.OVL_DPN_CALLBACK_CONTRAST_SHIFT) & 1) > 0) ? true : false;

                videoOverlayData_[(int)OverlayParameter.OVL_OVERLAY_DE_INTERLACE - 1].OverlayItemIndex = (int)OverlayParameter.OVL_OVERLAY_DE_INTERLACE;
                videoOverlayData_[(int)OverlayParameter.OVL_OVERLAY_DE_INTERLACE - 1].OverlayAdjustable = (((adapterOverlayInfo.ulAdjustable >> (int)OverlayCallbackType.OVL_DPN_CALLBACK_DEINTERLACE_SHIFT) & 1) > 0) ? true : false;

                videoOverlayData_[(int)OverlayParameter.OVL_OVERLAY_GREEN_SATURATION - 1].OverlayItemIndex = (int)OverlayParameter.OVL_OVERLAY_GREEN_SATURATION;
                videoOverlayData_[(int)OverlayParameter.OVL_OVERLAY_GREEN_SATURATION - 1].OverlayAdjustable = (((adapterOverlayInfo.ulAdjustable >> (int)OverlayCallbackType.OVL_DPN_CALLBACK_SATURATION_G_SHIFT) & 1) > 0) ? true : false;

                videoOverlayData_[(int)OverlayParameter.OVL_OVERLAY_RED_SATURATION - 1].OverlayItemIndex = (int)OverlayParameter.OVL_OVERLAY_RED_SATURATION;
                videoOverlayData_[(int)OverlayParameter.OVL_OVERLAY_RED_SATURATION - 1].OverlayAdjustable = (((adapterOverlayInfo.ulAdjustable >> (int)OverlayCallbackType.OVL_DPN_CALLBACK_SATURATION_R_SHIFT) & 1) > 0) ? true : false;

                Gdi32APIDI.CONTROLLEROVERLAYINFO controllerOverlayInfo = new Gdi32APIDI.CONTROLLEROVERLAYINFO();

                Gdi32APIDI.OUTPUTLONG overlayData = new Gdi32APIDI.OUTPUTLONG();

                // The item number is both the driver index and slot plus 1. The range call and the
                // value call succeed or fail separately, and a failed call leaves that item's
                // fields at 0.
                for (int overlayIterator = 1; overlayIterator <= MAX_OVERLAY_ITEMS; overlayIterator++)
                {
                    if (DemDI.DIGetOverlayInfo(AdapterInformation.GetDeviceName(demAdapterIndex_), controllerIndex, overlayIterator, ref controllerOverlayInfo) == (int)DEMRetCode.SUCCESS)
                    {
                        videoOverlayData_[overlayIterator - 1].DefaultValue = controllerOverlayInfo.sOverlayInfo.lDefault;
                        videoOverlayData_[overlayIterator - 1].MaxValue = controllerOverlayInfo.sOverlayInfo.lMax;
                        videoOverlayData_[overlayIterator - 1].MinValue = controllerOverlayInfo.sOverlayInfo.lMin;
                        videoOverlayData_[overlayIterator - 1].Step = controllerOverlayInfo.sOverlayInfo.lStep;
                    }

                    if (DemDI.DIGetOverlayData(AdapterInformation.GetDeviceName(demAdapterIndex_), controllerIndex, overlayIterator, ref overlayData) == (int)DEMRetCode.SUCCESS)
                    {
                        videoOverlayData_[overlayIterator - 1].CurrentValue = overlayData.lValue;
                    }

                    // Both structs are recreated at the end of each pass, so each item's query
                    // starts from a fresh value.
                    controllerOverlayInfo = new Gdi32APIDI.CONTROLLEROVERLAYINFO();

                    overlayData = new Gdi32APIDI.OUTPUTLONG();
                }
            }
            catch (Exception ex)
            {
                retCode = (int)DEMRetCode.GET_OVERLAY_GEN_INFO_ERROR;
                throw new Exception(ex.Message);
            }

            return retCode;
        }

        /// <summary>
        /// Sends every element in array order and keeps going after a failure, returning ERROR if
        /// any write failed. A null array sends nothing and returns SUCCESS. Each element's
        /// OverlayItemIndex picks the item, so an element left at default sends item 0.
        /// </summary>
        public int SetVideoOverlayAdjustData(int demAdapterIndex_, OverlayDataStruct[] videoOverlayData_)
        {
            int retCode = (int)DEMRetCode.SUCCESS;

            int controllerIndex = -1;
            int lengthVideoOverlayData = 0;

            if (null != videoOverlayData_)
            {
                lengthVideoOverlayData = videoOverlayData_.GetLength(0);  // Not askii zero, as in returning the length of the first dimension
            }

            try
            {
                controllerIndex = GetControllerIndex(demAdapterIndex_);

                for (int itemIter = 0; itemIter < lengthVideoOverlayData; itemIter++)
                {
                    if (DemDI.DISetOverlayData(AdapterInformation.GetDeviceName(demAdapterIndex_), controllerIndex, videoOverlayData_[itemIter].OverlayItemIndex, videoOverlayData_[itemIter].CurrentValue) != (int)DEMRetCode.SUCCESS)
                    {
                        retCode = (int)DEMRetCode.ERROR;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return retCode;
        }

        /// <summary>
        /// Writes a single item and returns the driver's code unchanged.
        /// </summary>
        public int SetVideoOverlayAdjustData(int demAdapterIndex_, int overlayItemNumber_, int overlayValue_)
        {

            int retCode = (int)DEMRetCode.SUCCESS;

            int controllerIndex = -1;

            try
            {

                controllerIndex = GetControllerIndex(demAdapterIndex_);

                retCode = DemDI.DISetOverlayData(AdapterInformation.GetDeviceName(demAdapterIndex_), controllerIndex, overlayItemNumber_, overlayValue_);

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return retCode;
        }
    }
}
