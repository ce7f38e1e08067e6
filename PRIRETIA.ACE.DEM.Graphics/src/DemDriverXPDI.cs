/*
 * Sends each display information call to the graphics driver as one ExtEscape request on a device
 * context. Each override builds or takes a structure, picks a command code and its integer
 * arguments, and hands them to the generic Escape. Escape creates the DC from the display name,
 * packs a header and the structure into one block and sends it. On success it copies the driver's
 * answer back into the structure, and it releases the DC afterwards. A set call reuses its get
 * command code plus DI_SET. Calls that give back a single value wrap it in an OUTPUTLONG,
 * OUTPUTULONG or OUTPUTSTRING and copy the field out only when the driver reports DI_ERR_NONE;
 * otherwise the caller's value is left as it was.
 */
using System;
using System.Runtime.InteropServices;

namespace PRIRETIA.ACE.DEM.Graphics
{
    /// <summary>
    /// Display information driver for XP: every call is one DI request sent by ExtEscape on a DC
    /// made for the display. The request carries the command, the indexes and arguments of the
    /// call and the call's structure, which the driver answers by rewriting it.
    /// </summary>
    internal sealed class DemDriverXPDI : DemDriverDI
    {
        #region create DEM Driver DI
        /// <summary>
        /// Default constructor declared as internal, ensuring that the
        /// only way to create a DEM DI object is to go through the DemFactory object.
        /// </summary>
        internal DemDriverXPDI()
        {
        }
        #endregion

        /// <summary>
        /// Packs the request header, the arguments and data_ into one input block and sends it on
        /// the display's DC; on success data_ is replaced by the driver's answer. Returns the
        /// driver's code, or -1 when no DC can be made for the display.
        /// </summary>
        private int Escape<T>(string displayName_, uint command_, ref T data_, params int[] args_) where T : struct
        {
            // The DC is created here and handed to the second overload, which deletes it in its
            // finally block, so no caller ever holds it. A null display name, or one CreateDC
            // cannot open, gives IntPtr.Zero, which the next overload turns into -1.
            return this.Escape(this.CreateHDC(displayName_), command_, ref data_, args_);
        }

        /// <summary>
        /// Takes ownership of hdc_: it is deleted after the escape whether the escape succeeds or
        /// throws, unless it is IntPtr.Zero. Passing more than five arguments makes CopyTo throw
        /// before any memory is allocated, because lArgs has five slots.
        /// </summary>
        private int Escape<T>(IntPtr hdc_, uint command_, ref T data_, params int[] args_) where T : struct
        {
            // A zero DC means no display could be opened, so nothing is allocated or deleted and
            // -1 is returned at once.
            if (IntPtr.Zero == hdc_)
            {
                return -1;
            }
            Gdi32APIDI.DIREQUEST request = new Gdi32APIDI.DIREQUEST();
            // The request always carries five argument slots, and unused ones stay 0. For example,
            // DIGetDisplayOption with display index 2 and option 7 sends {2, 7, 0, 0, 0}, and a
            // call with no arguments sends five zeros.
            request.lArgs = new int[5];
            args_.CopyTo(request.lArgs, 0);
            // Both sizes are marshalled sizes, so they match the byte counts StructureToPtr writes
            // below, not the managed layout.
            int headerSize = Marshal.SizeOf(request);
            int dataSize = Marshal.SizeOf(data_);
            // ulSize counts the header plus the structure. For example, a 40-byte header and a
            // 4-byte structure give ulSize 44, a 44-byte input block and a 4-byte output block.
            request.cmd.ulSize = (uint)(headerSize + dataSize);
            // ExtEscape is always called with DI_ESCAPE_ID, so this command code inside the block
            // is what tells one DI call from another.
            request.cmd.ulEscape32 = command_;

            // The input block is the header followed by the structure. The output block only has
            // room for the structure, because only the structure is read back.
            byte[] input = new byte[headerSize + dataSize];
            byte[] output = new byte[dataSize];
            // One unmanaged buffer serves both to lay out the request and, later, to turn the
            // answer bytes back into T. It is large enough for the answer, since dataSize is never
            // more than input.Length.
            IntPtr buffer = Marshal.AllocHGlobal(input.Length);
            try
            {
                // fDeleteOld is false because the fresh buffer holds no earlier structure whose
                // references would need freeing.
                Marshal.StructureToPtr(request, buffer, false);
                // The structure goes right after the header, at offset headerSize, which is the
                // layout ulSize describes.
                Marshal.StructureToPtr(data_, buffer + headerSize, false);
                Marshal.Copy(buffer, input, 0, input.Length);
                // The driver's return value becomes the method's status unchanged; every override
                // below passes it straight on.
                int result = Gdi32APIDI.ExtEscape(hdc_, Gdi32APIDI.DI_ESCAPE_ID, input.Length, input, output.Length, output);
                // The answer is read back only on DI_ERR_NONE. On any other result, data_ keeps
                // the values the caller passed in.
                if (result == (int)Gdi32APIDI.DI_Error.DI_ERR_NONE)
                {
                    // The answer overwrites the start of the buffer, including the header bytes,
                    // which are no longer needed once the escape has returned.
                    Marshal.Copy(output, 0, buffer, dataSize);
                    // data_ is replaced as a whole by the output block. The output array starts
                    // zeroed, so any byte the driver does not write comes back as 0 rather than as
                    // the value that was sent.
                    data_ = (T)Marshal.PtrToStructure(buffer, typeof(T));
                }
                return result;
            }
            finally
            {
                // The buffer is freed on every path that reaches the try, including exceptions
                // from marshalling or from the escape.
                Marshal.FreeHGlobal(buffer);
                // The DC is deleted after each escape, so every call opens and closes its own DC
                // and none is cached between calls.
                this.DeleteHDC(hdc_);
            }
        }

        /// <summary>
        /// regPath_ is overwritten only on success; after a failed call the caller's string is as
        /// it was.
        /// </summary>
        internal override int DIGetSavedPath(string displayName_, ref string regPath_)
        {
            Gdi32APIDI.OUTPUTSTRING savedPath = new Gdi32APIDI.OUTPUTSTRING();
            // No arguments are sent, so the display is chosen by the DC alone and all five
            // argument slots are zero.
            int result = this.Escape(displayName_, Gdi32APIDI.DI_GetSavedPath, ref savedPath);
            if (result == (int)Gdi32APIDI.DI_Error.DI_ERR_NONE)
            {
                regPath_ = savedPath.cValue;
            }
            return result;
        }

        internal override int DIGetDriverVersion(string displayName_, ref int driverVersion_)
        {
            Gdi32APIDI.OUTPUTLONG version = new Gdi32APIDI.OUTPUTLONG();
            // lValue is copied to driverVersion_ only when the driver returns DI_ERR_NONE.
            int result = this.Escape(displayName_, Gdi32APIDI.DI_GetDriverVersion, ref version);
            if (result == (int)Gdi32APIDI.DI_Error.DI_ERR_NONE)
            {
                driverVersion_ = version.lValue;
            }
            return result;
        }

        /// <summary>
        /// Getters that return a structure pass the caller's structure straight through. On success
        /// it is replaced by the answer; on failure it is unchanged.
        /// </summary>
        internal override int DIGetAdapterCaps(string displayName_, ref Gdi32APIDI.ADAPTERCAPS adapterCaps_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetAdapterCaps, ref adapterCaps_);
        }

        internal override int DIGetDisplayCrtcOwner(string displayName_, ref Gdi32APIDI.CRTCOWNED displayCrtcOwner_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetDisplayCrtcOwner, ref displayCrtcOwner_);
        }

        internal override int DIGetAdapterConfig(string displayName_, ref Gdi32APIDI.ADAPTERCONFIG adapterConfig_)
        {
            // The caller's ulConfig field is also sent as the first argument, so it must be set
            // before the call.
            return this.Escape(displayName_, Gdi32APIDI.DI_GetAdapterConfig, ref adapterConfig_, (int)adapterConfig_.ulConfig);
        }

        internal override int DISetAdapterConfig(string displayName_, Gdi32APIDI.ADAPTERCONFIG adapterConfig_)
        {
            // Set variant: the get command plus DI_SET, with the same ulConfig argument. The
            // structure is taken by value here, so the caller does not see the copy the driver
            // writes back.
            return this.Escape(displayName_, Gdi32APIDI.DI_GetAdapterConfig + Gdi32APIDI.DI_SET, ref adapterConfig_, (int)adapterConfig_.ulConfig);
        }

        internal override int DIGetAdapterInfo(string displayName_, ref Gdi32APIDI.ADAPTERINFO adapterInfo_, int doDetection_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetAdapterInfo, ref adapterInfo_, doDetection_);
        }

        internal override int DIGetAdapterAdjustCaps(string displayName_, ref Gdi32APIDI.DI_ADAPTERADJUSTCAPS adapterAdjustCaps_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetAdapterAdjustCaps, ref adapterAdjustCaps_);
        }

        internal override int DIGetAdapterAdjustInfo(string displayName_, Gdi32APIDI.DI_ADAPTERADJUSTINPUT adapterAdjustInput_, ref Gdi32APIDI.DI_ADAPTERADJUSTINFO adapterAdjustInfo_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetAdapterAdjustInfo, ref adapterAdjustInfo_);
        }

        internal override int DIGetAdapterAdjustData(string displayName_, Gdi32APIDI.DI_ADAPTERADJUSTINPUT adapterAdjustInput_, ref Gdi32APIDI.OUTPUTLONG adapterAdjustData_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetAdapterAdjustData, ref adapterAdjustData_);
        }

        internal override int DISetAdapterAdjustData(string displayName_, Gdi32APIDI.DI_ADAPTERADJUSTINPUT adapterAdjustInput_)
        {
            // The input structure itself is sent as the data block of the set command.
            return this.Escape(displayName_, Gdi32APIDI.DI_GetAdapterAdjustData + Gdi32APIDI.DI_SET, ref adapterAdjustInput_);
        }

        internal override int DIGetAdapterDriverConfig(string displayName_, ref Gdi32APIDI.DI_ADAPTERDRIVERCONFIG adapterDriverConfig_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetAdapterDriverConfig, ref adapterDriverConfig_);
        }

        internal override int DISetAdapterDriverConfig(string displayName_, Gdi32APIDI.DI_ADAPTERDRIVERCONFIG adapterDriverConfig_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetAdapterDriverConfig + Gdi32APIDI.DI_SET, ref adapterDriverConfig_);
        }

        internal override int DIGetAdapterDriverInfo(string displayName_, ref Gdi32APIDI.DRIVERINFO adapterDriverInfo_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetAdapterDriverInfo, ref adapterDriverInfo_);
        }

        internal override int DIGetAdapterCRTCMapping(string displayName_, uint crtcMapped, ref Gdi32APIDI.DI_POSSIBLECRTCMAPPING adapterCRTCMapping_)
        {
            // crtcMapped is sent as the only argument.
            return this.Escape(displayName_, Gdi32APIDI.DI_GetAdapterCRTCMapping, ref adapterCRTCMapping_, (int)crtcMapped);
        }

        internal override int DIGetAdapterDisplayMapping(string displayName_, int controllerIndex_, uint displayMapped_, ref Gdi32APIDI.DI_POSSIBLEDISPLAYMAPPINGS adapterDisplayMapping_)
        {
            // Two arguments, in this order: the controller index, then the display mapping value.
            return this.Escape(displayName_, Gdi32APIDI.DI_GetAdapterDisplayMapping, ref adapterDisplayMapping_, controllerIndex_, (int)displayMapped_);
        }

        internal override int DIGetAdapterNumOfPossibleMode(string displayName_, Gdi32APIDI.DI_POSSIBLEMODEREQUEST_INFO possibleModeRequest_, ref Gdi32APIDI.OUTPUTULONG adapterNumOfMode_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetAdapterNumOfPossibleMode, ref adapterNumOfMode_);
        }

        internal override int DIGetAdapterPossibleMode(string displayName_, Gdi32APIDI.DI_POSSIBLEMODEREQUEST_INFO possibleModeRequest_, ref Gdi32APIDI.DI_POSSIBLEMODES_TMP adapterNumModeTmp_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetAdapterPossibleMode, ref adapterNumModeTmp_);
        }

        internal override int DIGetAdapterOverlayInfo(string displayName_, ref Gdi32APIDI.DIOVERLAYINFO adapterOverlayInfo_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetAdapterOverlayInfo, ref adapterOverlayInfo_);
        }

        internal override int DIAdapterFlushSaveData(string displayName_, ref Gdi32APIDI.SAVEDATA saveData_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_AdapterFlushSaveData, ref saveData_);
        }

        internal override int DIGetAdapterPowerFeature(string displayName_, ref Gdi32APIDI.DI_POWERFEATURE adapterPowerFeature_)
        {
            // As with the adapter configuration, ulFeature is read from the caller's structure and
            // sent as the argument, so set it first, for example to DI_POWERFEATURE_VARI_BRIGHT.
            return this.Escape(displayName_, Gdi32APIDI.DI_GetAdapterPowerFeature, ref adapterPowerFeature_, (int)adapterPowerFeature_.ulFeature);
        }

        internal override int DISetAdapterPowerFeature(string displayName_, Gdi32APIDI.DI_POWERFEATURE adapterPowerFeature_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetAdapterPowerFeature + Gdi32APIDI.DI_SET, ref adapterPowerFeature_, (int)adapterPowerFeature_.ulFeature);
        }

        internal override int DIGetAdapterPowerState(string displayName_, ref Gdi32APIDI.POWERSETTING adapterPowerSetting_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetAdapterPowerState, ref adapterPowerSetting_);
        }

        internal override int DIGetAdapterPowerCaps(string displayName_, ref Gdi32APIDI.ADAPTERPOWERCAPS adapterPowerCaps_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetAdapterPowerCaps, ref adapterPowerCaps_);
        }

        internal override int DIGetAdapterClockInfo(string displayName_, ref Gdi32APIDI.DI_ADAPTERCLOCK_INFO adapterClockInfo_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetAdapterClockInfo, ref adapterClockInfo_);
        }

        internal override int DIGetAdapterODClockInfo(string displayName_, ref Gdi32APIDI.DI_ADAPTERCLOCK_INFO adapterClockInfo_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetAdapterODClockInfo, ref adapterClockInfo_);
        }

        internal override int DISetAdapterODClockConfig(string displayName_, ref Gdi32APIDI.DI_ADAPTERCLOCK_CONFIG adapterODClockConfig_)
        {
            // Unlike most setters, the clock configuration is taken by ref, so on success the
            // caller sees the structure as the driver wrote it back.
            return this.Escape(displayName_, Gdi32APIDI.DI_GetAdapterODClockInfo + Gdi32APIDI.DI_SET, ref adapterODClockConfig_);
        }

        internal override int DIGetAdapterPowerStateOptions(string displayName_, ref Gdi32APIDI.DI_POWERSTATEOPTIONS adapterPowerStateOptions_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetAdapterPowerStateOptions, ref adapterPowerStateOptions_);
        }

        internal override int DISetAdapterPowerStateOptions(string displayName_, Gdi32APIDI.DI_POWERSTATEOPTIONS adapterPowerStateOptions_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetAdapterPowerStateOptions + Gdi32APIDI.DI_SET, ref adapterPowerStateOptions_);
        }

        internal override int DIGetAdapterEventsPowerCaps(string displayName_, ref Gdi32APIDI.DI_EVENTSPOWERMODECAPS adapterEventsPowerCaps_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetAdapterEventsPowerCaps, ref adapterEventsPowerCaps_);
        }

        internal override int DIGetAdapterPowerModeEverything(string displayName_, int numberOfPowerMode_, Gdi32APIDI.DI_EVENTSPOWERMODEINDEX itemIndexArray, ref Gdi32APIDI.DI_EVENTSPOWERMODEINFOEVERYTHING eventPowerModeEverything_)
        {
            // Four arguments: the count, then the first three entries of ulIndex. ulIndex must
            // have at least three entries, or the indexing throws before Escape is called.
            return this.Escape(displayName_, Gdi32APIDI.DI_GetAdapterPowerModeEverything, ref eventPowerModeEverything_, numberOfPowerMode_, (int)itemIndexArray.ulIndex[0], (int)itemIndexArray.ulIndex[1], (int)itemIndexArray.ulIndex[2]);
        }

        internal override int DISetAdapterPowerModeEverything(string displayName_, int numberOfPowerMode, Gdi32APIDI.DI_EVENTSPOWERMODEINFOEVERYTHING eventPowerModeEverything_)
        {
            // The set variant sends only the count as an argument; the structure carries the rest.
            return this.Escape(displayName_, Gdi32APIDI.DI_GetAdapterPowerModeEverything + Gdi32APIDI.DI_SET, ref eventPowerModeEverything_, numberOfPowerMode);
        }

        internal override int DIGetAdapterRefreshRateCaps(string displayName_, int displayIndex_, ref Gdi32APIDI.DISPLAYREFRESHRATECAPS adapterRefreshRateCaps_)
        {
            // The refresh rate caps, the refresh rate option and its set variant each send the
            // display index as the only argument.
            return this.Escape(displayName_, Gdi32APIDI.DI_GetAdapterRefreshRateCaps, ref adapterRefreshRateCaps_, displayIndex_);
        }

        internal override int DIGetAdapterRefreshRateOption(string displayName_, int displayIndex_, ref Gdi32APIDI.DISPLAYREFRESHRATE displayRefreshRateOption_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetAdapterRefreshRateOption, ref displayRefreshRateOption_, displayIndex_);
        }

        internal override int DISetAdapterRefreshRateOption(string displayName_, int displayIndex_, Gdi32APIDI.DISPLAYREFRESHRATE displayRefreshRateOption_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetAdapterRefreshRateOption + Gdi32APIDI.DI_SET, ref displayRefreshRateOption_, displayIndex_);
        }

        internal override int DIGetGamma16(string displayName_, int controllerIndex_, ref Gdi32APIDI.CONTROLLERGAMMA16 gamma16_)
        {
            // The gamma get and set both send the controller index as the only argument, and the
            // table travels in the structure both ways.
            return this.Escape(displayName_, Gdi32APIDI.DI_GetGamma16, ref gamma16_, controllerIndex_);
        }

        internal override int DISetGamma16(string displayName_, int controllerIndex_, Gdi32APIDI.CONTROLLERGAMMA16 gamma16_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetGamma16 + Gdi32APIDI.DI_SET, ref gamma16_, controllerIndex_);
        }

        internal override int DIGetControllerConfig(string displayName_, int controllerIndex_, ref Gdi32APIDI.CONTROLLERCONFIG controllerConfig_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetControllerConfig, ref controllerConfig_, controllerIndex_);
        }

        internal override int DISetControllerConfig(string displayName_, int controllerIndex_, Gdi32APIDI.CONTROLLERCONFIG controllerConfig_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetControllerConfig + Gdi32APIDI.DI_SET, ref controllerConfig_, controllerIndex_);
        }

        internal override int DISetControllerConfig(string displayName_, Gdi32APIDI.CONTROLLERCONFIGDOUBLE ControllerConfigDouble_)
        {
            // This overload uses a command of its own rather than get plus DI_SET, and it sends no
            // controller index argument.
            return this.Escape(displayName_, Gdi32APIDI.DI_SetControllerConfigDouble, ref ControllerConfigDouble_);
        }

        internal override int DIGetOverlayInfo(string displayName_, int controllerIndex_, int overlayParaType_, ref Gdi32APIDI.CONTROLLEROVERLAYINFO overlayInfo_)
        {
            // Two arguments: the controller index, then the overlay item number. DIGetOverlayData
            // and DISetOverlayData use the same pair.
            return this.Escape(displayName_, Gdi32APIDI.DI_GetOverlayInfo, ref overlayInfo_, controllerIndex_, overlayParaType_);
        }

        internal override int DIGetOverlayData(string displayName_, int controllerIndex_, int overlayParaType_, ref Gdi32APIDI.OUTPUTLONG overlayData_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetOverlayData, ref overlayData_, controllerIndex_, overlayParaType_);
        }

        internal override int DISetOverlayData(string displayName_, int controllerIndex_, int overlayParaType_, int overlayDataValue_)
        {
            // The value is wrapped in an OUTPUTLONG because Escape always needs a structure to
            // send after the header.
            Gdi32APIDI.OUTPUTLONG overlayData = new Gdi32APIDI.OUTPUTLONG();
            overlayData.lValue = overlayDataValue_;
            return this.Escape(displayName_, Gdi32APIDI.DI_GetOverlayData + Gdi32APIDI.DI_SET, ref overlayData, controllerIndex_, overlayParaType_);
        }

        internal override int DIGetDisplayCaps(string displayName_, int displayIndex_, ref Gdi32APIDI.DISPLAYCAPS displayCaps_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetDisplayCaps, ref displayCaps_, displayIndex_);
        }

        internal override int DIGetDDCInfo(string displayName_, int displayIndex_, ref Gdi32APIDI.DISPLAYDDCINFO displayDDCInfo_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetDDCInfo, ref displayDDCInfo_, displayIndex_);
        }

        internal override int DIGetDDCInfoEx(string displayName_, int displayIndex_, ref Gdi32APIDI.DISPLAYDDCINFOEX displayDDCInfoEx_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetDDCInfoEx, ref displayDDCInfoEx_, displayIndex_);
        }

        internal override int DIGetDisplayInfo(string displayName_, int displayIndex_, ref Gdi32APIDI.DISPLAYINFO displayInfo_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetDisplayInfo, ref displayInfo_, displayIndex_);
        }

        internal override int DIGetDisplayConfig(string displayName_, int displayIndex_, ref Gdi32APIDI.DISPLAYCONFIG DisplayConfig_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetDisplayConfig, ref DisplayConfig_, displayIndex_);
        }

        internal override int DISetDisplayConfig(string displayName_, int displayIndex_, Gdi32APIDI.DISPLAYCONFIG displayConfig_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetDisplayConfig + Gdi32APIDI.DI_SET, ref displayConfig_, displayIndex_);
        }

        internal override int DIGetDisplayLimits(string displayName_, int displayIndex_, ref Gdi32APIDI.DISPLAYLIMITS displayLimits_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetDisplayLimits, ref displayLimits_, displayIndex_);
        }

        internal override int DISetDisplayLimits(string displayName_, int displayIndex_, Gdi32APIDI.DISPLAYLIMITS displayLimits_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetDisplayLimits + Gdi32APIDI.DI_SET, ref displayLimits_, displayIndex_);
        }

        internal override int DIGetControllerInfo(string displayName_, int controllerIndex_, ref Gdi32APIDI.CONTROLLERINFO ControllerInfo_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetControllerInfo, ref ControllerInfo_, controllerIndex_);
        }

        internal override int DIGetControllerView(string displayName_, int controllerIndex_, int enumIndex_, int displayFilter_, ref Gdi32APIDI.CONTROLLERVIEW controllerViewRes_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetControllerView, ref controllerViewRes_, controllerIndex_, enumIndex_, displayFilter_);
        }

        internal override int DIGetControllerEnumRefresh(string displayName_, int controllerIndex_, int enumIndex, int displayFilter, int resolutionCx, int resolutionCy, ref Gdi32APIDI.OUTPUTULONG RefreshRateData_)
        {
            // This call uses all five argument slots: controller, enum index, display filter,
            // width, height. Adding one more argument here would make Escape throw.
            return this.Escape(displayName_, Gdi32APIDI.DI_GetControllerEnumRefresh, ref RefreshRateData_, controllerIndex_, enumIndex, displayFilter, resolutionCx, resolutionCy);
        }

        internal override int DIGetDisplayDeviceConfig(string displayName_, int displayIndex_, ref Gdi32APIDI.DISPLAYGETDEVICECONFIG displayGetDeviceConfig_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetDisplayDeviceConfig, ref displayGetDeviceConfig_, displayIndex_);
        }

        /// <summary>
        /// Get and set use different structures, DISPLAYGETDEVICECONFIG and DISPLAYSETDEVICECONFIG.
        /// The set one is passed by ref, so on success the caller sees the driver's answer.
        /// </summary>
        internal override int DISetDisplayDeviceConfig(string displayName_, int displayIndex_, ref Gdi32APIDI.DISPLAYSETDEVICECONFIG displaySetDeviceConfig_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetDisplayDeviceConfig + Gdi32APIDI.DI_SET, ref displaySetDeviceConfig_, displayIndex_);
        }

        internal override int DIGetDisplayOption(string displayName_, int displayIndex_, ref Gdi32APIDI.DI_DISPLAYOPTION DisplayOption_)
        {
            // ulOption is taken from the caller's structure and sent as the second argument, after
            // the display index, so it must be set before the call.
            return this.Escape(displayName_, Gdi32APIDI.DI_GetDisplayOption, ref DisplayOption_, displayIndex_, (int)DisplayOption_.ulOption);
        }

        internal override int DISetDisplayOption(string displayName_, int displayIndex_, Gdi32APIDI.DI_DISPLAYOPTION displayOption_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetDisplayOption + Gdi32APIDI.DI_SET, ref displayOption_, displayIndex_, (int)displayOption_.ulOption);
        }

        internal override int DIGetControllerTimingData(string displayName_, int controllerIndex_, ref Gdi32APIDI.CONTROLLERTIMINGDATA ControllerTimingData_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetControllerTimingData, ref ControllerTimingData_, controllerIndex_);
        }

        internal override int DIGetDisplayCustomizedMode(string displayName_, int displayIndex_, int modeIndex_, ref Gdi32APIDI.DISPLAYCUSTOMIZEDMODE DisplayCustomizedMode_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetDisplayCustomizedMode, ref DisplayCustomizedMode_, displayIndex_, modeIndex_);
        }

        internal override int DIAddDisplayCustomizedMode(string displayName_, int displayIndex_, Gdi32APIDI.DISPLAYCUSTOMIZEDMODE DisplayCustomizedMode_)
        {
            // Adding a mode is the set variant of DI_GetDisplayCustomizedMode and sends no mode
            // index. Validation uses its own command with the same argument and structure.
            return this.Escape(displayName_, Gdi32APIDI.DI_GetDisplayCustomizedMode + Gdi32APIDI.DI_SET, ref DisplayCustomizedMode_, displayIndex_);
        }

        internal override int DIValidateDisplayCustomizedMode(string displayName_, int displayIndex_, Gdi32APIDI.DISPLAYCUSTOMIZEDMODE DisplayCustomizedMode_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_ValidateDisplayCustomizedMode, ref DisplayCustomizedMode_, displayIndex_);
        }

        internal override int DIDeleteDisplayCustomizedMode(string displayName_, int displayIndex_, int modeIndex_)
        {
            // The delete command needs no data, but Escape always sends a structure, so an empty
            // OUTPUTLONG goes with it and the answer is dropped.
            Gdi32APIDI.OUTPUTLONG none = new Gdi32APIDI.OUTPUTLONG();
            return this.Escape(displayName_, Gdi32APIDI.DI_DeleteDisplayCustomizedMode, ref none, displayIndex_, modeIndex_);
        }

        internal override int DIGetXDTVMode(string displayName_, int displayIndex_, ref Gdi32APIDI.DI_DISPLAYSUPPORTEDXDTVMODES_TMP xDTVModeTmp_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetXDTVMode, ref xDTVModeTmp_, displayIndex_);
        }

        internal override int DIGetDisplayDeviceInfo(string displayName_, int displayIndex_, ref Gdi32APIDI.DISPLAYDEVICEINFO displayDeviceInfo_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetDisplayDeviceInfo, ref displayDeviceInfo_, displayIndex_);
        }

        internal override int DIGetControllerMode(string displayName_, int controllerIndex_, ref Gdi32APIDI.CONTROLLERMODE controllerMode_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetControllerMode, ref controllerMode_, controllerIndex_);
        }

        internal override int DISetControllerMode(string displayName_, int numberOfControllersToBeSet_, Gdi32APIDI.CONTROLLERMODE controllerMode_)
        {
            // The argument here is a count of controllers, not a controller index as in
            // DIGetControllerMode.
            return this.Escape(displayName_, Gdi32APIDI.DI_GetControllerMode + Gdi32APIDI.DI_SET, ref controllerMode_, numberOfControllersToBeSet_);
        }

        internal override int DIGetDisplayAdjustmentInfoEx(string displayName_, int displayIndex_, int displayParameterItem_, ref Gdi32APIDI.DI_ADJUSTMENTINFOEX DisplayAdjustmentInfoEx_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetDisplayAdjustmentInfoEx, ref DisplayAdjustmentInfoEx_, displayIndex_, displayParameterItem_);
        }

        internal override int DIGetDisplayAdjustmentData(string displayName_, int displayIndex_, int displayParameterItem_, ref int displayParameterValue_)
        {
            Gdi32APIDI.OUTPUTLONG data = new Gdi32APIDI.OUTPUTLONG();
            // The display index and the adjustment item, such as PPARAM_SATURATION, are the two
            // arguments. The value comes back in lValue and is copied out only on success.
            int result = this.Escape(displayName_, Gdi32APIDI.DI_GetDisplayAdjustmentData, ref data, displayIndex_, displayParameterItem_);
            if (result == (int)Gdi32APIDI.DI_Error.DI_ERR_NONE)
            {
                displayParameterValue_ = data.lValue;
            }
            return result;
        }

        internal override int DISetDisplayAdjustmentData(string displayName_, int displayIndex_, int displayParameterItem_, int displayParameterValue_)
        {
            Gdi32APIDI.OUTPUTLONG data = new Gdi32APIDI.OUTPUTLONG();
            data.lValue = displayParameterValue_;
            // The new value goes in the data block, while the index and the item stay in the
            // argument slots.
            return this.Escape(displayName_, Gdi32APIDI.DI_GetDisplayAdjustmentData + Gdi32APIDI.DI_SET, ref data, displayIndex_, displayParameterItem_);
        }

        internal override int DIGetUnderScanInfo(string displayName_, int displayIndex_, ref Gdi32APIDI.UNDERSCANINFO underScanInfo_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetUnderScanInfo, ref underScanInfo_, displayIndex_);
        }

        internal override int DIGetUnderScanModeInfo(string displayName_, int displayIndex_, ref Gdi32APIDI.UNDERSCANDESC underScanModeInfo_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetUnderScanModeInfo, ref underScanModeInfo_, displayIndex_);
        }

        internal override int DISetUnderScanModeInfo(string displayName_, int displayIndex_, Gdi32APIDI.UNDERSCANDESC underScanModeInfo_)
        {
            return this.Escape(displayName_, Gdi32APIDI.DI_GetUnderScanModeInfo + Gdi32APIDI.DI_SET, ref underScanModeInfo_, displayIndex_);
        }

        internal override int DIGetTemperatureOffset(ref uint temperatureOffset_)
        {
            Gdi32APIDI.OUTPUTULONG value = new Gdi32APIDI.OUTPUTULONG();
            // No display name is taken. A DC for the whole display, made with the "DISPLAY" driver
            // name, is handed to the DC overload, which deletes it afterwards; if it cannot be
            // made, -1 is returned.
            int result = this.Escape(Gdi32API.CreateDC("DISPLAY", null, null, IntPtr.Zero), Gdi32APIDI.DI_GetTemperatureOffset, ref value);
            if (result == (int)Gdi32APIDI.DI_Error.DI_ERR_NONE)
            {
                temperatureOffset_ = value.ulValue;
            }
            return result;
        }

        internal override int DIGetRemoteTemperature(ref uint temperature_)
        {
            Gdi32APIDI.OUTPUTULONG value = new Gdi32APIDI.OUTPUTULONG();
            // Uses the same whole-display DC path as DIGetTemperatureOffset, and copies ulValue
            // out only on DI_ERR_NONE.
            int result = this.Escape(Gdi32API.CreateDC("DISPLAY", null, null, IntPtr.Zero), Gdi32APIDI.DI_GetRemoteTemperature, ref value);
            if (result == (int)Gdi32APIDI.DI_Error.DI_ERR_NONE)
            {
                temperature_ = value.ulValue;
            }
            return result;
        }

        internal override int DIGetDisplayOutputDescriptor(string displayName_, int displayIndex_, ref Gdi32APIDI.DI_DISPLAYOUTPUTDESCRIPTOR displayOutputDescriptor_)
        {
            // The display index is the only argument; the descriptor comes back in the caller's
            // structure on success.
            return this.Escape(displayName_, Gdi32APIDI.DI_GetDisplayOutputDescriptor, ref displayOutputDescriptor_, displayIndex_);
        }
    }
}
