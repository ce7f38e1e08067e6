/*
 * Reads and changes common display settings by calling the driver-interface object DemDI with the
 * device name that AdapterInformation maps from a DEM adapter index. The forced-mode
 * (720p/1080i/1080p) getters read the device config and test capability and override bits. The
 * matching setters do a read-modify-write: they fetch the current override word, set or clear only
 * the chosen bits, and write the whole word back with the troubleshooting option. Customized modes
 * are listed by querying index 0, 1, 2 and so on until the driver returns non-zero, and are
 * validated, added or deleted one at a time. XDTV modes come back as a flat uint array with eight
 * entries per mode, and each method returns the DI result code, where zero means success.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Linq.Expressions;
using System.Security.Permissions;

namespace PRIRETIA.ACE.DEM.Graphics
{
    /// <summary>
    /// Implement IDEMDeviceCommonSettings_0601 interface to provide all common display features
    /// </summary>
    public class DeviceCommonSettings_0601 : DemBase, IDEMDeviceCommonSettings_0601, PRIRETIA.ACE.DEM.Foundation.IDEMI
    {
        /// <summary>
        /// Constructor declared as public with internal parameter types, ensuring that the
        /// only way to use the create API_DIS object is to go through the DemFactory object.
        /// </summary>
        /// <param name="demDITemp_">driver interface dis driver</param>
        /// <param name="demCITemp_">CI</param>
        /// <param name="adapterInformation_">output adapter information</param>
        public DeviceCommonSettings_0601(DemDriverDI demDITemp_, DemDriverCI demCITemp_, OSAdapterInfo adapterInformation_)
            : base(demDITemp_, demCITemp_, adapterInformation_)
        {
        }

        #region 0601

        /// <summary>
        /// get display(CRT/DFP) TroubleShoot Info
        /// </summary>
        /// <param name="demAdapterIndex_">index of adapter defined by DEM </param>
        /// <param name="displayIndex_">index of display,begin with 0</param>
        /// <param name="troubleShootStruct_">struct of settings</param>
        /// <returns>indicates if operation finish successfully</returns>
        public int GetDeviceTroubleShootInfo(int demAdapterIndex_, int displayIndex_, ref DeviceTroubleShootInfoStruct troubleShootStruct_)
        {
            int result = 0;
            try
            {
                Gdi32APIDI.DISPLAYGETDEVICECONFIG deviceConfig = new Gdi32APIDI.DISPLAYGETDEVICECONFIG();
                // The size field is set to the marshaled struct size before the query, as each DI
                // struct in this class is.
                deviceConfig.ulSize = (uint)Marshal.SizeOf(deviceConfig);

                result = DemDI.DIGetDisplayDeviceConfig(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref deviceConfig);
                // On a non-zero result, troubleShootStruct_ is left as the caller passed it, and
                // the code is returned.
                if (result == 0)
                {
                    // All four flags are cleared first, so a display without the extended
                    // capability reports every flag false instead of keeping the caller's values.
                    troubleShootStruct_.Force720Enabled = false;
                    troubleShootStruct_.Force1080Enabled = false;
                    troubleShootStruct_.Force720 = false;
                    troubleShootStruct_.Force1080 = false;

                    // The capability and override bits are examined only when the
                    // DISPLAY_GETDEVICECONFIG_1 flag is present in ulDeviceConfigCapEx.
                    if ((deviceConfig.ulDeviceConfigCapEx & (uint)Gdi32APIDI.DeviceConfigCapEx.DISPLAY_GETDEVICECONFIG_1) == (uint)Gdi32APIDI.DeviceConfigCapEx.DISPLAY_GETDEVICECONFIG_1)
                    {
                        // Force720Enabled follows the capability bit, and Force720 is set only
                        // when the override bit is also on, so Force720 true implies
                        // Force720Enabled true. Example: capability bit set and override bit clear
                        // gives Enabled true and Force720 false.
                        if ((deviceConfig.ulDeviceConfigCap & (uint)Gdi32APIDI.EDIDOverRide.FORCE720P) == (uint)Gdi32APIDI.EDIDOverRide.FORCE720P)
                        {
                            troubleShootStruct_.Force720Enabled = true;
                            if ((deviceConfig.ulOverrideDeviceData & (uint)Gdi32APIDI.EDIDOverRide.FORCE720P) == (uint)Gdi32APIDI.EDIDOverRide.FORCE720P)
                            {
                                troubleShootStruct_.Force720 = true;
                            }
                        }
                        // The 1080i check mirrors the 720p one, using the FORCE1080I bit in both
                        // words.
                        if ((deviceConfig.ulDeviceConfigCap & (uint)Gdi32APIDI.EDIDOverRide.FORCE1080I) == (uint)Gdi32APIDI.EDIDOverRide.FORCE1080I)
                        {
                            troubleShootStruct_.Force1080Enabled = true;
                            if ((deviceConfig.ulOverrideDeviceData & (uint)Gdi32APIDI.EDIDOverRide.FORCE1080I) == (uint)Gdi32APIDI.EDIDOverRide.FORCE1080I)
                            {
                                troubleShootStruct_.Force1080 = true;
                            }
                        }
                    }
                }

            }
            catch (System.Exception except)
            {
                throw new System.Exception(except.Message);
            }
            return result;
        }

        /// <summary>
        /// set display(CRT/DFP) TroubleShoot Info
        /// </summary>
        /// <param name="demAdapterIndex_">index of adapter defined by DEM </param>
        /// <param name="displayIndex_">index of display,begin with 0</param>
        /// <param name="troubleShootInfo_">struct of settings</param>
        /// <returns>indicates if operation finish successfully</returns>
        public int SetDeviceTroubleShootInfo(int demAdapterIndex_, int displayIndex_, DeviceTroubleShootInfoStruct troubleShootInfo_)
        {
            int result = 0;
            try
            {
                Gdi32APIDI.DISPLAYGETDEVICECONFIG oldDeviceConfig = new Gdi32APIDI.DISPLAYGETDEVICECONFIG();
                oldDeviceConfig.ulSize = (uint)Marshal.SizeOf(oldDeviceConfig);
                // The current config is read first, so override bits other than the two handled
                // here keep their values when the word is written back.
                result = DemDI.DIGetDisplayDeviceConfig(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref oldDeviceConfig);

                if (result == 0)
                {
                    // The bits are set or cleared without checking ulDeviceConfigCap or the
                    // extended-capability flag.
                    if (troubleShootInfo_.Force720)
                    {
                        oldDeviceConfig.ulOverrideDeviceData |= (uint)Gdi32APIDI.EDIDOverRide.FORCE720P;
                    }
                    else
                    {
                        // Clearing ANDs with the complement, so only that bit changes. For
                        // example, a word 0b0110 with mask 0b0010 becomes 0b0100.
                        oldDeviceConfig.ulOverrideDeviceData &= ~((uint)Gdi32APIDI.EDIDOverRide.FORCE720P);
                    }

                    if (troubleShootInfo_.Force1080)
                    {
                        oldDeviceConfig.ulOverrideDeviceData |= (uint)Gdi32APIDI.EDIDOverRide.FORCE1080I;
                    }
                    else
                    {
                        oldDeviceConfig.ulOverrideDeviceData &= ~((uint)Gdi32APIDI.EDIDOverRide.FORCE1080I);
                    }

                    // The set struct is separate from the get struct; only the merged override
                    // word and the troubleshooting option are copied into it.
                    Gdi32APIDI.DISPLAYSETDEVICECONFIG deviceConfig = new Gdi32APIDI.DISPLAYSETDEVICECONFIG();
                    deviceConfig.ulSize = (uint)Marshal.SizeOf(deviceConfig);
                    deviceConfig.ulDeviceData = oldDeviceConfig.ulOverrideDeviceData;
                    deviceConfig.ulDeviceConfigOption = (uint)Gdi32APIDI.EDeviceSettingsOptionDefine.DISPLAY_TROUBLESHOOTING_SETTINGS;

                    // The write happens only after a successful read; if the read fails, its code
                    // is returned and nothing is written.
                    result = DemDI.DISetDisplayDeviceConfig(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref deviceConfig);
                }

            }
            catch (System.Exception except)
            {
                throw new System.Exception(except.Message);
            }
            return result;
        }

        /// <summary>
        /// get display(CRT/DFP) TroubleShoot Info
        /// </summary>
        /// <param name="demAdapterIndex_">index of adapter defined by DEM </param>
        /// <param name="displayIndex_">index of display,begin with 0</param>
        /// <param name="troubleShootStruct_">struct of settings</param>
        /// <returns>indicates if operation finish successfully</returns>
        public int GetDeviceTroubleShootInfo(int demAdapterIndex_, int displayIndex_, ref ForceModeInfoStruct troubleShootStruct_)
        {
            int result = 0;
            // The output is reset first, so every Supported and Enabled flag is false when the
            // read fails or the extended flag is missing.
            troubleShootStruct_ = new ForceModeInfoStruct();
            try
            {
                Gdi32APIDI.DISPLAYGETDEVICECONFIG deviceConfig = new Gdi32APIDI.DISPLAYGETDEVICECONFIG();
                deviceConfig.ulSize = (uint)Marshal.SizeOf(deviceConfig);

                result = DemDI.DIGetDisplayDeviceConfig(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref deviceConfig);
                if (result == 0)
                {
                    if ((deviceConfig.ulDeviceConfigCapEx & (uint)Gdi32APIDI.DeviceConfigCapEx.DISPLAY_GETDEVICECONFIG_1) == (uint)Gdi32APIDI.DeviceConfigCapEx.DISPLAY_GETDEVICECONFIG_1)
                    {
                        // Each call passes the capability word and the override word masked to one
                        // mode's bit. In this overload Enabled reflects the override bit alone and
                        // is not gated by the support bit, unlike the DeviceTroubleShootInfoStruct
                        // overload.
                        GetOneForceModeInfo(ref troubleShootStruct_.Force720p.Supported, ref troubleShootStruct_.Force720p.Enabled, (deviceConfig.ulDeviceConfigCap & (uint)Gdi32APIDI.EDIDOverRide.FORCE720P), (deviceConfig.ulOverrideDeviceData & (uint)Gdi32APIDI.EDIDOverRide.FORCE720P));
                        GetOneForceModeInfo(ref troubleShootStruct_.Force1080i.Supported, ref troubleShootStruct_.Force1080i.Enabled, (deviceConfig.ulDeviceConfigCap & (uint)Gdi32APIDI.EDIDOverRide.FORCE1080I), (deviceConfig.ulOverrideDeviceData & (uint)Gdi32APIDI.EDIDOverRide.FORCE1080I));
                        GetOneForceModeInfo(ref troubleShootStruct_.Force1080p.Supported, ref troubleShootStruct_.Force1080p.Enabled, (deviceConfig.ulDeviceConfigCap & (uint)Gdi32APIDI.EDIDOverRide.FORCE1080P), (deviceConfig.ulOverrideDeviceData & (uint)Gdi32APIDI.EDIDOverRide.FORCE1080P));
                    }
                }
            }
            catch (System.Exception except)
            {
                throw new System.Exception(except.Message);
            }
            return result;
        }

        /// <summary>
        /// set display(CRT/DFP) TroubleShoot Info
        /// </summary>
        /// <param name="demAdapterIndex_">index of adapter defined by DEM </param>
        /// <param name="displayIndex_">index of display,begin with 0</param>
        /// <param name="troubleShootInfo_">struct of settings</param>
        /// <returns>indicates if operation finish successfully</returns>
        public int SetDeviceTroubleShootInfo(int demAdapterIndex_, int displayIndex_, ForceModeInfoStruct troubleShootInfo_)
        {
            int result = 0;
            try
            {
                Gdi32APIDI.DISPLAYGETDEVICECONFIG oldDeviceConfig = new Gdi32APIDI.DISPLAYGETDEVICECONFIG();
                oldDeviceConfig.ulSize = (uint)Marshal.SizeOf(oldDeviceConfig);
                // The same read-modify-write as the other setter, here covering three modes
                // including 1080p.
                result = DemDI.DIGetDisplayDeviceConfig(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref oldDeviceConfig);

                if (0 == result)
                {
                    // Each call changes only its own mode's bit in the override word, so the three
                    // calls can run in any order.
                    SetOneOverrideDeviceData(ref oldDeviceConfig.ulOverrideDeviceData, troubleShootInfo_.Force720p.Enabled, (uint)Gdi32APIDI.EDIDOverRide.FORCE720P);
                    SetOneOverrideDeviceData(ref oldDeviceConfig.ulOverrideDeviceData, troubleShootInfo_.Force1080i.Enabled, (uint)Gdi32APIDI.EDIDOverRide.FORCE1080I);
                    SetOneOverrideDeviceData(ref oldDeviceConfig.ulOverrideDeviceData, troubleShootInfo_.Force1080p.Enabled, (uint)Gdi32APIDI.EDIDOverRide.FORCE1080P);

                    Gdi32APIDI.DISPLAYSETDEVICECONFIG deviceConfig = new Gdi32APIDI.DISPLAYSETDEVICECONFIG();
                    deviceConfig.ulSize = (uint)Marshal.SizeOf(deviceConfig);
                    deviceConfig.ulDeviceData = oldDeviceConfig.ulOverrideDeviceData;
                    deviceConfig.ulDeviceConfigOption = (uint)Gdi32APIDI.EDeviceSettingsOptionDefine.DISPLAY_TROUBLESHOOTING_SETTINGS;

                    result = DemDI.DISetDisplayDeviceConfig(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref deviceConfig);
                }
            }
            catch (System.Exception except)
            {
                throw new System.Exception(except.Message);
            }
            return result;
        }
        /// <summary>
        /// The inputs are already masked, so a value greater than zero means the bit was set.
        /// </summary>
        private void GetOneForceModeInfo(ref bool support_, ref bool enabled_, uint supportBit_, uint enabledBit_)
        {
            support_ = (supportBit_ > 0);
            enabled_ = (enabledBit_ > 0);
        }

        /// <summary>
        /// Sets or clears the bits of enabledBit_ in the word and leaves all other bits unchanged.
        /// </summary>
        private void SetOneOverrideDeviceData(ref uint overrideData_, bool enabled_, uint enabledBit_)
        {
            if (enabled_)
            {
                overrideData_ |= enabledBit_;
            }
            else
            {
                overrideData_ &= ~enabledBit_;
            }
        }

        /// <summary>
        /// Get whether display supports user-defined/customized mode mode
        /// </summary>
        /// <param name="demAdapterIndex_">index of adapter defined by DEM </param>
        /// <param name="displayIndex_">index of display,begin with 0</param>
        /// <param name="customizedModeSupport_">customized mode support flag</param>
        /// <returns>indicates if operation finish successfully</returns>
        public int GetCustomizedModeSupport(int demAdapterIndex_, int displayIndex_, ref bool customizedModeSupport_)
        {
            int result = 0;
            try
            {

                Gdi32APIDI.DISPLAYCAPS displayCaps = new Gdi32APIDI.DISPLAYCAPS();
                displayCaps.ulSize = (uint)Marshal.SizeOf(displayCaps);

                // customizedModeSupport_ is written only on success; on failure the caller's value
                // stays and the DI code is returned.
                result = DemDI.DIGetDisplayCaps(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref displayCaps);

                if (0 == result)
                {
                    // The flag is true when the DISPLAY_SUPPORT_CUSTOM_MODE bit is set in the
                    // extended caps.
                    customizedModeSupport_ = ((displayCaps.ulExtendedCaps & (uint)Gdi32APIDI.Display_Caps_Extended.DISPLAY_SUPPORT_CUSTOM_MODE) > 0);
                }

            }
            catch (System.Exception except)
            {
                throw new System.Exception(except.Message);
            }

            return result;
        }

        /// <summary>
        /// Get user-defined/customized mode list
        /// </summary>
        /// <param name="demAdapterIndex_">index of adapter defined by DEM </param>
        /// <param name="displayIndex_">index of display,begin with 0</param>
        /// <param name="customizedMode_">custmoized mode list</param>
        /// <returns>indicates if operation finish successfully</returns>
        public int GetDisplayCustomizedMode(int demAdapterIndex_, int displayIndex_, out DisplayCustomizedModeStruct[] customizedMode_)
        {
            int result = 0;
            // The out parameter is null only if an exception is thrown; otherwise an array,
            // possibly empty, is produced.
            customizedMode_ = null;
            try
            {

                List<Gdi32APIDI.DISPLAYCUSTOMIZEDMODE> displayCustomizedModeList = new List<Gdi32APIDI.DISPLAYCUSTOMIZEDMODE>();
                Gdi32APIDI.DISPLAYCUSTOMIZEDMODE SingleDisplayCustomizedMode;
                int modeIndex = 0;

                // Modes are enumerated from index 0 upward, stopping at the first non-zero result,
                // so the loop ends holding a failure code. Example: with two modes, indices 0 and
                // 1 succeed, index 2 fails, and modeIndex is 2.
                while (0 == result)
                {
                    SingleDisplayCustomizedMode = new Gdi32APIDI.DISPLAYCUSTOMIZEDMODE();
                    SingleDisplayCustomizedMode.ulSize = (uint)Marshal.SizeOf(SingleDisplayCustomizedMode);

                    // A fresh struct with its size set is used for each index, so fields from an
                    // earlier mode don't carry over.
                    result = DemDI.DIGetDisplayCustomizedMode(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, modeIndex, ref SingleDisplayCustomizedMode);

                    if (0 == result)
                    {
                        displayCustomizedModeList.Add(SingleDisplayCustomizedMode);
                        modeIndex++;
                    }
                }

                // When at least one mode was read, the failure that ended the loop is replaced by
                // 0. When none was read, the code from index 0 is returned together with an empty
                // array.
                if (0 < modeIndex)
                {
                    result = 0;
                }

                // The array is sized to the number of modes read and is zero-length when there are
                // none.
                customizedMode_ = new DisplayCustomizedModeStruct[modeIndex];

                // modeIndex is reused as the write position while copying the list into the
                // caller's structs.
                modeIndex = 0;
                foreach (Gdi32APIDI.DISPLAYCUSTOMIZEDMODE listedCustomizedMode in displayCustomizedModeList)
                {
                    customizedMode_[modeIndex].BaseModeHeight = listedCustomizedMode.ulBaseModeHeight;
                    customizedMode_[modeIndex].BaseModeWidth = listedCustomizedMode.ulBaseModeWidth;
                    customizedMode_[modeIndex].ModeHeight = listedCustomizedMode.ulModeHeight;
                    customizedMode_[modeIndex].ModeWidth = listedCustomizedMode.ulModeWidth;
                    customizedMode_[modeIndex].RefreshRate = listedCustomizedMode.ulRefreshRate;
                    customizedMode_[modeIndex].ModeFlag = listedCustomizedMode.ulFlags;
                    modeIndex++;
                }

            }
            catch (System.Exception except)
            {
                throw new System.Exception(except.Message);
            }
            return result;
        }

        /// <summary>
        /// Add a user-defined/customized mode, will succeed only if mode has been succesfully validated previously
        /// </summary>
        /// <param name="demAdapterIndex_">index of adapter defined by DEM </param>
        /// <param name="displayIndex_">index of display,begin with 0</param>
        /// <param name="customizedModeInput_">custmoized mode struct</param>
        /// <returns>indicates if operation finish successfully</returns>
        public int AddDisplayCustomizedMode(int demAdapterIndex_, int displayIndex_, DisplayCustomizedModeStruct customizedModeInput_)
        {
            int result = 0;
            try
            {

                // The caller's struct is copied field by field into the DI struct;
                // ValidDisplayCustomizedMode builds the same struct in the same way.
                Gdi32APIDI.DISPLAYCUSTOMIZEDMODE displayCustomizedMode = new Gdi32APIDI.DISPLAYCUSTOMIZEDMODE();
                displayCustomizedMode.ulSize = (uint)Marshal.SizeOf(displayCustomizedMode);

                displayCustomizedMode.ulFlags = customizedModeInput_.ModeFlag;
                displayCustomizedMode.ulModeHeight = customizedModeInput_.ModeHeight;
                displayCustomizedMode.ulModeWidth = customizedModeInput_.ModeWidth;
                displayCustomizedMode.ulBaseModeHeight = customizedModeInput_.BaseModeHeight;
                displayCustomizedMode.ulBaseModeWidth = customizedModeInput_.BaseModeWidth;
                displayCustomizedMode.ulRefreshRate = customizedModeInput_.RefreshRate;

                // The DI result code is returned unchanged, and nothing is written back to the
                // caller.
                result = DemDI.DIAddDisplayCustomizedMode(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, displayCustomizedMode);
            }
            catch (System.Exception except)
            {
                throw new System.Exception(except.Message);
            }
            return result;
        }

        /// <summary>
        /// Validate a user-defined/customized mode, can be restricted by monitor constraints, so validation before adding the mode is required
        /// </summary>
        /// <param name="demAdapterIndex_">index of adapter defined by DEM </param>
        /// <param name="displayIndex_">index of display,begin with 0</param>
        /// <param name="customizedModeInput_">custmoized mode struct</param>
        /// <returns>indicates if operation finish successfully</returns>
        public int ValidDisplayCustomizedMode(int demAdapterIndex_, int displayIndex_, DisplayCustomizedModeStruct customizedModeInput_)
        {
            int result = 0;
            try
            {

                Gdi32APIDI.DISPLAYCUSTOMIZEDMODE displayCustomizedMode = new Gdi32APIDI.DISPLAYCUSTOMIZEDMODE();
                displayCustomizedMode.ulSize = (uint)Marshal.SizeOf(displayCustomizedMode);

                displayCustomizedMode.ulFlags = customizedModeInput_.ModeFlag;
                displayCustomizedMode.ulModeHeight = customizedModeInput_.ModeHeight;
                displayCustomizedMode.ulModeWidth = customizedModeInput_.ModeWidth;
                displayCustomizedMode.ulBaseModeHeight = customizedModeInput_.BaseModeHeight;
                displayCustomizedMode.ulBaseModeWidth = customizedModeInput_.BaseModeWidth;
                displayCustomizedMode.ulRefreshRate = customizedModeInput_.RefreshRate;

                // Validation produces no data; the outcome is carried only by the returned code.
                result = DemDI.DIValidateDisplayCustomizedMode(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, displayCustomizedMode);

            }
            catch (System.Exception except)
            {
                throw new System.Exception(except.Message);
            }
            return result;
        }

        /// <summary>
        /// Delete a user-defined/customized mode, if the mode exists
        /// </summary>
        /// <param name="demAdapterIndex_">index of adapter defined by DEM </param>
        /// <param name="displayIndex_">index of display,begin with 0</param>
        /// <param name="modeIndexNumber_">index of custmoized mode</param>
        /// <returns>indicates if operation finish successfully</returns>
        public int DeleteDisplayCustomizedMode(int demAdapterIndex_, int displayIndex_, int modeIndexNumber_)
        {
            int result = 0;
            try
            {

                // No struct is built here: the adapter's device name, the display index and the
                // mode index go straight to the DI layer.
                result = DemDI.DIDeleteDisplayCustomizedMode(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, modeIndexNumber_);

            }
            catch (System.Exception except)
            {
                throw new System.Exception(except.Message);
            }
            return result;
        }

        /// <summary>
        /// Get XDTV mode list
        /// </summary>
        /// <param name="demAdapterIndex_">index of adapter defined by DEM </param>
        /// <param name="displayIndex_">index of display,begin with 0</param>
        /// <param name="modeList_">customized mode struct</param>
        /// <returns>indicates if operation finish successfully</returns>
        public int GetXDTVModeListInfo(int demAdapterIndex_, int displayIndex_, out DisplayXDTVModeDataStruct[] modeList_)
        {
            // modeList_ stays null when the DI call fails, which separates that case from an empty
            // list.
            modeList_ = null;
            int result = 0;

            try
            {
                Gdi32APIDI.DI_DISPLAYSUPPORTEDXDTVMODES_TMP SupportedXDTVModes;

                SupportedXDTVModes = new Gdi32APIDI.DI_DISPLAYSUPPORTEDXDTVMODES_TMP();
                SupportedXDTVModes.ulSize = (uint)Marshal.SizeOf(SupportedXDTVModes);
                // The mode array is allocated with 80 entries before the call; at eight entries
                // per mode, it has room for ten modes.
                SupportedXDTVModes.sModes = new uint[80];

                result = DemDI.DIGetXDTVMode(AdapterInformation.GetDeviceName(demAdapterIndex_), displayIndex_, ref SupportedXDTVModes);

                if (0 == result)
                {
                    // The temporary list is sized from the mode count the driver reported.
                    DisplayXDTVModeDataStruct[] tempModeList = new DisplayXDTVModeDataStruct[SupportedXDTVModes.ulNumOfXDTVModes];

                    int outListIndex = 0;
                    //search all supported modes
                    for (int iMode = 0; iMode < (int)SupportedXDTVModes.ulNumOfXDTVModes; iMode++)
                    {
                        // Mode i starts at sModes[i * 8]: the scan mode is at offset 0, and the
                        // other fields use offsets from EXDTVMode_INFO_OFFSET. For example, mode
                        // 2's scan mode is sModes[16].
                        tempModeList[outListIndex].ScanMode = (int)SupportedXDTVModes.sModes[iMode * 8];
                        tempModeList[outListIndex].XRes = (int)SupportedXDTVModes.sModes[iMode * 8 + (int)EXDTVMode_INFO_OFFSET.XResolutionIndex];
                        tempModeList[outListIndex].YRes = (int)SupportedXDTVModes.sModes[iMode * 8 + (int)EXDTVMode_INFO_OFFSET.YResolutionIndex];
                        tempModeList[outListIndex].RefreshRate = (int)SupportedXDTVModes.sModes[iMode * 8 + (int)EXDTVMode_INFO_OFFSET.RefreshRateIndex];

                        outListIndex++;
                    }

                    // outListIndex rises once per loop pass, so it equals the reported count, and
                    // the copy has the same length as the temporary list.
                    modeList_ = new DisplayXDTVModeDataStruct[outListIndex];
                    Array.Copy(tempModeList, 0, modeList_, 0, outListIndex);
                }
            }
            catch (System.Exception except)
            {
                throw new System.Exception(except.Message);
            }
            return result;
        }
        #endregion

    }
}
