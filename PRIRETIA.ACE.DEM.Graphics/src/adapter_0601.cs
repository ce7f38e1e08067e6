/*
 * Reads and writes display-adapter driver settings for video theater mode, power states,
 * power-play options, refresh-rate reduction, vari-bright and per-power-source power modes, plus
 * the battery charge level. Each public method follows the same path: turn the adapter index into
 * a device name with AdapterInformation.GetDeviceName, fill a marshaled struct whose ulSize is set
 * from Marshal.SizeOf, call DemCI or DemDI, and copy fields into ref or out parameters only when
 * the call returns RESULT_SUCCESS. The event power-mode methods first ask GetEventPowerModeCaps
 * which power sources the driver supports, then size and fill a struct of up to three entries to
 * match. The classes keep no state of their own beyond what DemBase holds.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace PRIRETIA.ACE.DEM.Graphics
{
    /// <summary>
    /// This class manages the video theater mode of the display overlay
    /// </summary>
    public class VideoTheaterModeSettings_0601 : DemBase, IDEMVideoTheaterModeSettings_0601
    {
        /// <summary>
        /// Hands the driver interfaces and adapter information to DemBase. Every method below
        /// resolves an adapter index through AdapterInformation before calling DemCI or DemDI.
        /// </summary>
        public VideoTheaterModeSettings_0601(DemDriverDI demDITemp_, DemDriverCI demCITemp_, OSAdapterInfo adapterInformation_)
            : base(demDITemp_, demCITemp_, adapterInformation_)
        {
        }

        /// <summary>
        /// Reads the overlay theater mode and its saved settings from the CI driver call. The
        /// driver's return code is the method's result.
        /// </summary>
        public int GetVideoTheaterModeInfo(int demAdapterIndex_, ref int overlayDisplayMode_, ref int theaterModeSettings_)
        {
            int result = (int)ReturnReason.RESULT_SUCCESS;

            try
            {
                Gdi32APICI.CIOVLTHEATERMODE sOvlTheaterMode = new Gdi32APICI.CIOVLTHEATERMODE();

                // ulSize is filled from the marshaled size before the call, as every query in this
                // file does with its struct.
                sOvlTheaterMode.ulSize = (uint)Marshal.SizeOf(sOvlTheaterMode);

                result = DemCI.CIGetTheaterMode(AdapterInformation.GetDeviceName(demAdapterIndex_), ref sOvlTheaterMode);

                if (result == (int)ReturnReason.RESULT_SUCCESS)
                {
                    // Both outputs are written only when the call succeeds. On any other code they
                    // keep whatever the caller passed in.
                    overlayDisplayMode_ = (int)sOvlTheaterMode.ulOvlTheaterMode;
                    theaterModeSettings_ = (int)sOvlTheaterMode.ulOvlSavedSettings;
                }
            }
            catch (Exception ex)
            {
                // Any exception is rethrown as a plain Exception that carries only the message, so
                // callers cannot catch it by its original type or see its original stack trace.
                // Every method in this file does the same.
                throw new Exception(ex.Message);
            }

            #region Failure

            return result;

            #endregion // Failure
        }

        /// <summary>
        /// Builds a new theater-mode struct from the two arguments and sends it to the CI driver.
        /// Nothing is read back first, so fields other than the mode and saved settings are set
        /// here and do not come from the current driver state.
        /// </summary>
        public int SetVideoTheaterModeInfo(int demAdapterIndex_, int overlayDisplayMode_, int theaterModeSettings_)
        {
            int result = (int)ReturnReason.RESULT_SUCCESS;

            try
            {
                Gdi32APICI.CIOVLTHEATERMODE sOvlTheaterMode = new Gdi32APICI.CIOVLTHEATERMODE();

                sOvlTheaterMode.ulSize = (uint)Marshal.SizeOf(sOvlTheaterMode);
                // Set the Current values.
                sOvlTheaterMode.ulOvlTheaterMode = (uint)overlayDisplayMode_;
                sOvlTheaterMode.ulOvlSavedSettings = (uint)theaterModeSettings_;

                // Disable flags are cleared and ulFlags gets the fixed value 3 on every call,
                // whatever the arguments.
                sOvlTheaterMode.ulOvlDisableFlags = 0;
                sOvlTheaterMode.ulFlags = 3;

                // The padding field gets its own two-element array of zeros before the struct is
                // handed over.
                sOvlTheaterMode.ulPadding = new uint[2];

                // The driver's return code becomes the result unchanged. A negative argument is
                // cast to uint and so reaches the driver as a large unsigned value.
                result = DemCI.CISetTheaterMode(AdapterInformation.GetDeviceName( demAdapterIndex_), sOvlTheaterMode);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            #region Failure

            return result;

            #endregion // Failure
        }
    }

    /// <summary>
    /// This class contains the power play settings of adapter
    /// </summary>  
    public class PowerPlaySettings_0601 : DemBase, IDEMPowerPlaySettings_0601
    {
        /// <summary>
        /// Used only by the Debug.Assert in GetPowerplayOverclockFlag to bound the reported number
        /// of power states.
        /// </summary>
        private const int MAX_POWER_STATE = 6; //From WDK, ADAPTERPOWERCAPS, sPowerState[6*8]

        public PowerPlaySettings_0601(DemDriverDI demDITemp_, DemDriverCI demCITemp_, OSAdapterInfo adapterInformation_)
            : base(demDITemp_, demCITemp_, adapterInformation_)
        {
        }

        /// <summary>
        /// Reports support only when all four checks pass: the caps query succeeds, the
        /// CAPS_CODEVERSION_SUPPORTED bit is set, the CAPS_PAGE_NOT_REMOVED bit is clear, and
        /// ulAPIVersion equals 3.
        /// </summary>
        public int GetPowerPlaySupport(int demAdapterIndex_, ref bool powerPlaySupport_)
        {
            int result = (int)ReturnReason.RESULT_SUCCESS;
            // Reset first, so a failed query or a failed check leaves the output false rather than
            // the caller's value.
            powerPlaySupport_ = false;

            try
            {
                Gdi32APIDI.ADAPTERPOWERCAPS  sPowerCaps = 
                    new Gdi32APIDI.ADAPTERPOWERCAPS();
                sPowerCaps.ulSize = (uint)Marshal.SizeOf(sPowerCaps);

                result = DemDI.DIGetAdapterPowerCaps(AdapterInformation.GetDeviceName( demAdapterIndex_), ref sPowerCaps);

                // The checks are joined by short-circuit &&, so the flags are read only after a
                // successful call. For example, flags holding only CAPS_CODEVERSION_SUPPORTED with
                // API version 3 give true, while the same flags with version 2 give false.
                if ( (result == (int)ReturnReason.RESULT_SUCCESS) 
                    && ((sPowerCaps.ulFlags & 
                                            (uint)PowerCapsFlags.CAPS_CODEVERSION_SUPPORTED) 
                                            > (uint)ConstantsProtocol.ZERO
                    )
                    && ((sPowerCaps.ulFlags
                                            &(uint)PowerCapsFlags.CAPS_PAGE_NOT_REMOVED)
                                            ==(uint)ConstantsProtocol.ZERO
                    )
                    && (3 == sPowerCaps.ulAPIVersion)
                )
                {
                    powerPlaySupport_ = true;
                }
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
           
            #region Failure

            return result;

            #endregion // Failure
        }

        /// <summary>
        /// Returns the number of power states from the same caps query. On failure the output is
        /// left as the caller passed it.
        /// </summary>
        public int GetNoOfPowerState(int demAdapterIndex_, ref int noOfPowerState_)
        {
            int result = (int)ReturnReason.RESULT_SUCCESS;

            try
            {
                Gdi32APIDI.ADAPTERPOWERCAPS sPowerCaps =
                    new Gdi32APIDI.ADAPTERPOWERCAPS();
                sPowerCaps.ulSize = (uint)Marshal.SizeOf(sPowerCaps);

                result = DemDI.DIGetAdapterPowerCaps(AdapterInformation.GetDeviceName(demAdapterIndex_), ref sPowerCaps);

                if (result == (int)ReturnReason.RESULT_SUCCESS)
                {
                    noOfPowerState_ = (int)sPowerCaps.ulNumberofPowerStates;
                }
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            #region Failure

            return result;

            #endregion // Failure
        }

        /// <summary>
        /// Returns the state count and two flag tests from one caps query. All three outputs are
        /// written only on success.
        /// </summary>
        public int GetPowerStateCaps(int demAdapterIndex_, ref int noOfPowerState_, 
                                ref bool powerPlayPageRemoved_, ref bool powerPlayPageDisabled_)
        {
            int result = (int)ReturnReason.RESULT_SUCCESS;
            try
            {
                Gdi32APIDI.ADAPTERPOWERCAPS sPowerCaps =
                    new Gdi32APIDI.ADAPTERPOWERCAPS();
                sPowerCaps.ulSize = (uint)Marshal.SizeOf(sPowerCaps);

                result = DemDI.DIGetAdapterPowerCaps(AdapterInformation.GetDeviceName(demAdapterIndex_), ref sPowerCaps);

                if (result == (int)ReturnReason.RESULT_SUCCESS)
                {
                    noOfPowerState_ = (int)sPowerCaps.ulNumberofPowerStates;
                    // The test masks ulFlags and compares the result with the whole mask, so every
                    // bit in CAPS_PAGE_NOT_REMOVED must be set. powerPlayPageRemoved_ is true
                    // exactly when that bit is present.
                    powerPlayPageRemoved_ = ((uint)PowerCapsFlags.CAPS_PAGE_NOT_REMOVED == (sPowerCaps.ulFlags & (uint)PowerCapsFlags.CAPS_PAGE_NOT_REMOVED));
                    // powerPlayPageDisabled_ is true exactly when all bits of CAPS_DISABLE_PAGE
                    // are set in ulFlags.
                    powerPlayPageDisabled_ = ((uint)PowerCapsFlags.CAPS_DISABLE_PAGE == (sPowerCaps.ulFlags & (uint)PowerCapsFlags.CAPS_DISABLE_PAGE));
                }
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            #region Failure

            return result;

            #endregion // Failure
        }

        /// <summary>
        /// Reads the requested and current power-state numbers from one DI call. Both outputs are
        /// written only on success.
        /// </summary>
        public int GetPowerState(int demAdapterIndex_, ref int requestedPowerState_, ref int currentPowerState_)
        {
            int result = (int)ReturnReason.RESULT_SUCCESS;

            try
            {
                Gdi32APIDI.POWERSETTING sPowerState =
                    new Gdi32APIDI.POWERSETTING();
                sPowerState.ulSize = (uint)Marshal.SizeOf(sPowerState);

                result = DemDI.DIGetAdapterPowerState(AdapterInformation.GetDeviceName( demAdapterIndex_), ref sPowerState);

                if (result == (int)ReturnReason.RESULT_SUCCESS)
                {
                    requestedPowerState_ = (int)sPowerState.ulRequestedPowerState;
                    currentPowerState_ = (int)sPowerState.ulCurrentPowerState;
                }
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            #region Failure

            return result;

            #endregion // Failure
        }

        /// <summary>
        /// Combines up to three DI queries: power-state options for the adapter, then refresh-rate
        /// caps for the display, then the refresh-rate option only when the caps show support. If
        /// the first query fails, its code is returned and all five outputs keep the caller's
        /// values.
        /// </summary>
        public int GetPowerPlayEnable(int demAdapterIndex_, int displayIndex_, ref bool powerPlayEnabled_,
                                ref bool colourDepthReduce_, ref bool refreshRateReduceSupport_,
                                ref bool refreshRateReduce_, ref bool powerPlayEnabledDefault_)

        {
            int result = (int)ReturnReason.RESULT_SUCCESS;

            try
            {
                Gdi32APIDI.DI_POWERSTATEOPTIONS sPowerStateOptions =
                   new Gdi32APIDI.DI_POWERSTATEOPTIONS();
                sPowerStateOptions.ulSize = (uint)Marshal.SizeOf(sPowerStateOptions);

                // This result gates everything below. The later queries reuse and overwrite the
                // same result variable.
                result = DemDI.DIGetAdapterPowerStateOptions(AdapterInformation.GetDeviceName( demAdapterIndex_), ref sPowerStateOptions);

                // powerPlayEnabled_ and colourDepthReduce_ use exact equality with a single value,
                // so an ulFeature or ulOptions holding any extra bit reads as false.
                if (result == (int)ReturnReason.RESULT_SUCCESS)
                {
                    //converting DI structure value to equal bool values.
                    powerPlayEnabled_ = ((uint)StateOptionPowerState.DI_POWERSTATE_ENABLED == sPowerStateOptions.ulFeature) ? 
                                            true : false;

                    colourDepthReduce_ = ((uint)StateOptionColorDepthReduce.DI_POWERSTATE_OPTIONS_BPPCHANGE == sPowerStateOptions.ulOptions) ?
                                            true : false;

                    // The default flag is inverted: it is true when the DI_POWERSTATE_ENABLED bit
                    // is clear in ulDefaults and false when that bit is set. For example,
                    // ulDefaults of 0 gives true.
                    powerPlayEnabledDefault_ = ((sPowerStateOptions.ulDefaults & 
                                                    (uint)StateOptionPowerState.DI_POWERSTATE_ENABLED) > 
                                                    (uint)ConstantsProtocol.ZERO) ? 
                                                    false : true;

                    //Refresh Rate reduce stuffs
                    Gdi32APIDI.DISPLAYREFRESHRATECAPS demdi_DisplayRefreshRateCaps =
                        new Gdi32APIDI.DISPLAYREFRESHRATECAPS();
                    // The refresh-rate calls take displayIndex_ as well as the device name,
                    // because this setting is kept per display.
                    demdi_DisplayRefreshRateCaps.ulSize = (uint)Marshal.SizeOf(demdi_DisplayRefreshRateCaps);

                    result = DemDI.DIGetAdapterRefreshRateCaps(AdapterInformation.GetDeviceName( demAdapterIndex_), 
                                                                                    displayIndex_, 
                                                                                    ref demdi_DisplayRefreshRateCaps);

                    if ( (int)ReturnReason.RESULT_SUCCESS == result)
                    {
                        // Support means at least one bit of REFRESHRATE_CAPSPRESENT is set in
                        // ulCapsFlag.
                        refreshRateReduceSupport_ = ((demdi_DisplayRefreshRateCaps.ulCapsFlag & 
                                                    (uint)RefreshRateCapsFlag.REFRESHRATE_CAPSPRESENT)
                                                    > (uint)ConstantsProtocol.ZERO) ? true : false;
                    }
                    else if (7 == result)
                    {
                        // Return code 7 from the caps query is turned into success with support
                        // reported as false. The method then ends successfully without reading the
                        // refresh-rate option.
                        result = (int)ReturnReason.RESULT_SUCCESS;
                        refreshRateReduceSupport_ = false;
                    }

                    // If the caps query failed with any code other than 7,
                    // refreshRateReduceSupport_ keeps the caller's value, the option is not read
                    // and the result stays the failure code.
                    if (((int)ReturnReason.RESULT_SUCCESS == result) && refreshRateReduceSupport_)
                    {
                        // Runs only when the caps query succeeded and reported support. This
                        // result becomes the method's final result.
                        Gdi32APIDI.DISPLAYREFRESHRATE demdi_DisplayRefreshRate =
                        new Gdi32APIDI.DISPLAYREFRESHRATE();
                        demdi_DisplayRefreshRate.ulSize = (uint)Marshal.SizeOf(demdi_DisplayRefreshRate);

                        result = DemDI.DIGetAdapterRefreshRateOption(AdapterInformation.GetDeviceName( demAdapterIndex_), 
                                                                                        displayIndex_, 
                                                                                        ref demdi_DisplayRefreshRate);

                        // refreshRateReduce_ is true when no REFRESHRATE_CAPSPRESENT bit is set in
                        // the option's ulCapsFlag. SetPowerPlayRefreshRateReduce writes 0 to
                        // request reduction, and a 0 read here gives true.
                        if ((int)ReturnReason.RESULT_SUCCESS == result)
                        {
                            //converting DI structure value to equal bool values.
                            refreshRateReduce_ = ((demdi_DisplayRefreshRate.ulCapsFlag & 
                                                    (uint)RefreshRateCapsFlag.REFRESHRATE_CAPSPRESENT) > 
                                                    (uint)ConstantsProtocol.ZERO)
                                                    ? false : true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            #region Failure

            return result;

            #endregion // Failure
        }

        /// <summary>
        /// Overload for callers that do not need the default flag. It passes a local variable and
        /// discards what the full version writes into it.
        /// </summary>
        public int GetPowerPlayEnable(int demAdapterIndex_, int displayIndex_, ref bool powerPlayEnabled_,
                              ref bool colourDepthReduce_, ref bool refreshRateReduceSupport_,
                              ref bool refreshRateReduce_) 
        {
            bool powerPlayEnabledDefault_ = true;
            return GetPowerPlayEnable(demAdapterIndex_, displayIndex_, ref powerPlayEnabled_,
                                ref colourDepthReduce_, ref refreshRateReduceSupport_,
                                ref refreshRateReduce_, ref powerPlayEnabledDefault_);

        }
        
        /// <summary>
        /// Writes the enable flag and the colour-depth option in one DI call. Each bool becomes
        /// either its single flag value or zero, which matches the exact-equality reads in
        /// GetPowerPlayEnable.
        /// </summary>
        public int SetPowerPlayEnableAndColourDepthReduce(int demAdapterIndex_, int displayIndex_, bool powerPlayEnabled_,
            bool colourDepthReduce_)
        {
            int result = (int)ReturnReason.RESULT_SUCCESS;
            try
            {
                Gdi32APIDI.DI_POWERSTATEOPTIONS sPowerStateOptions =
                   new Gdi32APIDI.DI_POWERSTATEOPTIONS();
                sPowerStateOptions.ulSize = (uint)Marshal.SizeOf(sPowerStateOptions);

                //Converting bool value to UINT required for DAL
                sPowerStateOptions.ulFeature = ((powerPlayEnabled_ == true) ?
                   (uint)StateOptionPowerState.DI_POWERSTATE_ENABLED : (uint)ConstantsProtocol.ZERO);
                //Converting bool value to UINT required for DAL
                sPowerStateOptions.ulOptions = ((colourDepthReduce_ == true) ?
                    (uint)StateOptionColorDepthReduce.DI_POWERSTATE_OPTIONS_BPPCHANGE : (uint)ConstantsProtocol.ZERO);

                // Only ulSize, ulFeature and ulOptions are filled. Every other field goes to the
                // driver at its default value.
                result = DemDI.DISetAdapterPowerStateOptions(AdapterInformation.GetDeviceName(demAdapterIndex_), sPowerStateOptions);
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            #region Failure

            return result;

            #endregion // Failure

        }

        /// <summary>
        /// Writes the refresh-rate option for one display. The flag is inverted: true (reduce)
        /// sends 0 and false sends 1u.
        /// </summary>
        public int SetPowerPlayRefreshRateReduce(int demAdapterIndex_, int displayIndex_, bool refreshRateReduce_)
        {
            int result = (int)ReturnReason.RESULT_SUCCESS;
            try
            {
                Gdi32APIDI.DISPLAYREFRESHRATE sDisplayRefreshRate =
                   new Gdi32APIDI.DISPLAYREFRESHRATE();
                sDisplayRefreshRate.ulSize = (uint)Marshal.SizeOf(sDisplayRefreshRate);
                // A round trip through GetPowerPlayEnable reads the 0 written for true back as
                // refreshRateReduce_ true.
                sDisplayRefreshRate.ulCapsFlag = ((refreshRateReduce_ == true) ?
                    (uint)ConstantsProtocol.ZERO : 1u);


                result = DemDI.DISetAdapterRefreshRateOption(AdapterInformation.GetDeviceName(demAdapterIndex_), 
                                                                                displayIndex_, 
                                                                                sDisplayRefreshRate);
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            #region Failure

            return result;

            #endregion // Failure

        }
        
        // Brightness
        public int GetVariBrightInfo(int demAdapterIndex_, ref bool variBrightSupport_,
            ref bool variBrightCurrentValue_, ref bool variBrightDefaultValue_)
        {
            // Reads vari-bright support, current value and default value. Support depends only on
            // whether the adapter power-caps query succeeds, with no flag in that struct checked.
            int result = (int)ReturnReason.RESULT_SUCCESS;
            // All three outputs are reset first, so any failure path leaves them false.
            variBrightSupport_ = false;
            variBrightCurrentValue_ = false;
            variBrightDefaultValue_ = false;
            try
            {
                Gdi32APIDI.ADAPTERPOWERCAPS sPowerCaps =
                    new Gdi32APIDI.ADAPTERPOWERCAPS();
                sPowerCaps.ulSize = (uint)Marshal.SizeOf(sPowerCaps);

                result = DemDI.DIGetAdapterPowerCaps( AdapterInformation.GetDeviceName(demAdapterIndex_), ref sPowerCaps);
                if (result == (int)ReturnReason.RESULT_SUCCESS)
                {
                    // If the caps query fails, its code is returned with all three outputs false
                    // and the feature query is skipped.
                    variBrightSupport_ = true;
                }
                
                if (variBrightSupport_)
                {
                    Gdi32APIDI.DI_POWERFEATURE sPowerFeature =
                    new Gdi32APIDI.DI_POWERFEATURE();
                    sPowerFeature.ulSize = (uint)Marshal.SizeOf(sPowerFeature);
                    sPowerFeature.ulFeature = (uint)PowerFeature.DI_POWERFEATURE_VARI_BRIGHT;

                    // ulFeature selects the vari-bright feature to read. If this call fails,
                    // support stays true while both values stay false, and the failure code is
                    // returned.
                    result = DemDI.DIGetAdapterPowerFeature(AdapterInformation.GetDeviceName(demAdapterIndex_), ref sPowerFeature);
                    if (result == (int)ReturnReason.RESULT_SUCCESS)
                    {
                        // Each value is true only when the state equals DI_VARIBRIGHT_SUPPORTED
                        // exactly.
                        variBrightCurrentValue_ = ((uint)DI_STATE_VARI_BRIGHT.DI_VARIBRIGHT_SUPPORTED == sPowerFeature.ulState);
                        variBrightDefaultValue_ = ((uint)DI_STATE_VARI_BRIGHT.DI_VARIBRIGHT_SUPPORTED == sPowerFeature.ulDefaultState);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            #region Failure

            return result;

            #endregion // Failure
        }

        /// <summary>
        /// Writes the vari-bright state as either DI_VARIBRIGHT_SUPPORTED or zero, the same values
        /// GetVariBrightInfo compares against.
        /// </summary>
        public int SetVariBright(int demAdapterIndex_, bool variBright_)
        {
            int result = (int)ReturnReason.RESULT_SUCCESS;
            try
            {
                Gdi32APIDI.DI_POWERFEATURE sPowerFeature = new Gdi32APIDI.DI_POWERFEATURE();
                sPowerFeature.ulSize = (uint)Marshal.SizeOf(sPowerFeature);
                sPowerFeature.ulFeature = (uint)PowerFeature.DI_POWERFEATURE_VARI_BRIGHT;

                // Only the feature id, size and state are filled. The default-state field goes to
                // the driver at its default value.
                sPowerFeature.ulState = ((variBright_ == true ? (uint)DI_STATE_VARI_BRIGHT.DI_VARIBRIGHT_SUPPORTED : (uint)ConstantsProtocol.ZERO));

                result = DemDI.DISetAdapterPowerFeature(AdapterInformation.GetDeviceName(demAdapterIndex_), sPowerFeature);
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            #region Failure

            return result;

            #endregion // Failure
        }

        /// <summary>
        /// Returns the raw event-caps value without the 0x0007 mask that the power-mode methods
        /// apply, so bits above the lowest three reach the caller.
        /// </summary>
        public int GetPowerSourceEnabled(int demAdapterIndex_, ref int powerPlayMode_)
        {
            return GetEventPowerModeCaps(demAdapterIndex_, ref powerPlayMode_);
        }

        /// <summary>
        /// Overload for callers that do not need the overclock flag. It discards the flag computed
        /// by the full version.
        /// </summary>
        public int GetEventPowerModeEverything(int demAdapterIndex_, out EventPowerModeEverythingStruct eventPowerModeEverythingOut_)
        {
            int overclockFlag_ = 0;
            return GetEventPowerModeEverything(demAdapterIndex_, ref overclockFlag_, out eventPowerModeEverythingOut_);
        }

        /// <summary>
        /// Fills eventPowerModeEverythingOut_ with one entry per supported power source. The order
        /// is fixed by the masked caps value: 2 gives AC; 3 gives DC, AC; 6 gives AC, PPSave; 7
        /// gives DC, AC, PPSave. The overclock flag is computed first and separately, so a failure
        /// there throws before any power-mode query runs.
        /// </summary>
        public int GetEventPowerModeEverything(int demAdapterIndex_, ref int overclockFlag_, out EventPowerModeEverythingStruct eventPowerModeEverythingOut_)
        {
            int demAPIReturnValue_ = (int)ReturnReason.RESULT_SUCCESS;
            int requestPowerSourceCount_ = 0;
            int powerPlayMode_ = 0;
           
            // Computed outside the try block. GetPowerplayOverclockFlag rethrows its own
            // exceptions, and it returns 0 both when no state qualifies and when its caps query
            // fails.
            overclockFlag_ = GetPowerplayOverclockFlag(demAdapterIndex_);

            // The out parameter is assigned before any early return, so callers always receive a
            // struct. On the error paths it holds an array of three default entries.
            eventPowerModeEverythingOut_ = new EventPowerModeEverythingStruct();
            //AC/DC/PPSave/PPHighLoad/PPMidLoad/PPLowLoad
            eventPowerModeEverythingOut_.EventPowerMode = new EventPowerModeStruct[3];

            try
            {
                Gdi32APIDI.DI_EVENTSPOWERMODEINDEX demdi_EventsPowerModeIndex;
                demdi_EventsPowerModeIndex = new Gdi32APIDI.DI_EVENTSPOWERMODEINDEX();
                Gdi32APIDI.DI_EVENTSPOWERMODEINFOEVERYTHING demdi_EventsPowerModeInfoEverything = new Gdi32APIDI.DI_EVENTSPOWERMODEINFOEVERYTHING();
                // All three index slots start at zero. Only the first requestPowerSourceCount_
                // slots are set below.
                demdi_EventsPowerModeIndex.ulIndex = new uint[3] { 0, 0, 0 };
            
                //Get how many PowerState the driver supports
                demAPIReturnValue_ = GetEventPowerModeCaps( demAdapterIndex_, ref powerPlayMode_);

                powerPlayMode_ = powerPlayMode_ & 0x0007; //bit 0,1,2 map to 3 different PowerState,only support this 3 bits for eventPowerModeEverythingOut

                // A failed caps query is returned before the mode is examined. The default
                // three-entry array is left in the output.
                if ((int)ReturnReason.RESULT_SUCCESS != demAPIReturnValue_)
                {
                    return demAPIReturnValue_;
                }

                // This instance is used only to measure the size of one entry.
                Gdi32APIDI.DI_EVENTPOWERMODE demdi_eventPowerModeInfo = new Gdi32APIDI.DI_EVENTPOWERMODE();

                // For example, caps of 0x0E masks to 6, so AC goes in slot 0, PPSave in slot 1,
                // and two sources are requested.
                switch (powerPlayMode_)
                {
                    case 2:
                        demdi_EventsPowerModeIndex.ulIndex[0] = (uint)PowerEventIndexValue.ACPOWER;
                        // Only the entries that will be used get a size. The unused entries keep
                        // ulSize 0.
                        demdi_EventsPowerModeInfoEverything.sEventPowerMode0.ulSize = (uint)Marshal.SizeOf(demdi_eventPowerModeInfo);
                        requestPowerSourceCount_ = 1;
                        break;
                    case 3:
                        demdi_EventsPowerModeIndex.ulIndex[0] = (uint)PowerEventIndexValue.DCPOWER;
                        demdi_EventsPowerModeIndex.ulIndex[1] = (uint)PowerEventIndexValue.ACPOWER;
                        demdi_EventsPowerModeInfoEverything.sEventPowerMode0.ulSize = (uint)Marshal.SizeOf(demdi_eventPowerModeInfo);
                        demdi_EventsPowerModeInfoEverything.sEventPowerMode1.ulSize = (uint)Marshal.SizeOf(demdi_eventPowerModeInfo);
                        requestPowerSourceCount_ = 2;
                        break;
                    case 6: // AC power and PPSave power
                        demdi_EventsPowerModeIndex.ulIndex[0] = (uint)PowerEventIndexValue.ACPOWER;
                        demdi_EventsPowerModeIndex.ulIndex[1] = (uint)PowerEventIndexValue.PPSAVE;
                        demdi_EventsPowerModeInfoEverything.sEventPowerMode0.ulSize = (uint)Marshal.SizeOf(demdi_eventPowerModeInfo);
                        demdi_EventsPowerModeInfoEverything.sEventPowerMode1.ulSize = (uint)Marshal.SizeOf(demdi_eventPowerModeInfo);
                        requestPowerSourceCount_ = 2;
                        break;
                    case 7:
                        demdi_EventsPowerModeIndex.ulIndex[0] = (uint)PowerEventIndexValue.DCPOWER;
                        demdi_EventsPowerModeIndex.ulIndex[1] = (uint)PowerEventIndexValue.ACPOWER;
                        demdi_EventsPowerModeIndex.ulIndex[2] = (uint)PowerEventIndexValue.PPSAVE;                    
                        demdi_EventsPowerModeInfoEverything.sEventPowerMode0.ulSize = (uint)Marshal.SizeOf(demdi_eventPowerModeInfo);
                        demdi_EventsPowerModeInfoEverything.sEventPowerMode1.ulSize = (uint)Marshal.SizeOf(demdi_eventPowerModeInfo);
                        demdi_EventsPowerModeInfoEverything.sEventPowerMode2.ulSize = (uint)Marshal.SizeOf(demdi_eventPowerModeInfo);
                        requestPowerSourceCount_ = 3;
                        break;
                    default:
                        // Masked values 0, 1, 4 and 5 fall here, and POWERPLAY_MODE_ERROR is
                        // returned without any driver call.
                        return POWERPLAY_MODE_ERROR;
                }
 
                // The size sent to the driver is the whole struct minus one entry size for each
                // unused slot. For example, if the struct took 136 bytes and each entry 40, two
                // sources would give 136 - 40 = 96.
                demdi_EventsPowerModeInfoEverything.ulSize = (uint)(Marshal.SizeOf(demdi_EventsPowerModeInfoEverything) - Marshal.SizeOf(demdi_eventPowerModeInfo)*(3-requestPowerSourceCount_));

                if (0 == demAPIReturnValue_)
                {
                    // The driver's code becomes the method's result. The output entries and
                    // trigger id below are filled whatever this call returned, so their contents
                    // are meaningful only when the result is success.
                    demAPIReturnValue_ = DemDI.DIGetAdapterPowerModeEverything(AdapterInformation.GetDeviceName( demAdapterIndex_), requestPowerSourceCount_, demdi_EventsPowerModeIndex, ref demdi_EventsPowerModeInfoEverything);

                    // The output array is replaced to match the source count for each mode, in the
                    // same slot order as the request.
                    switch (powerPlayMode_)
                    {
                        case 2: // AC
                            eventPowerModeEverythingOut_.EventPowerMode = new EventPowerModeStruct[1];
                            ConvertOneEventPowerModeInfoFromDAL(0, ref eventPowerModeEverythingOut_.EventPowerMode[0], demdi_EventsPowerModeInfoEverything);
                            break;
                        case 3: // AC + DC
                            eventPowerModeEverythingOut_.EventPowerMode = new EventPowerModeStruct[2];
                            ConvertOneEventPowerModeInfoFromDAL(0, ref eventPowerModeEverythingOut_.EventPowerMode[0], demdi_EventsPowerModeInfoEverything);
                            ConvertOneEventPowerModeInfoFromDAL(1, ref eventPowerModeEverythingOut_.EventPowerMode[1], demdi_EventsPowerModeInfoEverything);
                            break;
                        case 6:
                            // Mode 6 allocates three entries but fills only two. The third stays a
                            // default EventPowerModeStruct.
                            eventPowerModeEverythingOut_.EventPowerMode = new EventPowerModeStruct[3]; // Current we just can deal with at most 3
                            ConvertOneEventPowerModeInfoFromDAL(0, ref eventPowerModeEverythingOut_.EventPowerMode[0], demdi_EventsPowerModeInfoEverything);
                            ConvertOneEventPowerModeInfoFromDAL(1, ref eventPowerModeEverythingOut_.EventPowerMode[1], demdi_EventsPowerModeInfoEverything);
                            break;
                        case 7: // DC + AC + PPSave
                            eventPowerModeEverythingOut_.EventPowerMode = new EventPowerModeStruct[3]; // Current we just can deal with at most 3
                            ConvertOneEventPowerModeInfoFromDAL(0, ref eventPowerModeEverythingOut_.EventPowerMode[0], demdi_EventsPowerModeInfoEverything);
                            ConvertOneEventPowerModeInfoFromDAL(1, ref eventPowerModeEverythingOut_.EventPowerMode[1], demdi_EventsPowerModeInfoEverything);
                            ConvertOneEventPowerModeInfoFromDAL(2, ref eventPowerModeEverythingOut_.EventPowerMode[2], demdi_EventsPowerModeInfoEverything);
                            break;
                    }

                    // The trigger id is copied as the driver reported it, whatever the mode.
                    eventPowerModeEverythingOut_.TriggerPowerSourceID = demdi_EventsPowerModeInfoEverything.ulTriggerEventID;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            // Reaches here after the driver call. Earlier exits return the caps failure code or
            // POWERPLAY_MODE_ERROR.
            return demAPIReturnValue_;
        }

        /// <summary>
        /// Sets the per-source power modes as current values. It shares SetEventPowerMode with the
        /// default variant below.
        /// </summary>
        public int SetEventPowerModeEverything(int demAdapterIndex_, EventPowerModeEverythingStruct eventPowerModeEverythingInput_)
        {
            return SetEventPowerMode(demAdapterIndex_, eventPowerModeEverythingInput_, false);
        }
   
        /// <summary>
        /// Same as SetEventPowerModeEverything, except each used entry is sent with ulEventFlag set
        /// to 1.
        /// </summary>
        public int SetEventPowerModeEverythingDefault(int demAdapterIndex_, EventPowerModeEverythingStruct eventPowerModeEverythingInput_)
        {
            return SetEventPowerMode(demAdapterIndex_, eventPowerModeEverythingInput_, true);
        }

        /// <summary>
        /// Copies the five fields of driver slot i_ (0, 1 or 2) into one output entry. Any other
        /// index leaves the entry unchanged.
        /// </summary>
        private void ConvertOneEventPowerModeInfoFromDAL(int i_, ref EventPowerModeStruct oneEventPowerModeOut_, Gdi32APIDI.DI_EVENTSPOWERMODEINFOEVERYTHING eventPowerModeEverything_)
        {
            switch (i_)
            {
                case 0:
                    oneEventPowerModeOut_.PowerSourceID = eventPowerModeEverything_.sEventPowerMode0.ulEventID;
                    oneEventPowerModeOut_.EventData     = eventPowerModeEverything_.sEventPowerMode0.ulEventData;
                    oneEventPowerModeOut_.PowerMode     = eventPowerModeEverything_.sEventPowerMode0.ulPowerMode;
                    oneEventPowerModeOut_.ValidPowerModes = eventPowerModeEverything_.sEventPowerMode0.ulValidPowerModes;
                    oneEventPowerModeOut_.DefaultPowerModes = eventPowerModeEverything_.sEventPowerMode0.ulDefaultPowerModes;
                    break;
                case 1:
                    oneEventPowerModeOut_.PowerSourceID   = eventPowerModeEverything_.sEventPowerMode1.ulEventID;
                    oneEventPowerModeOut_.EventData       = eventPowerModeEverything_.sEventPowerMode1.ulEventData;
                    oneEventPowerModeOut_.PowerMode       = eventPowerModeEverything_.sEventPowerMode1.ulPowerMode;
                    oneEventPowerModeOut_.ValidPowerModes = eventPowerModeEverything_.sEventPowerMode1.ulValidPowerModes;
                    oneEventPowerModeOut_.DefaultPowerModes = eventPowerModeEverything_.sEventPowerMode1.ulDefaultPowerModes;
                    break;
                case 2:
                    oneEventPowerModeOut_.PowerSourceID   = eventPowerModeEverything_.sEventPowerMode2.ulEventID;
                    oneEventPowerModeOut_.EventData       = eventPowerModeEverything_.sEventPowerMode2.ulEventData;
                    oneEventPowerModeOut_.PowerMode       = eventPowerModeEverything_.sEventPowerMode2.ulPowerMode;
                    oneEventPowerModeOut_.ValidPowerModes = eventPowerModeEverything_.sEventPowerMode2.ulValidPowerModes;
                    oneEventPowerModeOut_.DefaultPowerModes = eventPowerModeEverything_.sEventPowerMode2.ulDefaultPowerModes;
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Copies four fields of one input entry into driver slot i_ (0 to 2). DefaultPowerModes is
        /// not copied, so callers cannot set it through this path. Any other index does nothing.
        /// </summary>
        private void ConvertOneEventPowerModeInfoToDAL(int i_, EventPowerModeStruct oneEventPowerModeOut_, ref Gdi32APIDI.DI_EVENTSPOWERMODEINFOEVERYTHING eventPowerModeEverything_)
        {
            switch (i_)
            {
                case 0:
                    eventPowerModeEverything_.sEventPowerMode0.ulEventID = oneEventPowerModeOut_.PowerSourceID;
                    eventPowerModeEverything_.sEventPowerMode0.ulEventData = oneEventPowerModeOut_.EventData;
                    eventPowerModeEverything_.sEventPowerMode0.ulPowerMode = oneEventPowerModeOut_.PowerMode;
                    eventPowerModeEverything_.sEventPowerMode0.ulValidPowerModes = oneEventPowerModeOut_.ValidPowerModes;
                    break;
                case 1:
                    eventPowerModeEverything_.sEventPowerMode1.ulEventID = oneEventPowerModeOut_.PowerSourceID;
                    eventPowerModeEverything_.sEventPowerMode1.ulEventData = oneEventPowerModeOut_.EventData;
                    eventPowerModeEverything_.sEventPowerMode1.ulPowerMode = oneEventPowerModeOut_.PowerMode;
                    eventPowerModeEverything_.sEventPowerMode1.ulValidPowerModes = oneEventPowerModeOut_.ValidPowerModes;
                    break;
                case 2:
                    eventPowerModeEverything_.sEventPowerMode2.ulEventID = oneEventPowerModeOut_.PowerSourceID;
                    eventPowerModeEverything_.sEventPowerMode2.ulEventData = oneEventPowerModeOut_.EventData;
                    eventPowerModeEverything_.sEventPowerMode2.ulPowerMode = oneEventPowerModeOut_.PowerMode;
                    eventPowerModeEverything_.sEventPowerMode2.ulValidPowerModes = oneEventPowerModeOut_.ValidPowerModes;
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Fills the driver struct from the input entries in the order the caps value dictates,
        /// then sends it with the number of used entries. The input's EventPowerMode array must
        /// hold at least as many entries as the mode uses; a shorter or null array throws, and the
        /// exception is rethrown as a plain Exception.
        /// </summary>
        private int SetEventPowerMode(int demAdapterIndex_, EventPowerModeEverythingStruct eventPowerModeEverythingInput_, bool isDefaultSet_)
        {
            int ret = (int)ReturnReason.RESULT_SUCCESS;
            int setPowerSourceCount_ = 0;
            int powerPlayMode_ = 0;
            Gdi32APIDI.DI_EVENTSPOWERMODEINFOEVERYTHING demdi_EventsPowerModeInfoEverything = new Gdi32APIDI.DI_EVENTSPOWERMODEINFOEVERYTHING();
            try
            {
                // A failed capability query is returned and no set call is made.
                ret = GetEventPowerModeCaps( demAdapterIndex_, ref  powerPlayMode_);
                // The mask keeps the same mode numbers GetEventPowerModeEverything uses, so an
                // array read from that method lines up slot for slot with what is written here.
                powerPlayMode_ = powerPlayMode_ & 0x0007; //bit 0,1,2 map to 3 different PowerState,only support this 3 bits for eventPowerModeEverythingOut                
                Gdi32APIDI.DI_EVENTPOWERMODE demdi_EventPowerModeInfo = new Gdi32APIDI.DI_EVENTPOWERMODE();

                // The copies run even if the caps query failed, but the set call below is skipped
                // in that case.
                switch (powerPlayMode_)
                {
                    case 2:
                        ConvertOneEventPowerModeInfoToDAL(0, eventPowerModeEverythingInput_.EventPowerMode[0], ref demdi_EventsPowerModeInfoEverything);

                        // The event id copied from the input is overwritten with the fixed source
                        // id for this slot, so the input's PowerSourceID has no effect.
                        demdi_EventsPowerModeInfoEverything.sEventPowerMode0.ulEventID = (uint)PowerEventIndexValue.ACPOWER;
                        demdi_EventsPowerModeInfoEverything.sEventPowerMode0.ulSize = (uint)Marshal.SizeOf(demdi_EventPowerModeInfo);
                        // Each used entry gets the same fixed ulValidFields value of 31, whether
                        // or not it is a default set.
                        demdi_EventsPowerModeInfoEverything.sEventPowerMode0.ulValidFields = 31;

                        // ulEventFlag is set only for the default variant. Otherwise it keeps the
                        // value from the new struct.
                        if ( true == isDefaultSet_)
                        {
                            demdi_EventsPowerModeInfoEverything.sEventPowerMode0.ulEventFlag = 1;
                        }
                        setPowerSourceCount_ = 1;
                        break;
                    case 3:
                        ConvertOneEventPowerModeInfoToDAL(0, eventPowerModeEverythingInput_.EventPowerMode[0], ref demdi_EventsPowerModeInfoEverything);
                        ConvertOneEventPowerModeInfoToDAL(1, eventPowerModeEverythingInput_.EventPowerMode[1], ref demdi_EventsPowerModeInfoEverything);
                        
                        demdi_EventsPowerModeInfoEverything.sEventPowerMode0.ulEventID = (uint)PowerEventIndexValue.DCPOWER;
                        demdi_EventsPowerModeInfoEverything.sEventPowerMode0.ulSize = (uint)Marshal.SizeOf(demdi_EventPowerModeInfo);
                        demdi_EventsPowerModeInfoEverything.sEventPowerMode0.ulValidFields = 31;
                        if ( true == isDefaultSet_)
                        {
                            demdi_EventsPowerModeInfoEverything.sEventPowerMode0.ulEventFlag = 1;
                        }

                        demdi_EventsPowerModeInfoEverything.sEventPowerMode1.ulEventID = (uint)PowerEventIndexValue.ACPOWER;
                        demdi_EventsPowerModeInfoEverything.sEventPowerMode1.ulSize = (uint)Marshal.SizeOf(demdi_EventPowerModeInfo);
                        demdi_EventsPowerModeInfoEverything.sEventPowerMode1.ulValidFields = 31;
                        if (true == isDefaultSet_)
                        {
                            demdi_EventsPowerModeInfoEverything.sEventPowerMode1.ulEventFlag = 1;
                        }
                        setPowerSourceCount_ = 2;
                        break;
                    case 6:
                        ConvertOneEventPowerModeInfoToDAL(0, eventPowerModeEverythingInput_.EventPowerMode[0], ref demdi_EventsPowerModeInfoEverything);
                        ConvertOneEventPowerModeInfoToDAL(1, eventPowerModeEverythingInput_.EventPowerMode[1], ref demdi_EventsPowerModeInfoEverything);

                        demdi_EventsPowerModeInfoEverything.sEventPowerMode0.ulEventID = (uint)PowerEventIndexValue.ACPOWER;
                        demdi_EventsPowerModeInfoEverything.sEventPowerMode0.ulSize = (uint)Marshal.SizeOf(demdi_EventPowerModeInfo);
                        demdi_EventsPowerModeInfoEverything.sEventPowerMode0.ulValidFields = 31;
                        if (true == isDefaultSet_)
                        {
                            demdi_EventsPowerModeInfoEverything.sEventPowerMode0.ulEventFlag = 1;
                        }

                        demdi_EventsPowerModeInfoEverything.sEventPowerMode1.ulEventID = (uint)PowerEventIndexValue.PPSAVE;
                        demdi_EventsPowerModeInfoEverything.sEventPowerMode1.ulSize = (uint)Marshal.SizeOf(demdi_EventPowerModeInfo);
                        demdi_EventsPowerModeInfoEverything.sEventPowerMode1.ulValidFields = 31;

                        if (true == isDefaultSet_)
                        {
                            demdi_EventsPowerModeInfoEverything.sEventPowerMode1.ulEventFlag = 1;
                        }
                        setPowerSourceCount_ = 2;
                        break;
                    case 7:
                        ConvertOneEventPowerModeInfoToDAL(0, eventPowerModeEverythingInput_.EventPowerMode[0], ref demdi_EventsPowerModeInfoEverything);
                        ConvertOneEventPowerModeInfoToDAL(1, eventPowerModeEverythingInput_.EventPowerMode[1], ref demdi_EventsPowerModeInfoEverything);
                        ConvertOneEventPowerModeInfoToDAL(2, eventPowerModeEverythingInput_.EventPowerMode[2], ref demdi_EventsPowerModeInfoEverything);

                        demdi_EventsPowerModeInfoEverything.sEventPowerMode0.ulEventID = (uint)PowerEventIndexValue.DCPOWER;
                        demdi_EventsPowerModeInfoEverything.sEventPowerMode0.ulSize = (uint)Marshal.SizeOf(demdi_EventPowerModeInfo);
                        demdi_EventsPowerModeInfoEverything.sEventPowerMode0.ulValidFields = 31;
                        if (true == isDefaultSet_)
                        {
                            demdi_EventsPowerModeInfoEverything.sEventPowerMode0.ulEventFlag = 1;
                        }

                        demdi_EventsPowerModeInfoEverything.sEventPowerMode1.ulEventID = (uint)PowerEventIndexValue.ACPOWER;
                        demdi_EventsPowerModeInfoEverything.sEventPowerMode1.ulSize = (uint)Marshal.SizeOf(demdi_EventPowerModeInfo);
                        demdi_EventsPowerModeInfoEverything.sEventPowerMode1.ulValidFields = 31;

                        if (true == isDefaultSet_)
                        {
                            demdi_EventsPowerModeInfoEverything.sEventPowerMode1.ulEventFlag = 1;
                        }

                        demdi_EventsPowerModeInfoEverything.sEventPowerMode2.ulEventID = (uint)PowerEventIndexValue.PPSAVE;
                        demdi_EventsPowerModeInfoEverything.sEventPowerMode2.ulSize = (uint)Marshal.SizeOf(demdi_EventPowerModeInfo);
                        demdi_EventsPowerModeInfoEverything.sEventPowerMode2.ulValidFields = 31;

                        if (true == isDefaultSet_)
                        {
                            demdi_EventsPowerModeInfoEverything.sEventPowerMode2.ulEventFlag = 1;
                        }
                        setPowerSourceCount_ = 3;
                        break;
                }

                // Same size rule as the getter. For masked modes other than 2, 3, 6 and 7 no case
                // matches, the count stays 0, and the size becomes the whole struct minus three
                // entry sizes.
                demdi_EventsPowerModeInfoEverything.ulSize = (uint)(Marshal.SizeOf(demdi_EventsPowerModeInfoEverything) - Marshal.SizeOf(demdi_EventPowerModeInfo) * (3 - setPowerSourceCount_));

                if (0 == ret)
               {
                    // Runs only when the caps query succeeded. With an unmatched mode it is still
                    // called, with a count of zero.
                    ret = DemDI.DISetAdapterPowerModeEverything( AdapterInformation.GetDeviceName( demAdapterIndex_), setPowerSourceCount_, demdi_EventsPowerModeInfoEverything);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return ret;

        }

        /// <summary>
        /// Builds a bit mask with bit i set when power state i has bit 512u set in sPowerState[i *
        /// 8]. For example, with three states where only states 0 and 2 have that bit, the result
        /// is 1 | 4 = 5.
        /// </summary>
        private int GetPowerplayOverclockFlag(int demAdapterIndex_)
        {
            int overclockFlag = 0;
            try
            {
                int i;
                int result;
                Gdi32APIDI.ADAPTERPOWERCAPS sPowerCaps = new Gdi32APIDI.ADAPTERPOWERCAPS();
                sPowerCaps.ulSize = (uint)Marshal.SizeOf(sPowerCaps);

                result = DemDI.DIGetAdapterPowerCaps(AdapterInformation.GetDeviceName(demAdapterIndex_), ref sPowerCaps);

                if (result == (int)ReturnReason.RESULT_SUCCESS)
                {
                    // Debug.Assert checks only in debug builds. In other builds the loop trusts
                    // the driver's state count.
                    Debug.Assert(sPowerCaps.ulNumberofPowerStates <= MAX_POWER_STATE);
                    for (i = 0; i < sPowerCaps.ulNumberofPowerStates; i++)
                    {
                        // Each power state takes eight consecutive elements of sPowerState, and
                        // only the first element of each group is tested.
                        if (0 < (sPowerCaps.sPowerState[i * 8] & 512u))
                        {
                            overclockFlag |= 1 << i;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return overclockFlag;
        }

        /// <summary>
        /// Reads the raw event power-mode caps value. On failure the caller's powerPlayMode_ is
        /// left unchanged and the driver's code is returned.
        /// </summary>
        private int GetEventPowerModeCaps(int demAdapterIndex_, ref int powerPlayMode_)
        {
            int result = (int)ReturnReason.RESULT_SUCCESS;

            try
            {
                Gdi32APIDI.DI_EVENTSPOWERMODECAPS sPowerModeCaps = new Gdi32APIDI.DI_EVENTSPOWERMODECAPS();
                sPowerModeCaps.ulSize = (uint)Marshal.SizeOf(sPowerModeCaps);

                result = DemDI.DIGetAdapterEventsPowerCaps( AdapterInformation.GetDeviceName( demAdapterIndex_), ref sPowerModeCaps);

                if (result == (int)ReturnReason.RESULT_SUCCESS)
                {
                    // The full value is passed on. The lowest-three-bit mask is applied by the
                    // callers that need it.
                    powerPlayMode_ = (int)sPowerModeCaps.ulEventCaps;
                }
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            #region Failure

            return result;

            #endregion // Failure
        }

        /// <summary>
        /// Reads the battery charge percentage through a WMI query of Win32_Battery. It returns 0
        /// when some battery reports EstimatedChargeRemaining and -1 otherwise; no adapter or
        /// driver call is involved.
        /// </summary>
        public int GetCurrentDCPowerUsage(ref int percent_)
        {
            // Starts as -1 so that no battery, or no battery with a value, gives -1 with percent_
            // left as passed in.
            int ret = -1;
            try
            {
                System.Management.ManagementScope ms = new System.Management.ManagementScope();
                // A default ManagementScope is used, so the query runs against the local machine's
                // default WMI namespace.
                System.Management.ObjectQuery oq =
                   new System.Management.ObjectQuery("select * from Win32_Battery");
                System.Management.ManagementObjectSearcher moq =
                   new System.Management.ManagementObjectSearcher(ms, oq);
                System.Management.ManagementObjectCollection moc = moq.Get();
                // Only the first battery with a non-null value is used, and the loop stops there.
                foreach (System.Management.ManagementObject mo in moc)
                {
                    if (null != mo["EstimatedChargeRemaining"])
                    {
                        // The value goes through ToString and Convert.ToInt32. A value that cannot
                        // be parsed throws and is rethrown below.
                        percent_ = System.Convert.ToInt32(mo["EstimatedChargeRemaining"].ToString());
                        ret = 0;
                        break;
                    }
                }

                // Some platforms report a remaining charge above 100%.
                if (percent_ > 100)
                {
                    // The clamp runs even when no battery was found, so a caller value above 100
                    // also comes back as 100.
                    percent_ = 100;
                }
            }
            catch (Exception ex)
            {
                // WMI errors, such as the System.Management query failing, reach the caller as a
                // plain Exception with only the message.
                throw new Exception(ex.Message);
            }

            #region Failure

            return ret;

            #endregion // Failure

        }
    }
}
