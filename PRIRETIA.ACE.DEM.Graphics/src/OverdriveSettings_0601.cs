using PRIRETIA.ACE.DEM.OS;

namespace PRIRETIA.ACE.DEM.Graphics
{
    /// <summary>
    /// Implementation of DEM_0601.
    /// </summary>
    public class OverdriveSettings_0601 : DemBase,
                                          IDEMOverdriveSettings_0601
    {
        public OverdriveSettings_0601(DemDriverDI demDITemp_,
                                      DemDriverCI demCITemp_,
                                      OSAdapterInfo adapterInformation_)
            : base(demDITemp_,
                   demCITemp_,
                   adapterInformation_)
        {
        }

        /// <summary>
        /// check if the current adapter is support Overdrive.
        /// </summary>
        /// <param name="demAdapterIndex_"> The index of the adapter</param>
        /// <param name="overdriveSupport_"> If True the adapter supports overdrive </param>
        /// <returns> The error returned by the the driver interface</returns>
        public int GetOverDriveSupport(int demAdapterIndex_, ref bool overdriveSupport_)
        {
            // The output is cleared first, so any path that does not positively detect support
            // reports false.
            overdriveSupport_ = false;
            int retVal = 0;

            try
            {
                #region Command
                Gdi32APIDI.ADAPTERPOWERCAPS adapterPowerCaps;
                adapterPowerCaps = new Gdi32APIDI.ADAPTERPOWERCAPS();
                adapterPowerCaps.ulSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(adapterPowerCaps);
                // Only this first call's error code is returned, even when the fallback below sets
                // overdriveSupport_ to true.
                retVal = DemDI.DIGetAdapterPowerCaps(AdapterInformation.GetDeviceName(demAdapterIndex_), ref adapterPowerCaps);

                // When the caps query succeeds and reports an overdrive version (flag 0x40), support
                // depends only on that version being 2; otherwise the fallback below decides.
                if ((retVal == 0) && (((adapterPowerCaps.ulFlags & 0x40) > 0x00000000)))
                {
                    if (2 == adapterPowerCaps.ucOverdriveVersion)
                    {
                        overdriveSupport_ = true;
                    }
                }
                else
                {
                    // HPD1 doesn't support Powercaps, use the existence of metrics as a proxy for overdrive
                    // support
                    Gdi32APIDI.ADAPTERCONFIG configCommand;
                    configCommand = new Gdi32APIDI.ADAPTERCONFIG();
                    configCommand.ulSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(configCommand);
                    // This selects the config item to query. Bit 0 of the returned ulValue decides
                    // whether the power states are scanned at all.
                    configCommand.ulConfig = 10;
                    if ((DemDI.DIGetAdapterConfig(AdapterInformation.GetDeviceName(demAdapterIndex_), ref configCommand) == (int)(Gdi32APIDI.DI_Error.DI_ERR_NONE))
                        && ((configCommand.ulValue & 1) > 0x00000000))
                    {

                        // A new struct with ulSize set again is used, so nothing written by the
                        // first caps call carries over into this query.
                        adapterPowerCaps = new Gdi32APIDI.ADAPTERPOWERCAPS();
                        adapterPowerCaps.ulSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(adapterPowerCaps);
                        if (DemDI.DIGetAdapterPowerCaps(AdapterInformation.GetDeviceName(demAdapterIndex_), ref adapterPowerCaps) == (int)(Gdi32APIDI.DI_Error.DI_ERR_NONE))
                        {
                            // sPowerState holds 8 entries per power state, with the flags in the
                            // first one. For example, the flags of state 2 are at index 16.
                            // Support is reported when any state's flags have the 16 bit set.
                            for (int idx = 0; idx < (int)adapterPowerCaps.ulNumberofPowerStates; idx++)
                            {
                                if ((adapterPowerCaps.sPowerState[idx * 8] & 16) > 0x00000000)
                                {
                                    overdriveSupport_ = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                #endregion
            }
            catch (System.Exception err)
            {

                // Callers receive a plain Exception carrying only the message. The original
                // exception type and stack trace are not kept.
                throw new System.Exception(err.Message);
            }
            return retVal;
        }

        /// <summary>
        /// Gets the overdrive settings
        /// </summary>
        /// <param name="demAdapterIndex_"> The index of the adapter</param>
        /// <param name="overdriverEnabled_"> If True the overdrive is enabled </param>
        /// <returns> The error returned by the the driver interface</returns>
        public int GetOverdrive(int demAdapterIndex_, ref bool overdriverEnabled_)
        {
            int retVal = 0;

            try
            {
                if (retVal == 0)
                {
                    Gdi32APIDI.DI_POWERFEATURE powerFeature;
                    powerFeature = new Gdi32APIDI.DI_POWERFEATURE();
                    powerFeature.ulSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(powerFeature);
                    // Feature 1 is the same feature that SetOverdrive writes. The two must stay in
                    // step, or the state read back will not match the state set.
                    powerFeature.ulFeature = 1;
                    retVal = DemDI.DIGetAdapterPowerFeature(AdapterInformation.GetDeviceName(demAdapterIndex_), ref powerFeature);
                    if (retVal == (int)Gdi32APIDI.DI_Error.DI_ERR_NONE)
                    {
                        // The flag is written only on success, and only a state of exactly 1
                        // counts as enabled. On a driver error the caller's value is left
                        // unchanged.
                        overdriverEnabled_ = (powerFeature.ulState == 1) ? true : false;
                    }
                }
            }
            catch (System.Exception err)
            {
                throw new System.Exception(err.Message);
            }
            return retVal;
        }

        /// <summary>
        /// Sets the overdrive settings
        /// </summary>
        /// <param name="demAdapterIndex_"> The index of the adapter</param>
        /// <param name="overdriverEnabled_"> If True the overdrive is enabled </param>
        /// <returns> The error returned by the the driver interface</returns>
        public int SetOverdrive(int demAdapterIndex_, bool overdriverEnabled_)
        {
            int retVal = 0;

            try
            {
                if (retVal == 0)
                {
                    #region DI Command
                    Gdi32APIDI.DI_POWERFEATURE powerFeature;
                    powerFeature = new Gdi32APIDI.DI_POWERFEATURE();
                    powerFeature.ulSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(powerFeature);
                    powerFeature.ulFeature = 1;
                    // Any value other than 1 reads back as disabled in GetOverdrive.
                    powerFeature.ulState = overdriverEnabled_ ? (uint)1 : (uint)0;
                    retVal = DemDI.DISetAdapterPowerFeature(AdapterInformation.GetDeviceName(demAdapterIndex_), powerFeature);

                    #endregion
                }
            }
            catch (System.Exception err)
            {
                throw new System.Exception(err.Message);
            }
            return retVal;
        }

        /// <summary>
        /// Gets the overdrive adapter power state
        /// </summary>
        /// <param name="demAdapterIndex_"> The index of the adapter</param>
        /// <param name="requestedPowerState_"> Specifies the requested power state </param>
        /// <param name="currentPowerState_"> Specifies the current power state </param>
        /// <returns> The error returned by the the driver interface</returns>
        public int GetOverdrivePowerState(int demAdapterIndex_, ref uint requestedPowerState_, ref uint currentPowerState_)
        {
            int retVal = 0;

            try
            {
                if (retVal == 0)
                {
                    Gdi32APIDI.POWERSETTING powerSetting;
                    powerSetting = new Gdi32APIDI.POWERSETTING();
                    powerSetting.ulSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(powerSetting);
                    retVal = DemDI.DIGetAdapterPowerState(AdapterInformation.GetDeviceName(demAdapterIndex_), ref powerSetting);
                    if (retVal == (int)Gdi32APIDI.DI_Error.DI_ERR_NONE)
                    {
                        // Both outputs are written only when the driver call succeeds. Otherwise
                        // they keep the caller's values.
                        requestedPowerState_ = powerSetting.ulRequestedPowerState;
                        currentPowerState_ = powerSetting.ulCurrentPowerState;
                    }
                }
            }
            catch (System.Exception err)
            {
                throw new System.Exception(err.Message);
            }
            return retVal;
        }

        /// <summary>
        /// Gets the overdrive adapter power caps
        /// </summary>
        /// <param name="demAdapterIndex_"> The index of the adapter</param>
        /// <param name="overdriverAdapterPowerCaps_"> Specifies the adapter power caps </param>
        /// <returns> The error returned by the the driver interface</returns>
        public int GetOverdrivePowerCaps(int demAdapterIndex_, ref OverdriveAdapterPowerCapsStruct overdriverAdapterPowerCaps_)
        {
            int retVal = 0;

            try
            {
                if (retVal == 0)
                {
                    Gdi32APIDI.ADAPTERPOWERCAPS adapterPowerCaps;
                    adapterPowerCaps = new Gdi32APIDI.ADAPTERPOWERCAPS();
                    adapterPowerCaps.ulSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(adapterPowerCaps);
                    retVal = DemDI.DIGetAdapterPowerCaps(AdapterInformation.GetDeviceName(demAdapterIndex_), ref adapterPowerCaps);
                    if (retVal == (int)Gdi32APIDI.DI_Error.DI_ERR_NONE)
                    {
                        // Six states are always allocated and copied, whatever NumberOfPowerStates
                        // says. Entries past that count hold whatever the driver left in the
                        // buffer.
                        overdriverAdapterPowerCaps_.PowerState = new OverdrivePowerState[6];
                        overdriverAdapterPowerCaps_.APIVersion = adapterPowerCaps.ulAPIVersion;
                        overdriverAdapterPowerCaps_.NumberOfPowerStates = adapterPowerCaps.ulNumberofPowerStates;
                        for (int idx = 0; idx < 6; idx++)
                        {
                            // Each state takes the first four of its 8 entries: flags, memory
                            // clock, core clock and refresh rate. For example, state 3 reads
                            // indexes 24 to 27. The other four entries are not copied.
                            overdriverAdapterPowerCaps_.PowerState[idx].Flags = adapterPowerCaps.sPowerState[idx * 8];
                            overdriverAdapterPowerCaps_.PowerState[idx].MemoryClock = adapterPowerCaps.sPowerState[idx * 8 + 1];
                            overdriverAdapterPowerCaps_.PowerState[idx].CoreClock = adapterPowerCaps.sPowerState[idx * 8 + 2];
                            overdriverAdapterPowerCaps_.PowerState[idx].RefreshRate = adapterPowerCaps.sPowerState[idx * 8 + 3];
                        }
                        // These fields, like the states above, are filled only on success. On
                        // failure the caller's struct is left untouched.
                        overdriverAdapterPowerCaps_.Flags = adapterPowerCaps.ulFlags;
                        overdriverAdapterPowerCaps_.OverdriveThermalController = adapterPowerCaps.ulOverdriveThermalController;
                        overdriverAdapterPowerCaps_.OverdriveInterruptBitmap = adapterPowerCaps.ulOverdriveInterruptBitmap;
                        overdriverAdapterPowerCaps_.Reserved = adapterPowerCaps.ulReserved;
                    }
                }
            }
            catch (System.Exception err)
            {
                throw new System.Exception(err.Message);
            }
            return retVal;
        }

        /// <summary>
        /// Gets all the adapter clock information for core and memory
        /// </summary>
        /// <param name="demAdapterIndex_"> The index of the adapter</param>
        /// <param name="adapterCoreClock_"> Retrieves the core clock info for the adapter</param>
        /// <param name="adapterMeoryClock_"> Retrieves the memory clock info for the adapter</param>
        /// <returns> The error returned by the the driver interface</returns>
        public int GetOverdriveAdapterClock(int demAdapterIndex_, ref OverdriveClockInfo adapterCoreClock_, ref OverdriveClockInfo adapterMeoryClock_)
        {
            int retVal = 0;

            try
            {
                // Get Adapter clock information
                if (retVal == 0)
                {
                    Gdi32APIDI.DI_ADAPTERCLOCK_INFO clockInfo;
                    clockInfo = new Gdi32APIDI.DI_ADAPTERCLOCK_INFO();
                    clockInfo.ulSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(clockInfo);
                    retVal = DemDI.DIGetAdapterClockInfo(AdapterInformation.GetDeviceName(demAdapterIndex_), ref clockInfo);

                    if (retVal == (int)Gdi32APIDI.DI_Error.DI_ERR_NONE)
                    {
                        // Memory and core clocks are copied only when the driver call succeeds. On
                        // an error both outputs keep their previous values.
                        adapterMeoryClock_.DefaultClock = clockInfo.sMemoryClk.ulDefaultClk;
                        adapterMeoryClock_.CurrentClock = clockInfo.sMemoryClk.ulCurrentClk;
                        adapterMeoryClock_.MaxClock = clockInfo.sMemoryClk.ulMaxSetClk;
                        adapterMeoryClock_.MinClock = clockInfo.sMemoryClk.ulMinSetClk;
                        adapterCoreClock_.DefaultClock = clockInfo.sCoreClk.ulDefaultClk;
                        adapterCoreClock_.CurrentClock = clockInfo.sCoreClk.ulCurrentClk;
                        adapterCoreClock_.MaxClock = clockInfo.sCoreClk.ulMaxSetClk;
                        adapterCoreClock_.MinClock = clockInfo.sCoreClk.ulMinSetClk;
                    }
                }
            }
            catch (System.Exception err)
            {
                throw new System.Exception(err.Message);
            }
            return retVal;
        }

        /// <summary>
        /// Gets temperature through thunk as <VD><TEMP><BASE>  and 
        /// also Temperature offset through thunk as<VD><TEMP><OFFSET> and 
        /// exposing the values to be used for hwmon.
        /// based on the OS we would make calls thru thunk or DIGetTemperature and others
        /// </summary>
        /// <param name="temperature_">retrieved temperature value</param>
        /// <param name="temperatureOffset_">retrieved temperature offset value</param>
        /// <returns> Always 0</returns>
        public int GetRemoteTemperatureAndOffset(ref int temperature_, ref int temperatureOffset_)
        {

            int result = 0;
            uint temp = 0;
            uint tempoffset = 0;
            DemShare demShareLocal = new DemShare();

            //we need to know the OS running and the binary type
            int osType = 0;
            int binaryType = 0;
            // The device name always comes from adapter 0. It is used both as the helper's
            // argument and as the registry location that the results are read back from.
            string deviceName = AdapterInformation.GetDeviceName(0);

            demShareLocal.GetOsAndBinaryType(ref osType, ref binaryType);
            // Only this OS and binary type combination goes through the helper program. Every
            // other combination reads the values directly through DI.
            if ((osType == 1) && (binaryType == (int)BinaryType.Bits32))
            {
                try
                {
                    // If the helper program is not in the current directory, the temperature
                    // outputs are left unchanged and 0 is still returned.
                    if (demShareLocal.CheckIfFileExistInCurrentDir("thunk64.exe"))
                    {
                        System.Diagnostics.Process loadProcess64 = new System.Diagnostics.Process();
                        loadProcess64.EnableRaisingEvents = false;
                        loadProcess64.StartInfo.FileName = "thunk64.exe";
                        //This should return immediately, since we just ask to gettemp and exit
                        //we dit with exit, Since A.S needs to keep calling this at regular interval
                        //to get fresh temperature.
                        loadProcess64.StartInfo.Arguments = "t \"" + deviceName + "\"";
                        loadProcess64.Start();
                        // The wait is at most one second. The registry is read whether or not the
                        // helper has exited by then, so the values may be left over from an
                        // earlier run.
                        loadProcess64.WaitForExit(1000);
                        loadProcess64.Close();
                        //we copy data in to registry to get data back, since thunk values are larger than 
                        //what we can accomodate in the available private data from D3DKMT
                        DemCI.CIGetRegistryDWordValue(deviceName, 1, "", "ACETempTemperatureBase", ref temperature_);
                        DemCI.CIGetRegistryDWordValue(deviceName, 1, "", "ACETempTemperatureOffset", ref temperatureOffset_);
                    }
                }
                catch (System.Exception err)
                {
                    throw new System.Exception(err.Message);
                }
            }
            else
            {
                //use DI to get temperature
                try
                {
                    // The first failing DI call's code is returned and the outputs are left as passed.
                    result = DemDI.DIGetRemoteTemperature(ref temp);
                    if (result == 0)
                    {
                        result = DemDI.DIGetTemperatureOffset(ref tempoffset);
                    }
                    if (result == 0)
                    {
                        // The uint readings are cast to int, so a reading above int.MaxValue comes
                        // out negative.
                        temperature_ = (int)temp;
                        temperatureOffset_ = (int)tempoffset;
                    }
                }
                catch (System.Exception err)
                {
                    throw new System.Exception(err.Message);
                }
            }
            return result;
        }
    }
}
