using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Management;

using Microsoft.Win32;
using PRIRETIA.ACE.DEM.Foundation;
using PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared;

namespace PRIRETIA.ACE.DEM.OS
{
    /// <summary>
    /// Keeps a snapshot of the display devices that have a matching WMI video controller. Adapter
    /// indexes used by the public methods are positions in that snapshot, so they are only valid
    /// until the next RefreshAdapterInfo call.
    /// </summary>
    public class OSAdapterInfo_0602 : IDEMOSAdapterInfo_0602, IDEMI
    {
        /// <summary>
        /// PRIRETIA vendor id type.
        /// </summary>
        public const Int32 PRIRETIAVendorID = 0x1002;

        /// <summary>
        /// Maximmum number of adapters.
        /// </summary>
        public const Int32 MAX_ADAPTER_COUNT = 32;

        /// <summary>
        /// Error indicator if Adapter driver index cannot be found.
        /// </summary>
        internal const Int32 DRIVER_INDEX_ERROR = -1;

        /// <summary>
        /// Error indicator if display device name cannot be found.
        /// </summary>
        internal const Int32 DISPLAY_DEVICE_NAME_ERROR = -2;

        /// <summary>
        /// Error indicator if adapter name cannot be found.
        /// </summary>
        internal const Int32 ASPECT_NAME_ERROR = -3;

        /// <summary>
        /// Error indicator if treenode cannot be found.
        /// </summary>
        internal const Int32 TREE_NODE_ERROR = -4;

        /// <summary>
        /// Error indicator if hdc is null.
        /// </summary>
        internal const Int32 HDC_null_ERROR = -5;

        /// <summary>
        /// Count of adapters available.
        /// </summary>
        private Int32 _AdapterCount;

        /// <summary>
        /// Array list used to store adapter info.
        /// </summary>
        private OSAdapterInfoDataStruct[] _OSAdapterInfoData;

        //Used for adapter lookups
        private List<ManagementObject> videoArray = new List<ManagementObject>();

        /// <summary>
        /// The WDM interface provider constructor.
        /// </summary>
        public OSAdapterInfo_0602()
        {
        }

        #region IDEMOSAdapterInfo_0602 Members

        /// <summary>
        /// Query system and read adapter about each device.
        /// </summary>
        public void RefreshAdapterInfo()
        {
            // Reset every cached field first so that a failure partway through leaves an empty
            // cache instead of a mix of old and new entries.
            this._AdapterCount = 0;
            this.videoArray = new List<ManagementObject>();
            this._OSAdapterInfoData = null;

            // Order matters: EnumerateDisplayDevices matches against videoArray, and
            // GenerateOneOSAdapterInformationData reads the entries that EnumerateDisplayDevices
            // built.
            try
            {   
                //Get the list of video controllers
                this.InitVideoControllers(ref this.videoArray);

                //Get the device name etc for each available display
                this._AdapterCount = this.EnumerateDisplayDevices();

                //Populate the adapter info for each display device
                for (Int32 i = 0; i < this._AdapterCount; i++)
                {
                    //No return value. In case of failures, the _OSAdapterInfoData will be not
                    //updated for each failure entry.
                    this.GenerateOneOSAdapterInformationData(i);
                }
            }
            catch (Exception e)
            {
                // Rethrowing with only the message drops the original exception type and stack
                // trace.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Return count of adapters.
        /// </summary>
        /// <returns>Count of all adapters.</returns>
        public Int32 GetAdapterCount()
        {
            return this._AdapterCount;
        }

        /// <summary>
        /// Get all info about event Adapters.
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter index, between 0 and GetAdapterCount()</param>
        /// <param name="oneOSAdapterInfoData_">Adapter information that needs to be returned.</param>
        /// <returns>Status code.</returns>
        public Int32 GetOSAdapterInfo(Int32 demAdapterIndex_, ref OSAdapterInfoDataStruct oneOSAdapterInfoData_)
        {
            Int32 status_ = 0;

            try
            {
                //Get the relevant info from the cache
                oneOSAdapterInfoData_ = this._OSAdapterInfoData[demAdapterIndex_];
            }
            catch (Exception ex)
            {
                // This status is never returned, because the exception is rethrown; callers see an
                // exception, not DRIVER_INDEX_ERROR.
                status_ = DRIVER_INDEX_ERROR;
                throw new Exception(ex.Message);
            }
            return status_;
        }

        /// <summary>
        /// Query system to check whether this particular adaptored is active.
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter index, between 0 and GetAdapterCount()</param>
        /// <returns>true if adapter is active false otherwise.</returns>
        public Boolean GetActive(Int32 demAdapterIndex_)
        {
            Int32 devNum_ = 0;
            Boolean isActive_ = false;

            try
            {
                // An index outside 0.._AdapterCount-1 reports inactive instead of throwing.
                if ((demAdapterIndex_ >= 0) && (demAdapterIndex_ < this._AdapterCount))
                {
                    String dispDevName_ = this._OSAdapterInfoData[demAdapterIndex_].DispDeviceName;
                    User32API.DISPLAY_DEVICE displayDevice_ = new User32API.DISPLAY_DEVICE();
                    displayDevice_.cb = Marshal.SizeOf(displayDevice_);

                    // Enumeration walks device numbers from 0 until EnumDisplayDevices returns
                    // false; the cached name is matched against the live device list, so the
                    // result reflects the current desktop state.
                    while (User32API.EnumDisplayDevices(null, devNum_, ref displayDevice_, 0))
                    {
                        if (displayDevice_.DeviceName.Equals(dispDevName_))
                        {
                            if ((displayDevice_.StateFlags & User32API.DISPLAY_DEVICE_ATTACHED_TO_DESKTOP) >= 1)
                            {
                                isActive_ = true;
                                break;
                            }
                        }
                        devNum_++;
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            return isActive_;
        }

        /// <summary>
        /// Query system to check whether this particular adaptored is active.
        /// </summary>
        /// <param name="deviceName_">Device Name</param>
        /// <returns>true if adapter is active false otherwise.</returns>
        public Boolean GetActive(String deviceName_)
        {
            Int32 devNum_ = 0;
            Boolean isActive_ = false;

            try
            {
                User32API.DISPLAY_DEVICE displayDevice_ = new User32API.DISPLAY_DEVICE();
                displayDevice_.cb = Marshal.SizeOf(displayDevice_);

                while (User32API.EnumDisplayDevices(null, devNum_, ref displayDevice_, 0))
                {
                    if (displayDevice_.DeviceName.Equals(deviceName_))
                    {
                        if ((displayDevice_.StateFlags & User32API.DISPLAY_DEVICE_ATTACHED_TO_DESKTOP) >= 1)
                        {
                            isActive_ = true;
                            break;
                        }
                    }
                    devNum_++;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            return isActive_;
        }

        /// <summary>
        /// Get primary adapter index.
        /// </summary>
        /// <returns>Adapter index</returns>
        public Int32 GetPrimary()
        {
            Int32 devNum_ = 0;
            // Stays -1 when no attached primary device is found or when the primary has no entry
            // in the cache.
            Int32 primaryAdapterIndex_ = -1; // Error

            try
            {
                User32API.DISPLAY_DEVICE displayDevice_ = new User32API.DISPLAY_DEVICE();
                displayDevice_.cb = Marshal.SizeOf(displayDevice_);

                while (User32API.EnumDisplayDevices(null, devNum_, ref displayDevice_, 0))
                {
                    // There is no break, so if several devices carry the primary flag the last one
                    // enumerated wins.
                    if ((displayDevice_.StateFlags & User32API.DISPLAY_DEVICE_ATTACHED_TO_DESKTOP) >= 1)
                    {
                        if ((displayDevice_.StateFlags & User32API.DISPLAY_DEVICE_PRIMARY_DEVICE) >= 1)
                        {
                            primaryAdapterIndex_ = this.GetDEMAdapterIndex(displayDevice_.DeviceName);
                        }
                    }
                    devNum_++;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            return primaryAdapterIndex_;
        }

        /// <summary>
        /// This function allows the KMD to identify set as primary is active.
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter index.</param>
        /// <returns>True if valid If adapter is attached, false otherwise .</returns>
        public Boolean IsSetToPrimaryAvailable(Int32 demAdapterIndex_)
        {
            Int32 devNum_ = 0;
            Boolean primaryPossible_ = false;

            try
            {
                User32API.DISPLAY_DEVICE displayDevice_ = new User32API.DISPLAY_DEVICE();
                displayDevice_.cb = Marshal.SizeOf(displayDevice_);

                while (User32API.EnumDisplayDevices(null, devNum_, ref displayDevice_, 0))
                {
                    // GetDEMAdapterIndex returns -1 for devices that are not cached, so a
                    // demAdapterIndex of -1 matches the first uncached device.
                    if (demAdapterIndex_ == this.GetDEMAdapterIndex(displayDevice_.DeviceName))
                    {
                        // Flag 0x20 is tested directly here instead of through a named User32API
                        // constant; when it is set the device is reported as unavailable for
                        // set-as-primary.
                        if ((displayDevice_.StateFlags & 0x20) >= 1)
                        {
                            primaryPossible_ = false;
                            break;
                        }
                        else
                        {
                            primaryPossible_ = true;
                            break;
                        }
                    }
                    devNum_++;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            // Returns false when no enumerated device maps to the given index.
            return primaryPossible_;
        }

        /// <summary>
        /// Set primary adapter.
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter index, between 0 and GetAdapterCount()</param>
        /// <returns>true for success fail otherwise.</returns>
        public Boolean SetPrimary(Int32 demAdapterIndex_)
        {
            Boolean success_ = false;
            try
            {
                if ((demAdapterIndex_ >= 0) && (demAdapterIndex_ < this._AdapterCount))
                {
                    String devName_ = this._OSAdapterInfoData[demAdapterIndex_].DispDeviceName;
                    Int32 currentPrimaryAdapterIndex_ = this.GetPrimary();
                    // GetPrimary returns -1 when no adapter is primary; there is no name then.
                    String currentPrimaryAdapterName_ = (currentPrimaryAdapterIndex_ >= 0) ? this._OSAdapterInfoData[currentPrimaryAdapterIndex_].DispDeviceName : null;

                    if (demAdapterIndex_ != currentPrimaryAdapterIndex_) //If not already Primary.
                    {
                        success_ = true;
                        if (this.GetActive(demAdapterIndex_) == false)
                        {
                            success_ = this.AttachDisplay(devName_);
                        }

                        // A display that could not be attached is not made primary.
                        if (success_)
                        {
                            success_ = this.SetPrimaryDevice(devName_);
                        }
                    }
                    else //If already primary.
                    {
                        success_ = true;
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            return success_;
        }

        /// <summary>
        /// Check whether this card is primary device
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter index, between 0 and GetAdapterCount()</param>
        /// <returns>true or false</returns>
        public Boolean IsPrimary(Int32 demAdapterIndex_)
        {
            // An index of -1 compares equal when GetPrimary finds no primary, so IsPrimary(-1) can
            // return true.
            if (demAdapterIndex_ == this.GetPrimary())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Enable/disable an secondary adapter.
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter index, between 0 and GetAdapterCount()</param>
        /// <param name="adapterStatus_">Required status</param>
        /// <returns>true if status enforced false otherwise.</returns>
        public Boolean SetActive(Int32 demAdapterIndex_, Boolean adapterStatus_)
        {
            Boolean success_ = false;
            try
            {
                if ((demAdapterIndex_ >= 0) && (demAdapterIndex_ < this._AdapterCount))
                {
                    String devName_ = this._OSAdapterInfoData[demAdapterIndex_].DispDeviceName;

                    // true attaches the display, false detaches it; both helpers leave the primary
                    // display alone.
                    if (adapterStatus_)
                    {
                        success_ = this.AttachSecondaryDisplay(devName_);
                    }
                    else
                    {
                        success_ = this.DetachSecondaryDisplay(devName_);
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            return success_;
        }

        /// <summary>
        /// Get adapter name of a particular device
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter index, between 0 and GetAdapterCount()</param>
        /// <returns></returns>
        public String GetAdapterName(Int32 demAdapterIndex_)
        {
            try
            {
                if ((demAdapterIndex_ >= 0) && (demAdapterIndex_ < this._AdapterCount))
                {
                    return this._OSAdapterInfoData[demAdapterIndex_].AdapterName;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            // Also returned for an index out of range, not only when no name was read.
            return null;
        }

        /// <summary>
        /// To Enumerate all OS modes before display manager start up.
        /// </summary>
        public void EnumAllOSMode()
        {
            DemShare demshare = new DemShare();
            demshare.EnumAllOSMode();
        }

        /// <summary>
        /// This function checks if the adapter is from PRIRETIA 
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter index, between 0 and GetAdapterCount()</param>
        /// <returns>true if it is an PRIRETIA adapter , false otherwise.</returns>
        public Boolean IsPRIRETIAAdapter(Int32 demAdapterIndex_)
        {
            Boolean isPRIRETIAAdapter = false;

            try
            {
                if ((demAdapterIndex_ >= 0) && (demAdapterIndex_ < this._AdapterCount))
                {
                    isPRIRETIAAdapter = this.IsPRIRETIADevice(this._OSAdapterInfoData[demAdapterIndex_].PNPDeviceID);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            return isPRIRETIAAdapter;
        }

        /// <summary>
        /// Gets the hardware acceleration level from registry
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter index, between 0 and GetAdapterCount()</param>
        /// <returns>values 1 to 5 </returns>
        public Int32 GetAccelerationLevel(Int32 demAdapterIndex_)
        {
            Int32 accelerationLevel = 0;
            try
            {
                if ((demAdapterIndex_ >= 0) && (demAdapterIndex_ < this._AdapterCount))
                {
                    String deviceRootKeyPath = this._OSAdapterInfoData[demAdapterIndex_].DeviceIDPath;

                    if (deviceRootKeyPath != null)
                    {
                        // DeviceKey comes back as a kernel path such as
                        // \Registry\Machine\SYSTEM\...; removing the prefix leaves a path relative
                        // to HKEY_LOCAL_MACHINE.
                        deviceRootKeyPath = deviceRootKeyPath.Replace("\\Registry\\Machine\\", "");
                        String key = @"Acceleration.Level";

                        using (RegistryKey deviceKey = Registry.LocalMachine.OpenSubKey(deviceRootKeyPath))
                        {
                            if (deviceKey != null)
                            {
                                // The cast throws when the value is missing or is not a DWORD; the
                                // empty catch below then turns that into a return of 0.
                                accelerationLevel = (Int32)deviceKey.GetValue(key);
                            }
                        }
                    }
                }
            }
            catch
            {
                //No Exception in this API as this is not used by Display Manager now.
            }
            // 0 means the level could not be read or the index is out of range.
            return accelerationLevel;
        }

        /// <summary>
        /// To cleanup display settings in end.
        /// </summary>
        public void CleanUnattachedDevicesModeInRegistery()
        {
            DemShare demshare = new DemShare();
            demshare.CleanAllFailedAttachedDevices();
        }
        #endregion 

        /// <summary>
        /// Get DispDeviceName string on one particular adapter
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter index, between 0 and GetAdapterCount()</param>
        /// <returns></returns>
        internal string GetDeviceName(Int32 demAdapterIndex_)
        {
            String deviceName = null;
            try
            {
                if ((demAdapterIndex_ >= 0) && (demAdapterIndex_ < this._AdapterCount))
                {
                   deviceName = this._OSAdapterInfoData[demAdapterIndex_].DispDeviceName;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            return deviceName;
        }

        /// <summary>
        /// Get device index through its display device name
        /// </summary>
        /// <param name="deviceName_">Device name MON1 , PRI0</param>
        /// <returns></returns>
        public Int32 GetDEMAdapterIndex(string deviceName_)
        {
            // -1 when no cached device has the given name.
            Int32 demAdapterIndex = -1;
            try
            {
                for (Int32 i = 0; i < this._AdapterCount; i++)
                {
                    // Matching is exact and case-sensitive because string.Equals is used.
                    if (this._OSAdapterInfoData[i].DispDeviceName.Equals(deviceName_))
                    {
                        demAdapterIndex = i;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            return demAdapterIndex;
        }

        /// <summary>
        /// Get graphics driver index of a device using its device name
        /// </summary>
        /// <param name="deviceName_">Device name MON1 , PRI0</param>
        /// <returns>WDM adapter index - zero bases</returns>
        public Int32 GetDriverIndex(string deviceName_)
        {
            Int32 demAdapterIndex = -1;
            // DRIVER_INDEX_ERROR (-1) is returned when the name is not cached.
            Int32 driverIndex = DRIVER_INDEX_ERROR;
            try
            {
                for (Int32 i = 0; i < this._AdapterCount; i++)
                {
                    if (this._OSAdapterInfoData[i].DispDeviceName.Equals(deviceName_))
                    {
                        demAdapterIndex = i;
                        break;
                    }
                }
                if (demAdapterIndex >= 0)
                {
                    driverIndex = this._OSAdapterInfoData[demAdapterIndex].DriverIndex;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            return driverIndex;
        }

        /// <summary>
        /// Get graphics driver index of a device using adapter index
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter index</param>
        /// <returns>WDM adapter index - zero bases</returns>
        public Int32 GetDriverIndex(Int32 demAdapterIndex_)
        {
            Int32 driverIndex = DRIVER_INDEX_ERROR;
            try
            {
                if ((demAdapterIndex_ >= 0) && (demAdapterIndex_ < this._AdapterCount))
                {
                    driverIndex = this._OSAdapterInfoData[demAdapterIndex_].DriverIndex;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            return driverIndex;
        }

        /// <summary>
        /// To get the display device path string
        /// </summary>
        /// <param name="demAdapterIndex_">Adapter index</param>
        /// <returns></returns>
        internal string GetDeviceIDPath(int demAdapterIndex_)
        {
            String deviceIDPath = null;
            try
            {
                if ((demAdapterIndex_ >= 0) && (demAdapterIndex_ < _AdapterCount))
                {
                    deviceIDPath = this._OSAdapterInfoData[demAdapterIndex_].DeviceIDPath;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            return deviceIDPath;
        }

        /// <summary>
        /// This function checks if the device is from PRIRETIA
        /// </summary>
        /// <param name="pnpDevice_">PNP device string</param>
        /// <returns>true if device is from PRIRETIA, false if not.</returns>
        private Boolean IsPRIRETIADevice(String pnpDevice_)
        {
            // Takes the four characters after the first 8, which are read as hexadecimal. For
            // example, "PCI\VEN_1002&DEV_..." yields "1002", which is 0x1002. Any other id, such
            // as a shorter one or one that is not hex there, is no PRIRETIA device.
            UInt16 vendorid;
            if ((pnpDevice_ == null) || (pnpDevice_.Length < 12)
                || !UInt16.TryParse(pnpDevice_.Substring(8, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out vendorid))
            {
                return false;
            }

            if (OSAdapterInfo_0602.PRIRETIAVendorID == vendorid)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Initliage query collection vidoArray.
        /// </summary>
        /// <param name="videoArray_">Collection of videoArray. Used for further queries.</param>
        private void InitVideoControllers(ref List<ManagementObject> videoArray_)
        {
            try
            {
                //Connect to the system
                ConnectionOptions connectionOptions = new ConnectionOptions();
                // The scope has no namespace, so the default WMI namespace on the local machine is
                // used.
                ManagementScope scope = new ManagementScope(@"\\localhost", connectionOptions);

                //Create query object
                ObjectQuery objQuery = new ObjectQuery("select * from win32_videocontroller");
                ManagementObjectSearcher moSearcher = new ManagementObjectSearcher(scope, objQuery);

                //Get all available video adapters
                ManagementObjectCollection ManagementObjCollec = moSearcher.Get();

                //Iterate and add the wmi instance to the array list.
                foreach (ManagementObject devObj_ in ManagementObjCollec)
                {
                    // Entries are added to the list passed in; RefreshAdapterInfo passes a fresh
                    // list so that results do not pile up.
                    videoArray_.Add(devObj_);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Get count of display devices and creates OSAdapterInfoDataStruct.
        /// </summary>
        /// <returns>Count of number of display devices.</returns>
        private UInt16 EnumerateDisplayDevices()
        {
            // devNum_ counts every enumerated device, including ones that are skipped, so the
            // DriverIndex values stored below can have gaps.
            Int32 devNum_ = 0;
            UInt16 displayDeviceCount_ = 0;

            // Initialize structure
            User32API.DISPLAY_DEVICE displayDevice_ = new User32API.DISPLAY_DEVICE();
            displayDevice_.cb = Marshal.SizeOf(displayDevice_);

            //This list is used for temporarily storing the adapter data. Will be copied to the member variable 
            //only after the full iteration. This list should be local as we show do a thread-safe iteration.
            List<OSAdapterInfoDataStruct> myAdapterInfoDataStruct = new List<OSAdapterInfoDataStruct>();

            try
            {
                while (User32API.EnumDisplayDevices(null, devNum_, ref displayDevice_, 0))
                {
                    // Entries with an empty DeviceID are skipped and never counted.
                    if (displayDevice_.DeviceID != null && displayDevice_.DeviceID.Length > 0)
                    {
                        bool matchingVideoControllerFound = false;
                        OSAdapterInfoDataStruct myNewAdapterInfoDataStruct = new OSAdapterInfoDataStruct();

                        UInt16 curr_video_controller_index = 0;
                        ManagementObject videoController = new ManagementObject();

                        //Iterate through the available video controllers to get a
                        //match for the display adapter
                        for (curr_video_controller_index = 0; curr_video_controller_index < videoArray.Count; curr_video_controller_index++)
                        {
                            videoController = videoArray[curr_video_controller_index];
                            // A prefix match is used because the WMI PNPDeviceID extends the
                            // DeviceID reported by EnumDisplayDevices; the first controller that
                            // matches wins. A controller with a null PNPDeviceID throws here.
                            if ((videoController["PNPDeviceID"].ToString()).StartsWith(displayDevice_.DeviceID))
                            {
                                matchingVideoControllerFound = true;
                                break;
                            }
                        }

                        //Record the info only when the device has a matching video controller.
                        if (matchingVideoControllerFound)
                        {
                            myNewAdapterInfoDataStruct.DispDeviceName = displayDevice_.DeviceName;
                            myNewAdapterInfoDataStruct.OSVideoControllerIndex = curr_video_controller_index;
                            // Stores the raw EnumDisplayDevices number and not the cache position,
                            // so this value and the adapter index can differ.
                            myNewAdapterInfoDataStruct.DriverIndex = devNum_;
                            myNewAdapterInfoDataStruct.DeviceIDPath = displayDevice_.DeviceKey;

                            //Store the adapter info
                            myAdapterInfoDataStruct.Add(myNewAdapterInfoDataStruct);
                            // UInt16 counter; the number of enumerated devices stays well below
                            // its limit.
                            displayDeviceCount_++;
                        }
                    }
                    devNum_++;
                }

                //Create the adapter info cache
                this._OSAdapterInfoData = new OSAdapterInfoDataStruct[displayDeviceCount_];
                //Copy the adapter info from the List object to the member variable
                myAdapterInfoDataStruct.CopyTo(this._OSAdapterInfoData);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

            return displayDeviceCount_;
        }

        /// <summary>
        /// Parse and fill remaining OSAdapterInfoDataStruct pertaining to display devices using driver info.
        /// </summary>
        /// <param name="serialNo_">Driver index</param>
        private void GenerateOneOSAdapterInformationData(Int32 serialNo_)
        {
            // Indexes are only produced by the refresh loop, which stays within the cache.
            if (serialNo_ >= 0)
            {
                try
                {
                    // The index was recorded during enumeration against the same videoArray, so it
                    // is in range as long as both come from one refresh.
                    if (this.videoArray[this._OSAdapterInfoData[serialNo_].OSVideoControllerIndex] != null)
                    {
                        ManagementObject videoController = this.videoArray[this._OSAdapterInfoData[serialNo_].OSVideoControllerIndex];

                        //Populate the adapter name
                        if (videoController["Description"] != null)
                        {
                            this._OSAdapterInfoData[serialNo_].AdapterName = videoController["Description"].ToString();
                        }

                        //Populate the PNP device id
                        if (videoController["PNPDeviceID"] != null)
                        {
                            this._OSAdapterInfoData[serialNo_].PNPDeviceID = videoController["PNPDeviceID"].ToString();
                        }

                        //Populate the driver version
                        string strVersion = videoController["DriverVersion"] as string;
                        if (strVersion != null)
                        {
                            char delimiter = '\0';
                            delimiter = '.';
                            String[] arrVersion = new string[3];
                            // Only the third dot-separated part is kept. For example,
                            // "8.17.10.1129" stores 10. Versions with fewer than three parts leave
                            // DriverVersion unchanged, and a non-numeric third part throws.
                            arrVersion = strVersion.Split(delimiter);

                            if (arrVersion != null && arrVersion.GetLength(0) >= 3)
                            {
                                this._OSAdapterInfoData[serialNo_].DriverVersion = Convert.ToUInt32(arrVersion.GetValue(2));
                            } 
                        }
                    }
                }
                catch (Exception e)
                {
                    throw new Exception(e.Message);
                }
            }
        }

        /// <summary>
        /// Detaches secondary adapter from desktop.
        /// </summary>
        /// <param name="deviceName">Device name used for referance.</param>
        /// <returns>true / false</returns>
        private Boolean DetachSecondaryDisplay(String deviceName)
        {
            Int32 devNum_ = 0;
            Boolean detach_ = false;
            User32API.DISPLAY_DEVICE displayDevice_ = new User32API.DISPLAY_DEVICE();
            displayDevice_.cb = Marshal.SizeOf(displayDevice_);
            while (User32API.EnumDisplayDevices(null, devNum_, ref displayDevice_, 0))
            {
                if (displayDevice_.DeviceName.Equals(deviceName))
                {
                    // Only an attached, non-primary device is detached. A device that is already
                    // detached, or that is primary, counts as success without being changed.
                    if (((displayDevice_.StateFlags & User32API.DISPLAY_DEVICE_ATTACHED_TO_DESKTOP) >= 1) && ((displayDevice_.StateFlags
                        & User32API.DISPLAY_DEVICE_PRIMARY_DEVICE) < 1))
                    {
                        detach_ = this.DetachDisplay(deviceName);
                        break;
                    }
                    else
                    {
                        detach_ = true;
                    }
                }
                devNum_++;
            }
            return detach_;
        }

        /// <summary>
        /// Detach device from WINDOWS desktop.
        /// </summary>
        /// <param name="deviceName">Display Name of the device to detach</param>
        /// <returns>true or false</returns>
        private Boolean DetachDisplay(String deviceName)
        {
            Boolean detach_ = false;
            Int32 val_ = 0;
            DisplayModeInfoDataStruct displayData_ = new DisplayModeInfoDataStruct();
            // An all-zero mode together with flag 4 is what OSChangeDisplaySetting receives to
            // detach the device.
            displayData_.XRes = 0;
            displayData_.YRes = 0;
            displayData_.XPos = 0;
            displayData_.YPos = 0;
            displayData_.ColourDepth = 0;
            displayData_.RefreshRate = 0;
            displayData_.Orientation = 0;
            DemShare demshare = new DemShare();
            val_ = demshare.OSChangeDisplaySetting(deviceName, displayData_, (int)PurposeCode.DETACH_DEVICE, false);
            detach_ = (val_ == User32API.DISP_CHANGE_SUCCESSFUL) ? true : false;
            return detach_;
        }

        /// <summary>
        /// Set desktop ative for a secondary adapter.
        /// </summary>
        /// <param name="deviceName">Device name of the adapter.</param>
        /// <returns>true or false</returns>
        private Boolean AttachSecondaryDisplay(String deviceName)
        {
            User32API.DEVMODE devMode_ = new User32API.DEVMODE();
            Int32 devNum_ = 0;
            Boolean attach_ = false;
            User32API.DISPLAY_DEVICE displayDevice_ = new User32API.DISPLAY_DEVICE();
            displayDevice_.cb = Marshal.SizeOf(displayDevice_);
            while (User32API.EnumDisplayDevices(null, devNum_, ref displayDevice_, 0))
            {
                if (displayDevice_.DeviceName.Equals(deviceName))
                {
                    devMode_.dmSize = (short)Marshal.SizeOf(devMode_);
                    User32API.EnumDisplaySettings(deviceName,
                        User32API.ENUM_REGISTRY_SETTINGS, ref devMode_);
                    // The registry mode read above is not used here; AttachDisplay reads its own
                    // copy.
                    if ((displayDevice_.StateFlags & User32API.DISPLAY_DEVICE_ATTACHED_TO_DESKTOP) < 1)
                    {
                        attach_ = this.AttachDisplay(deviceName);
                        break;
                    }
                    else
                    {
                        attach_ = true;
                        break;
                    }
                }
                devNum_++;
            }
            return attach_;
        }

        /// <summary>
        /// To attach a display to windows desktop.
        /// </summary>
        /// <param name="deviceName">Display Name of the device to attach</param>
        /// <returns>true or false</returns>
        private Boolean AttachDisplay(String deviceName)
        {
            User32API.DEVMODE devMode_ = new User32API.DEVMODE();
            Boolean attach_ = false;
            Int32 status_ = 0;
            Int32 settingsCount_ = 0;

            try
            {
                devMode_.dmSize = (short)Marshal.SizeOf(devMode_);
                User32API.EnumDisplaySettings(deviceName,
                    User32API.ENUM_REGISTRY_SETTINGS, ref devMode_);

                // A width below 100 means the registry holds no usable mode for this device, so a
                // fixed list of modes is tried instead.
                if (devMode_.dmPelsWidth < 100)
                {
                    return AttachDisplayWhenNoOSRegistrySettings(deviceName);
                }

                // Position 0,0 belongs to the primary display, so a new display with no saved
                // position is placed to the right of the active ones.
                if (devMode_.dmPositionX == 0 && devMode_.dmPositionY == 0)
                {
                    AdjusModePosition(ref devMode_.dmPositionX, ref devMode_.dmPositionY);
                }

                // At most three attempts: the registry mode, then the same mode with width and
                // height swapped, then a default mode of 800x600 at 16 bpp.
                while (settingsCount_ < 3)
                {
                    Int32 temp_ = 0;

                    DisplayModeInfoDataStruct displayModeInfoData_ = new DisplayModeInfoDataStruct();
                    // XRes always receives the larger dimension; a rotated mode is described
                    // through Orientation instead.
                    if (devMode_.dmPelsWidth >= devMode_.dmPelsHeight)
                    {
                        displayModeInfoData_.XRes = devMode_.dmPelsWidth;
                        displayModeInfoData_.YRes = devMode_.dmPelsHeight;
                    }
                    else
                    {
                        displayModeInfoData_.XRes = devMode_.dmPelsHeight;
                        displayModeInfoData_.YRes = devMode_.dmPelsWidth;
                    }
                    displayModeInfoData_.XPos = devMode_.dmPositionX;
                    displayModeInfoData_.YPos = devMode_.dmPositionY;
                    displayModeInfoData_.ColourDepth = devMode_.dmBitsPerPel;
                    displayModeInfoData_.RefreshRate = devMode_.dmDisplayFrequency;
                    switch (devMode_.dmDisplayOrientation)
                    {
                        case User32API.DMDO_90:
                            displayModeInfoData_.Orientation = 90;
                            break;
                        case User32API.DMDO_180:
                            displayModeInfoData_.Orientation = 180;
                            break;
                        case User32API.DMDO_270:
                            displayModeInfoData_.Orientation = 270;
                            break;
                        default:
                            displayModeInfoData_.Orientation = 0;
                            break;
                    }
                    // Try the mode change first.  This may or may not succeed so we
                    // will try it multiple ways below to try to insure that we get a
                    // working configuration.

                    DemShare demshare = new DemShare();
                    status_ = demshare.OSChangeDisplaySetting(deviceName, displayModeInfoData_, (int)PurposeCode.ATTATCH_DEVICE, false);

                    if (status_ != User32API.DISP_CHANGE_SUCCESSFUL)
                    {
                        switch (settingsCount_)
                        {
                            case 0:
                                {
                                    // Swap the width and height and try the mode change again.
                                    temp_ = devMode_.dmPelsWidth;
                                    devMode_.dmPelsWidth = devMode_.dmPelsHeight;
                                    devMode_.dmPelsHeight = temp_;
                                    break;
                                }
                            case 1:
                                {
                                    // Get the default settings and then change the resolution and depth.
                                    GetDefaultMode(ref devMode_);
                                    devMode_.dmPelsWidth = 800;
                                    devMode_.dmPelsHeight = 600;
                                    devMode_.dmBitsPerPel = 16;
                                    break;
                                }
                        }
                        settingsCount_++;
                    }
                    else
                    {
                        break;
                    }
                }

            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            // Reflects only the last attempt; it is true only if one of the three attempts
            // succeeded.
            attach_ = (status_ == User32API.DISP_CHANGE_SUCCESSFUL) ? true : false;
            return attach_;
        }

        /// <summary>
        /// For Auto detect and very first time enabling of a digital monitor with no OS mode.
        /// </summary>
        /// <param name="deviceName">Device name of the adpater</param>
        /// <returns>true or false</returns>
        private Boolean AttachDisplayWhenNoOSRegistrySettings(String deviceName)
        {
            Int32 status_ = 0;
            // Each row is width, height, bits per pixel and refresh rate, tried from the highest
            // mode down to 640x480 at 8 bpp.
            Int32[,] values_ = {   {1024, 768, 32, 60} ,
                                    {800, 600, 32, 60} ,
	                                {800, 600, 16, 60} ,
	                                {640, 480, 16, 60} ,
	                    	        {640,480, 8, 60} } ;

            User32API.DEVMODE defaultMode_ = new User32API.DEVMODE();
            DisplayModeInfoDataStruct displayData_ = new DisplayModeInfoDataStruct();
            // Uses only the position from the default mode, which places the display just to the
            // right of the primary display.
            this.GetDefaultMode(ref defaultMode_);
            displayData_.XPos = defaultMode_.dmPositionX;
            displayData_.YPos = defaultMode_.dmPositionY;
            displayData_.Orientation = 0;
            DemShare demshare = new DemShare();

            // Try the modes in order until one succeeds.
            for (Int32 i = 0; i < 5; i++)
            {
                displayData_.XRes = values_[i, 0];
                displayData_.YRes = values_[i, 1];
                displayData_.ColourDepth = values_[i, 2];
                displayData_.RefreshRate = values_[i, 3];
                status_ = demshare.OSChangeDisplaySetting(deviceName, displayData_, (int)PurposeCode.ATTATCH_DEVICE, false);
                if(status_ == User32API.DISP_CHANGE_SUCCESSFUL)
                {
                    break;
                }
            }

            if (status_ != User32API.DISP_CHANGE_SUCCESSFUL)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// To set primary device.
        /// </summary>
        /// <param name="newPrimaryDeviceName_">Adapter name of the device to be made primary.</param>
        /// <returns>true (if success) or false</returns>
        private Boolean SetPrimaryDevice(String newPrimaryDeviceName_)
        {
            // The primary display is always placed at 0,0, while the dmPosition.x and
            // dmPosition.y of the other displays are relative to the primary display's
            // upper left corner.

            // Each position change is recorded in the registry with CDS_UPDATEREGISTRY and
            // CDS_NORESET, and all changes are applied together by the final call.

            // The new primary display is moved to 0,0 and the other attached displays are
            // shifted by its previous offset.

            List<string> other_devices_ = new List<string>();
            User32API.DISPLAY_DEVICE displayDevice_ = new User32API.DISPLAY_DEVICE();
            displayDevice_.cb = Marshal.SizeOf(displayDevice_);
            Int32 devNum_ = 0;
            Int32 status_ = 0;

            //Collect the other attached displays
            while (User32API.EnumDisplayDevices(null, devNum_, ref displayDevice_, 0))
            {
                if((displayDevice_.StateFlags & User32API.DISPLAY_DEVICE_ATTACHED_TO_DESKTOP) >= 1)
                {
                    if(displayDevice_.DeviceName.Equals(newPrimaryDeviceName_) != true)
                    {
                        other_devices_.Add(displayDevice_.DeviceName);
                    }
                }
                devNum_++;
            }

            //Change the New primary to 0,0
            IntPtr void_ = new IntPtr();
            User32API.DEVMODE new_primary_devmode_ = new User32API.DEVMODE();
            new_primary_devmode_.dmSize = (short)Marshal.SizeOf(new_primary_devmode_);
            // -1 is ENUM_CURRENT_SETTINGS, so the display's current position on the desktop is
            // read.
            User32API.EnumDisplaySettings(newPrimaryDeviceName_,
                User32API.ENUM_CURRENT_SETTINGS, ref new_primary_devmode_);
            // Keeps the old offset of the new primary. For example, if it sat at 1920,0, every
            // other display moves left by 1920, and the old primary moves to -1920,0.
            Int32 offset_x_ = new_primary_devmode_.dmPositionX;
            Int32 offset_y_ = new_primary_devmode_.dmPositionY;
            new_primary_devmode_.dmPositionX = 0;
            new_primary_devmode_.dmPositionY = 0;
            // Only the position is marked as changed, so the resolution and colour settings stay
            // as they are.
            new_primary_devmode_.dmFields = User32API.DM_POSITION;
            // CDS_NORESET only records the change; nothing takes effect until the final
            // ChangeDisplaySettingsEx call. The intermediate statuses are overwritten and not
            // checked.
            status_ = User32API.ChangeDisplaySettingsEx(newPrimaryDeviceName_, ref new_primary_devmode_, void_,
                (User32API.CDS_SET_PRIMARY | User32API.CDS_UPDATEREGISTRY | User32API.CDS_NORESET), void_);

            System.Threading.Thread.Sleep(100);

            //Move the existing displays to the offset positions - here the value will become negative to reach actual position of that display.
            foreach (string device_name_ in other_devices_)
            {
                void_ = new IntPtr();
                User32API.DEVMODE devmode_ = new User32API.DEVMODE();
                devmode_.dmSize = (short)Marshal.SizeOf(devmode_);
                User32API.EnumDisplaySettings(device_name_,
                    User32API.ENUM_CURRENT_SETTINGS, ref devmode_);
                devmode_.dmPositionX = devmode_.dmPositionX - offset_x_;
                devmode_.dmPositionY = devmode_.dmPositionY - offset_y_;
                devmode_.dmFields = User32API.DM_POSITION;
                status_ = User32API.ChangeDisplaySettingsEx(device_name_, ref devmode_, void_,
                    (User32API.CDS_UPDATEREGISTRY | User32API.CDS_NORESET), void_);
                System.Threading.Thread.Sleep(100);
            }

            System.Threading.Thread.Sleep(100);

            //Wrapping it all up
            status_ = User32API.ChangeDisplaySettingsEx(null, void_, void_, 0, void_);
            if (status_ != User32API.DISP_CHANGE_SUCCESSFUL)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// To get the default mode used by OS.
        /// </summary>
        /// <param name="defaultMode_">Default OS mode settings</param>
        private void GetDefaultMode(ref User32API.DEVMODE defaultMode_)
        {
            User32API.DEVMODE primaryAdapterDevMode_ = new User32API.DEVMODE();
            // Throws when there is no primary, because GetPrimary then returns -1 and
            // GetDeviceName returns null.
            String primaryDeviceName_ = this.GetDeviceName(this.GetPrimary());
            primaryAdapterDevMode_.dmSize = (short)Marshal.SizeOf(primaryAdapterDevMode_);
            User32API.EnumDisplaySettings(primaryDeviceName_,
                User32API.ENUM_CURRENT_SETTINGS, ref primaryAdapterDevMode_);

            defaultMode_.dmDisplayFrequency = 60;
            defaultMode_.dmBitsPerPel = 8;
            // The orientation is fixed to 0 just above, so the switch below always takes the
            // default 640x480 branch.
            defaultMode_.dmDisplayOrientation = 0;

            switch (defaultMode_.dmDisplayOrientation)
            {
                case User32API.DMDO_90:
                    defaultMode_.dmPelsWidth = 480;
                    defaultMode_.dmPelsHeight = 640;
                    break;

                case User32API.DMDO_180:
                    defaultMode_.dmPelsWidth = 640;
                    defaultMode_.dmPelsHeight = 480;
                    break;

                case User32API.DMDO_270:
                    defaultMode_.dmPelsWidth = 480;
                    defaultMode_.dmPelsHeight = 640;
                    break;

                default:
                    defaultMode_.dmPelsWidth = 640;
                    defaultMode_.dmPelsHeight = 480;
                    break;
            }
            // Places the display immediately to the right of the primary display, which starts at
            // x = 0.
            defaultMode_.dmPositionX = primaryAdapterDevMode_.dmPelsWidth;
            defaultMode_.dmPositionY = 0;
        }

        /// <summary>
        /// To Adjust mode position with respect to active displays.
        /// </summary>
        /// <param name="positionX_">Mode position X</param>
        /// <param name="positionY_">Mode position Y</param>
        private void AdjusModePosition(ref Int32 positionX_, ref Int32 positionY_)
        {
            Int32 i = 0;
            Int32 position_x_ = 0;
            Int32 currentMonitorWidth_ = 0;

            for (i = 0; i < this._AdapterCount; i++)
            {
                // GetActive runs a full EnumDisplayDevices pass for each adapter.
                if (this.GetActive(i))
                {
                    String deviceName_ = this._OSAdapterInfoData[i].DispDeviceName;
                    User32API.DEVMODE currDevMode_ = new User32API.DEVMODE();
                    currDevMode_.dmSize = (short)Marshal.SizeOf(currDevMode_);
                    User32API.EnumDisplaySettings(deviceName_,
                        User32API.ENUM_CURRENT_SETTINGS, ref currDevMode_);
                    // Tracks the active display with the largest X position (the primary at 0
                    // counts) and its width.
                    if (currDevMode_.dmPositionX >= position_x_)
                    {
                        position_x_ = currDevMode_.dmPositionX;
                        positionY_ = currDevMode_.dmPositionY;
                        currentMonitorWidth_ = currDevMode_.dmPelsWidth;
                    }
                }
            }
            // For example, if the rightmost display is at x = 1920 and is 1280 wide, the new X is 3200.
            positionX_ = position_x_ + currentMonitorWidth_;
        }
    }
}
