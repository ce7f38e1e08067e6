namespace PRIRETIA.ACE.DEM.Graphics
{
    using System;

    /// <summary>
    /// Provide the device level APIs.
    /// </summary>
    public class DemDeviceBase: DemBase
    {
        /// <summary>
        /// The constructor of DemDeviceBase.
        /// </summary>
        /// <param name="demDITemp_">A reference to a DemDriverDI object</param>
        /// <param name="demCITemp_">A reference to a DemDriverCI object</param>
        /// <param name="adapterInformationTemp_">A reference to a OSAdapterInfo object</param>
        public DemDeviceBase(DemDriverDI demDITemp_, DemDriverCI demCITemp_, OSAdapterInfo adapterInformationTemp_)
            : base(demDITemp_, demCITemp_, adapterInformationTemp_)
        {
        }

        /// <summary>
        /// The constructor of DemDeviceBase.
        /// </summary>
        /// <param name="demDITemp_">A reference to a DemDriverDI object</param>
        /// <param name="demCITemp_">A reference to a DemDriverCI object</param>
        /// <param name="demVATemp_">A reference to a DemDriverVA object</param>
        /// <param name="adapterInformationTemp_">A reference to a OSAdapterInfo object</param>
        public DemDeviceBase(DemDriverDI demDITemp_, DemDriverCI demCITemp_, DemDriverVA demVATemp_, OSAdapterInfo adapterInformationTemp_)
            : base(demDITemp_, demCITemp_, demVATemp_, adapterInformationTemp_)
        {
        }

        /// <summary>
        /// To retrieve the DDC information for the indicated display.
        /// </summary>
        /// <param name="demAdapterIndex_">An index of adapter</param>
        /// <param name="displayIndex_">An index of display</param>
        /// <param name="ddcInfo_">The data is determined by the specific display device driver. It could be defined, parsed, or created according to the EDID information provided</param>
        /// <returns>Returns 0 on success, otherwise, the error code</returns>
        internal int GetDDCInfo(int demAdapterIndex_, int displayIndex_, ref Gdi32APIDI.DISPLAYDDCINFO ddcInfo_)
        {
            int errorCode = 0;

            try
            {
                // The size field is set from the marshalled layout before the call so that the
                // driver call receives the structure size filled in.
                ddcInfo_.ulSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(ddcInfo_);
                errorCode = this.DemDI.DIGetDDCInfo(this.AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref ddcInfo_);
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            return errorCode;
        }

        /// <summary>
        /// Query the base audio device support from Driver
        /// </summary>
        /// <param name="demAdapterIndex_">An index of adapter</param>
        /// <param name="displayIndex_">An index of display</param>
        /// <param name="baseAudioDeviceSupport_">The value of the audio</param>
        /// <returns>Returns 0 on success, otherwise, the error code</returns>
        public int GetBaseAudioDeviceSupportFromDriver(int demAdapterIndex_, int displayIndex_, ref bool baseAudioDeviceSupport_)
        {
            int errorCode = 0;
            // Reset before the query, so a failed call leaves the flag false instead of holding a
            // stale value.
            baseAudioDeviceSupport_ = false;
            Gdi32APIDI.DISPLAYDDCINFOEX displayDDCInfoEx = new Gdi32APIDI.DISPLAYDDCINFOEX();

            // get the display DDCInfo from driver
            errorCode = this.GetDDCInfoEx(demAdapterIndex_, displayIndex_, ref displayDDCInfoEx);

            if (errorCode == 0)
            {
                // Only the built-in audio flag bit of the extended DDC flags is read; every other
                // flag is ignored.
                baseAudioDeviceSupport_ = ((displayDDCInfoEx.ulDDCInfoFlag & (uint)Gdi32APIDI.DISPLAYDDCINFOFLAGS.BUILTIN_AUDIO_HWDEVICE) > 0) ? true : false;
            }

            return errorCode;
        }

        /// <summary>
        /// To retrieve the DDC information for the indicated display.
        /// <para>This version will provide more detailed information about DDC.</para>
        /// </summary>
        /// <param name="demAdapterIndex_">An index of adapter</param>
        /// <param name="displayIndex_">An index of display</param>
        /// <param name="ddcInfoEx_">The data is determined by the specific display device driver. It could be defined, parsed, or created according to the EDID information provided</param>
        /// <returns>Returns 0 on success, otherwise, the error code</returns>
        internal int GetDDCInfoEx(int demAdapterIndex_, int displayIndex_, ref Gdi32APIDI.DISPLAYDDCINFOEX ddcInfoEx_)
        {
            int errorCode = 0;

            try
            {
                // As with GetDDCInfo, the size field is filled from the marshalled layout before
                // the driver call.
                ddcInfoEx_.ulSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(ddcInfoEx_);
                errorCode = this.DemDI.DIGetDDCInfoEx(this.AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref ddcInfoEx_);
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            return errorCode;
        }

        /// <summary>
        /// Get the display adjustment's display process information (detail information)
        /// </summary>
        /// <param name="demAdapterIndex_">An index of adapter</param>
        /// <param name="displayIndex_">An index of display</param>
        /// <param name="displayParameterItem_">An item of display parameter</param>
        /// <param name="displayInfo_">An information of display</param>
        /// <param name="displayData_">Display's data</param>
        /// <param name="adjustable_">if it is true, the adjustment is adjustable</param>
        /// <param name="needModeSwitch_">if it is true, the adjustment needs mode switch</param>
        /// <returns>Returns 0 on success, otherwise, the error code</returns>
        internal int GetOneDisplayAdjustmentItemFromDI(int demAdapterIndex_, int displayIndex_, int displayParameterItem_, ref Gdi32APIDI.ADJUSTMENTINFO displayInfo_, ref int displayData_, ref bool adjustable_, ref bool needModeSwitch_)
        {
            int errorCode = 0;
            // All outputs are reset first, so if the info query fails the caller gets zeros and
            // false rather than stale values.
            displayInfo_ = new Gdi32APIDI.ADJUSTMENTINFO();
            displayData_ = 0;
            adjustable_ = false;
            needModeSwitch_ = false;

            // get information
            Gdi32APIDI.DI_ADJUSTMENTINFOEX displayInfoEx = new Gdi32APIDI.DI_ADJUSTMENTINFOEX();
            // This method has no try/catch, so exceptions from the driver layer reach the caller
            // with their original type.
            errorCode = this.DemDI.DIGetDisplayAdjustmentInfoEx(this.AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, displayParameterItem_, ref displayInfoEx);

            if (errorCode == 0)
            {
                displayInfo_ = displayInfoEx.sRangeInfo;
                // Any nonzero info type counts as adjustable.
                adjustable_ = (displayInfoEx.ulInfoType == 0) ? false : true;
                needModeSwitch_ = ((displayInfoEx.ulFlags & (uint)Gdi32APIDI.ADJUST_FLAGS.ADJUST_NEED_MODE_SWITCH) > 0) ? true : false;

                // get the display data
                errorCode = this.DemDI.DIGetDisplayAdjustmentData(this.AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, displayParameterItem_, ref displayData_);
            }

            return errorCode;
        }

        /// <summary>
        /// To retrieve information about the specified display object.
        /// </summary>
        /// <param name="demAdapterIndex_">An index of adapter</param>
        /// <param name="displayIndex_">An index of display</param>
        /// <param name="displayDeviceInfo_">The device information of the connected display based on how it's connected. The connection type is defined in DISPLAYDEVICEINFO</param>
        /// <returns>Returns 0 on success, otherwise, the error code</returns>
        internal int GetDisplayDeviceInfo(int demAdapterIndex_, int displayIndex_, ref Gdi32APIDI.DISPLAYDEVICEINFO displayDeviceInfo_)
        {
            int errorCode = 0;

            try
            {
                // The size field is filled from the marshalled layout before the driver call.
                displayDeviceInfo_.ulSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(displayDeviceInfo_);
                errorCode = this.DemDI.DIGetDisplayDeviceInfo(this.AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref displayDeviceInfo_);
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            return errorCode;
        }

        /// <summary>
        /// Get the display output descriptor.
        /// </summary>
        /// <param name="demAdapterIndex_">An index of adapter</param>
        /// <param name="displayIndex_">An index of display</param>
        /// <param name="displayOutputDescriptor_">Returns a display output descriptor entry</param>
        /// <returns>Returns 0 on success, otherwise, the error code</returns>
        internal int GetDisplayOutputDescriptor(int demAdapterIndex_, int displayIndex_, ref Gdi32APIDI.DI_DISPLAYOUTPUTDESCRIPTOR displayOutputDescriptor_)
        {
            int errorCode = 0;

            try
            {
                // Unlike the other queries here, this wrapper does not set a size field; it passes
                // the descriptor on exactly as the caller built it.
                errorCode = this.DemDI.DIGetDisplayOutputDescriptor(this.AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref displayOutputDescriptor_);
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            return errorCode;
        }

        /// <summary>
        /// Get whether the display connection type is MVPU analog only.
        /// </summary>
        /// <param name="demAdapterIndex_">An index of adapter</param>
        /// <param name="displayIndex_">An index of display</param>
        /// <param name="isMVPUAnalogConnected_">If it is true, it means the connection type is MVPU analog</param>
        /// <returns>Returns 0 on success, otherwise, the error code</returns>
        internal int GetMVPUAnalogConnectedInfo(int demAdapterIndex_, int displayIndex_, ref bool isMVPUAnalogConnected_)
        {
            isMVPUAnalogConnected_ = false;
            int errorCode = 0;

            Gdi32APIDI.DISPLAYDEVICEINFO displayDeviceInfo = new Gdi32APIDI.DISPLAYDEVICEINFO();
            errorCode = this.GetDisplayDeviceInfo(demAdapterIndex_, displayIndex_, ref displayDeviceInfo);

            if (errorCode == 0)
            {
                // Tests only the MVPU analog bits of the type info; other connection type bits do
                // not affect the result.
                isMVPUAnalogConnected_ = ((displayDeviceInfo.ulTypeInfo & (long)Gdi32APIDI.SUPPORTED_CONNECTION_TYPES.CHECK_MVPU_ANALOG) > 0) ? true : false;
            }

            return errorCode;
        }

        /// <summary>
        /// Get the display 's output type information.
        /// </summary>
        /// <param name="demAdapterIndex_">An index of adapter</param>
        /// <param name="displayIndex_">An index of display</param>
        /// <param name="outputType_">Returns the output type information of the display device</param>
        /// <returns>Returns 0 on success, otherwise, the error code</returns>
        internal int GetDisplayOutputTypeInfo(int demAdapterIndex_, int displayIndex_, ref int outputType_)
        {
            outputType_ = 0;
            int errorCode = 0;

            Gdi32APIDI.DISPLAYDEVICEINFO displayDeviceInfo = new Gdi32APIDI.DISPLAYDEVICEINFO();
            errorCode = this.GetDisplayDeviceInfo(demAdapterIndex_, displayIndex_, ref displayDeviceInfo);

            if (errorCode == 0)
            {
                outputType_ = displayDeviceInfo.ulOutputType;
            }

            return errorCode;
        }

        /// <summary>
        /// Get if the display is an MVPU capable display.
        /// </summary>
        /// <param name="demAdapterIndex_">An index of adapter</param>
        /// <param name="displayIndex_">An index of display</param>
        /// <param name="mvpuSupportedDisplay_">If it is true, the display is an MVPU capable display</param>
        /// <returns>Returns 0 on success, otherwise, the error code</returns>
        internal int GetDisplayMVPUSupported(int demAdapterIndex_, int displayIndex_, ref bool mvpuSupportedDisplay_)
        {
            // Starts as true, so if the descriptor query fails the caller receives true together
            // with a nonzero error code; check the error code before trusting the flag.
            mvpuSupportedDisplay_ = true;
            int errorCode = 0;

            Gdi32APIDI.DI_DISPLAYOUTPUTDESCRIPTOR displayOutputDescription = new Gdi32APIDI.DI_DISPLAYOUTPUTDESCRIPTOR();
            errorCode = this.GetDisplayOutputDescriptor(demAdapterIndex_, displayIndex_, ref displayOutputDescription);

            if (errorCode == 0)
            {
                mvpuSupportedDisplay_ = ((displayOutputDescription.ulDisplayOutputDescriptorFlags & (uint)Gdi32APIDI.DISPLAYOUTPUTDESCRIPTORFLAGS.DISPLAY_MVPU_CAPABLE) > 0) ? true : false;
            }

            return errorCode;
        }

        /// <summary>
        /// Get if the display is HDMI connection type.
        /// </summary>
        /// <param name="demAdapterIndex_">An index of adapter</param>
        /// <param name="displayIndex_">An index of display</param>
        /// <param name="isHDMIConnectType_">If it is true, the display is HDMI connection type</param>
        /// <returns>Returns 0 on success, otherwise, the error code</returns>
        internal int GetHDMIConnectType(int demAdapterIndex_, int displayIndex_, ref bool isHDMIConnectType_)
        {
            int errorCode = 0;
            isHDMIConnectType_ = false;

            try
            {
                Gdi32APIDI.DISPLAYGETDEVICECONFIG displayDeviceConfig = new Gdi32APIDI.DISPLAYGETDEVICECONFIG();
                // The size field is filled from the marshalled layout before the configuration
                // query.
                displayDeviceConfig.ulSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(displayDeviceConfig);

                // get the output type info
                errorCode = this.DemDI.DIGetDisplayDeviceConfig(this.AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref displayDeviceConfig);

                // if the connector type is HDMI or HDMI_SINGLE
                if (errorCode == 0)
                {
                    // Both the HDMI and the single-link HDMI connector types count as HDMI; every
                    // other connector type leaves the flag false.
                    if (((uint)Gdi32APIDI.DI_OUTPUT_CONNECTOR_TYPE.OUTPUT_CONNECTOR_HDMI == displayDeviceConfig.ulConnectorType) || ((uint)Gdi32APIDI.DI_OUTPUT_CONNECTOR_TYPE.OUTPUT_CONNECTOR_HDMI_SINGLE == displayDeviceConfig.ulConnectorType))
                    {
                        isHDMIConnectType_ = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            return errorCode;
        }

        /// <summary>
        /// Get if the device support under-scan mode is supporting.
        /// </summary>
        /// <param name="demAdapterIndex_">An index of adapter</param>
        /// <param name="displayIndex_">An index of display</param>
        /// <param name="supportUnderScan_">The returned value</param>
        /// <returns>Returns 0 on success, otherwise, the error code</returns>
        internal int IsDevice2DisplaySupportUnderScan(int demAdapterIndex_, int displayIndex_, ref bool supportUnderScan_)
        {
            int errorCode = 0;
            supportUnderScan_ = false;

            try
            {
                Gdi32APIDI.UNDERSCANINFO underScanInfo = new Gdi32APIDI.UNDERSCANINFO();
                errorCode = this.DemDI.DIGetUnderScanInfo(this.AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref underScanInfo);

                // A driver result of 2 is taken to mean underscan is not supported and becomes
                // success with false, so only other nonzero codes reach the caller as errors.
                if (2 == errorCode)
                {
                    supportUnderScan_ = false;
                    errorCode = 0;
                }
                else if (errorCode == 0)
                {
                    supportUnderScan_ = true;
                }
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            return errorCode;
        }

        /// <summary>
        /// Set the device size and position of the specified 2D display controller.
        /// </summary>
        /// <param name="demAdapterIndex_">An index of adapter</param>
        /// <param name="displayIndex_">An index of display</param>
        /// <param name="horizontalSize_">The horizontal of size which will be specified</param>
        /// <param name="verticalSize_">The vertical of size which will be specified</param>
        /// <param name="horizontalPosition_">The horizontal of position</param>
        /// <param name="verticalPosition_">The vertical of position</param>
        /// <returns>Returns 0 on success, otherwise, the error code</returns>
        internal int SetDevice2DisplaySizeAndPosition(int demAdapterIndex_, int displayIndex_, int horizontalSize_, int verticalSize_, int horizontalPosition_, int verticalPosition_)
        {
            int errorCode = 0;

            try
            {
                Gdi32APIDI.UNDERSCANDESC underScanModeInfo = new Gdi32APIDI.UNDERSCANDESC();
                // Negative arguments wrap to large unsigned values in the casts; no range check is
                // made here.
                underScanModeInfo.ulWidth = (uint)horizontalSize_;
                underScanModeInfo.ulHeight = (uint)verticalSize_;
                underScanModeInfo.ulPositionX = (uint)horizontalPosition_;
                underScanModeInfo.ulPositionY = (uint)verticalPosition_;

                errorCode = this.DemDI.DISetUnderScanModeInfo(this.AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, underScanModeInfo);
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            return errorCode;
        }

        /// <summary>
        /// Get the device size and position of the specified 2D display controller.
        /// </summary>
        /// <param name="demAdapterIndex_">An index of adapter</param>
        /// <param name="displayIndex_">An index of display</param>
        /// <param name="underScanInfo_">Indicate the quality of size of range</param>
        /// <param name="underScanModeInfo_">Indicate the quality of size and position</param>
        /// <param name="adjustable_">Indicate if the size and position is adjustable</param>
        /// <returns>Returns 0 on success, otherwise, the error code</returns>
        internal int GetDevice2DisplaySizeAndPosition(int demAdapterIndex_, int displayIndex_, ref Gdi32APIDI.UNDERSCANINFO underScanInfo_, ref Gdi32APIDI.UNDERSCANDESC underScanModeInfo_, ref bool adjustable_)
        {
            int errorCode = 0;
            // Reset before the query, so any failure leaves the flag false.
            adjustable_ = false;

            try
            {
                // get the information of display under san.
                errorCode = this.DemDI.DIGetUnderScanInfo(this.AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref underScanInfo_);

                if (errorCode == 0)
                {
                    // to see if display is adjustable
                    if (0 == (underScanInfo_.ulDefaultHeight + underScanInfo_.ulDefaultWidth + underScanInfo_.ulHStep + underScanInfo_.ulMaxHeight + underScanInfo_.ulMaxWidth + underScanInfo_.ulMinHeight + underScanInfo_.ulMinWidth))
                    {
                        adjustable_ = false;
                    }
                    else
                    {
                        adjustable_ = true;
                    }

                    // get the control parameter of display under san.
                    errorCode = this.DemDI.DIGetUnderScanModeInfo(this.AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref underScanModeInfo_);
                }
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            return errorCode;
        }
    }
}
