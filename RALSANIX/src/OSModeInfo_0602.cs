/*
 * Reads, lists and changes a display adapter's Windows display mode through the Win32 calls
 * wrapped by User32API. The getter, setter and mode lister first check the adapter index against
 * the OSAdapterInfo_0602 given to the constructor. They then map the index to a device name and
 * walk EnumDisplayDevices from index 0 until a device with that name turns up. DEVMODE data is
 * turned into a DisplayModeInfoDataStruct, with width and height swapped for 90 and 270 degree
 * rotation, while mode changes and the GDI rotation check go to DemShare. Every catch rethrows a
 * plain System.Exception that keeps only the original message.
 */
using System;
using System.Collections.Generic;
using PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared;
using PRIRETIA.ACE.DEM.Foundation;

namespace PRIRETIA.ACE.DEM.OS
{
    public class OSModeInfo_0602 : IDEMOSModeInfo_0602, IDEMI
    {
        /// <summary>
        /// Source of the adapter count used for index range checks and of the device name looked up
        /// for each adapter index.
        /// </summary>
        private OSAdapterInfo_0602 AdapterInformation;

        public OSModeInfo_0602(OSAdapterInfo_0602 AdapterInformation_)
        {
            AdapterInformation = AdapterInformation_;
        }

        /// <summary>
        /// Returns false when the OS is older than XP or the index is out of range; otherwise the
        /// answer comes from DemShare, which is not given the index.
        /// </summary>
        public bool IsGDIRotationSupported(int demAdapterIndex_)
        {
            bool bIsGDIRotationSupported = false;

            try
            {
                // Only Supported in 64bit OS & 32bit Windows (2000 is not supported)
                var OsInfo = new OSInfo_0602();
                // With an adapter count of 2, an index of -1 or 2 takes this branch and yields
                // false without creating a DemShare.
                if (OsInfo.IsOSTypeBelowXP() || (0 > demAdapterIndex_ || demAdapterIndex_ >= AdapterInformation.GetAdapterCount()))
                {
                    bIsGDIRotationSupported = false;
                }
                else
                {
                    DemShare demShare = new DemShare();
                    bIsGDIRotationSupported = demShare.IsGDIRotationSupport();
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            return bIsGDIRotationSupported;
        }

        /// <summary>
        /// Returns 0 on every path that returns, so the real result is what gets written into
        /// osModeInfo_. If the index is out of range or no device name matches, the struct is left
        /// exactly as the caller passed it.
        /// </summary>
        public int GetOSModeInfo(int demAdapterIndex_, ref DisplayModeInfoDataStruct osModeInfo_)
        {
            int nRetVal = 0;
            int deviceIndex = 0;

            if (demAdapterIndex_ < 0 || demAdapterIndex_ >= AdapterInformation.GetAdapterCount())
                return nRetVal;

            try
            {
                string DeviceName = AdapterInformation.GetDeviceName(demAdapterIndex_);

                User32API.DEVMODE DevMode = new User32API.DEVMODE();
                User32API.DISPLAY_DEVICE Dev = new User32API.DISPLAY_DEVICE();
                // Win32 reads cb to learn the structure size, so it must be set before the first
                // EnumDisplayDevices call.
                Dev.cb = System.Runtime.InteropServices.Marshal.SizeOf(Dev);
                
                // Device indexes start at 0 and go up until the call returns false; the loop stops
                // early at the first device whose name matches.
                while (User32API.EnumDisplayDevices(null, deviceIndex, ref Dev, 0)) //more displays available
                {                    
                    //If this is a virtual display                        
                    if (Dev.DeviceName.Equals(DeviceName))
                    {
                        // dmSize tells EnumDisplaySettings how large the DEVMODE buffer is, so it
                        // is set just before the read.
                        DevMode.dmSize = (short)System.Runtime.InteropServices.Marshal.SizeOf(DevMode);

                        //If the display is active                        
                        if ((Dev.StateFlags & User32API.DISPLAY_DEVICE_ATTACHED_TO_DESKTOP) >= 1)
                        {
                            // A device attached to the desktop reports its live mode, while a
                            // detached one reports the mode stored in the registry.
                            User32API.EnumDisplaySettings(DeviceName, User32API.ENUM_CURRENT_SETTINGS, ref DevMode);
                        }
                        else
                        {
                            User32API.EnumDisplaySettings(DeviceName, User32API.ENUM_REGISTRY_SETTINGS, ref DevMode);
                        }

                        //Workaround for NVMax Multiview, the third screen (if it is not 3D Vision) returns some wierd resolutions (specially when it is the only source screen).
                        if (DevMode.dmPelsWidth < 100)
                        {
                            // A width below 100 is treated as a bad reading and replaced by a
                            // fallback mode. The break skips the position and orientation
                            // assignments below, so only resolution, colour depth and refresh rate
                            // get written in this case.
                            this.GetDefaultMode(DeviceName, ref osModeInfo_);
                            break;
                        }

                        osModeInfo_.XPos = DevMode.dmPositionX;
                        osModeInfo_.YPos = DevMode.dmPositionY;

                        // For 90 and 270 degrees the DEVMODE width and height are swapped into
                        // XRes and YRes. For example, a 90 degree mode read as 1080 wide and 1920
                        // high gives XRes 1920 and YRes 1080, while 180 degrees keeps the order.
                        if (User32API.DMDO_90 == DevMode.dmDisplayOrientation ||
                            User32API.DMDO_180 == DevMode.dmDisplayOrientation ||
                            User32API.DMDO_270 == DevMode.dmDisplayOrientation)
                        {
                                switch (DevMode.dmDisplayOrientation)
                                {
                                    case User32API.DMDO_90:
                                        osModeInfo_.Orientation = 90;
                                        osModeInfo_.XRes = DevMode.dmPelsHeight;
                                        osModeInfo_.YRes = DevMode.dmPelsWidth;
                                        break;
                                    case User32API.DMDO_180:
                                        osModeInfo_.Orientation = 180;
                                        osModeInfo_.XRes = DevMode.dmPelsWidth;
                                        osModeInfo_.YRes = DevMode.dmPelsHeight;
                                        break;
                                    case User32API.DMDO_270:
                                        osModeInfo_.Orientation = 270;
                                        osModeInfo_.XRes = DevMode.dmPelsHeight;
                                        osModeInfo_.YRes = DevMode.dmPelsWidth;
                                        break;
                                    default:
                                        //would never get in here...
                                        break;
                                }
                        }
                        else
                        {
                                // Any orientation other than the three rotated values is reported
                                // as 0 with width and height unchanged.
                                osModeInfo_.Orientation = 0;

                                osModeInfo_.XRes = DevMode.dmPelsWidth;
                                osModeInfo_.YRes = DevMode.dmPelsHeight;
                        }
                        // Refresh rate and colour depth are copied the same way whatever the
                        // rotation.
                        osModeInfo_.RefreshRate = DevMode.dmDisplayFrequency;
                        osModeInfo_.ColourDepth = DevMode.dmBitsPerPel;
                         
                        break;             
                    }
                    deviceIndex++;
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            return nRetVal;
        }

        //Workaround for NVMax Multiview, the third screen (if it is not 3D Vision) returns some wierd resolutions (specially when it is the only source screen).
        private void GetDefaultMode(string deviceName, ref DisplayModeInfoDataStruct ModeInfo)
        {
            // Tries fallback modes from largest to smallest through ChangeDisplaySettingsEx and
            // reports the first one the call accepts. ret starts at 0 and ends up holding the
            // result of the last attempt.
            int ret = 0;
            // Each row holds width, height, bits per pixel and refresh rate, and the rows are
            // tried from top to bottom.
            int[,] DefaultModeInfo = new int[,] {
                { 1024, 768,32,60}, 
                { 800,  600,32,60} , 
                {800,600,16,60},
                {640,480,16,60},
                {640,480,8,60}};

            User32API.DEVMODE DevMode = new User32API.DEVMODE();

            DevMode.dmSize = (short)System.Runtime.InteropServices.Marshal.SizeOf(DevMode);
            // Starting from the registry mode means every DEVMODE field not overwritten below
            // keeps the stored value when the mode is tried.
            User32API.EnumDisplaySettings(deviceName, User32API.ENUM_REGISTRY_SETTINGS, ref DevMode);

            IntPtr HNULL = new IntPtr(0);
            // The bound of 5 matches the number of rows in the table.
            for (int i = 0; i < 5; i++)
            {
                DevMode.dmPelsWidth = DefaultModeInfo[i, 0];
                DevMode.dmPelsHeight = DefaultModeInfo[i, 1];
                DevMode.dmBitsPerPel = (short)DefaultModeInfo[i, 2];
                DevMode.dmDisplayFrequency = DefaultModeInfo[i, 3];

                ret = User32API.ChangeDisplaySettingsEx(deviceName, ref DevMode, HNULL, 2, HNULL);

                // Only the four mode fields are copied, so position and orientation in ModeInfo
                // stay as they were.
                if (ret == User32API.DISP_CHANGE_SUCCESSFUL)
                {
                    ModeInfo.XRes = DevMode.dmPelsWidth;
                    ModeInfo.YRes = DevMode.dmPelsHeight;
                    ModeInfo.ColourDepth = DevMode.dmBitsPerPel;
                    ModeInfo.RefreshRate = DevMode.dmDisplayFrequency;
                    break;
                }
            }
            // When every row is refused, the result is still set to 640x480, 8 bits, 60 Hz, the
            // same values as the last table row, so the caller always gets a mode.
            if (ret != User32API.DISP_CHANGE_SUCCESSFUL)
            {
                ModeInfo.RefreshRate = 60;
                ModeInfo.ColourDepth = 8;
                ModeInfo.XRes = 640;
                ModeInfo.YRes = 480;
            }
        }

        /// <summary>
        /// Returns -1 when the index is out of range, when no device matches, or when the matching
        /// device is not attached to the desktop; otherwise it returns whatever DemShare reports.
        /// </summary>
        public int SetOSModeInfo(int demAdapterIndex_, DisplayModeInfoDataStruct osModeInfo_)
        {
            int nRetVal = -1;
            int deviceIndex = 0;

            if (demAdapterIndex_ < 0 || demAdapterIndex_ >= AdapterInformation.GetAdapterCount()) return nRetVal;

            try
            {
                string DeviceName = AdapterInformation.GetDeviceName(demAdapterIndex_);

                User32API.DISPLAY_DEVICE Dev = new User32API.DISPLAY_DEVICE();
                Dev.cb = System.Runtime.InteropServices.Marshal.SizeOf(Dev);
             
                // A matching but detached device does not break the loop, so enumeration goes on
                // through the remaining devices and nRetVal stays -1.
                while (User32API.EnumDisplayDevices(null, deviceIndex, ref Dev, 0)) //more displays available
                {
                    //If this is a virtual display
                    if (Dev.DeviceName.Equals(DeviceName))
                    {
                        //If the display is active                        
                        if ((Dev.StateFlags & User32API.DISPLAY_DEVICE_ATTACHED_TO_DESKTOP) >= 1)
                        {
                            DemShare demShare = new DemShare();

                            // The change is made under PurposeCode.GDI_ROTATION with the final
                            // flag false, and only an attached device gets this far.
                            nRetVal = demShare.OSChangeDisplaySetting(DeviceName, osModeInfo_, (int)PurposeCode.GDI_ROTATION, false);
							break;     
                        }
                    }
                    deviceIndex++;
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            return nRetVal;
        }

        /// <summary>
        /// Returns -1 and leaves the list null for a bad index. Otherwise it returns the number of
        /// accepted modes together with an array of the same length, which is empty if no device
        /// matched.
        /// </summary>
        public int GetOSAllPossibleModeListInfo(int demAdapterIndex_, out DisplayModeInfoDataStruct[] osModeInfoList_)
        {
            int deviceIndex = 0;
            int ret = -1;
            osModeInfoList_ = null;
            List<DisplayModeInfoDataStruct> displayModeInfoList = new List<DisplayModeInfoDataStruct>();
            DisplayModeInfoDataStruct displayModeInfo = new DisplayModeInfoDataStruct();

            if (demAdapterIndex_ < 0 || demAdapterIndex_ >= AdapterInformation.GetAdapterCount())
                return ret;
       
            try
            {
                string DeviceName = AdapterInformation.GetDeviceName(demAdapterIndex_);

                User32API.DEVMODE DevMode = new User32API.DEVMODE();
                DevMode.dmSize = (short)System.Runtime.InteropServices.Marshal.SizeOf(DevMode);

                User32API.DISPLAY_DEVICE Dev = new User32API.DISPLAY_DEVICE();
                Dev.cb = System.Runtime.InteropServices.Marshal.SizeOf(Dev);

                // modeIndex is declared outside the device loop, but it only advances for the one
                // matching device, because the loop breaks right after that device's mode
                // enumeration.
                int modeIndex = 0;

                while (User32API.EnumDisplayDevices(null, deviceIndex, ref Dev, 0)) //more displays available
                {
                    //If this is a virtual display
                    if (Dev.DeviceName.Equals(DeviceName))
                    {
                        // Mode indexes go up from 0 until EnumDisplaySettingsEx returns 0, which
                        // ends the list for this device.
                        while (User32API.EnumDisplaySettingsEx(DeviceName, modeIndex, ref DevMode, 4) > 0)
                        {
                            // Modes below 640x480 or below 60 Hz are skipped. The limits are reset
                            // on each pass because the swap below may have changed them.
                            var minRefresh = 60;
                            var minW = 640;
                            var minH = 480;

                            // For 90 and 270 degrees the minimums are swapped to match the raw
                            // DEVMODE order; for example, a 90 degree mode reported as 768 by 1024
                            // is checked against 480 by 640 and passes.
                            if (DevMode.dmDisplayOrientation == User32API.DMDO_90 ||
                                DevMode.dmDisplayOrientation == User32API.DMDO_270)
                            {
                                var tmp = minW;
                                minW = minH;
                                minH = tmp;
                            }

                            if (DevMode.dmPelsWidth >= minW &&
                                DevMode.dmPelsHeight >= minH &&
                                DevMode.dmDisplayFrequency >= minRefresh)
                            {
                                displayModeInfo.XPos = DevMode.dmPositionX;
                                displayModeInfo.YPos = DevMode.dmPositionY;

                                //Because we need to show the desktop resolution we must look at the dmDisplayOrientation
                                //to see if the screen is rotated or not
                                if (User32API.DMDO_90 == DevMode.dmDisplayOrientation ||
                                    User32API.DMDO_180 == DevMode.dmDisplayOrientation ||
                                    User32API.DMDO_270 == DevMode.dmDisplayOrientation)
                                {
                                        switch (DevMode.dmDisplayOrientation)
                                        {
                                            case User32API.DMDO_90:
                                                displayModeInfo.Orientation = 90;
                                                displayModeInfo.XRes = DevMode.dmPelsHeight;
                                                displayModeInfo.YRes = DevMode.dmPelsWidth;
                                                break;
                                            case User32API.DMDO_180:
                                                displayModeInfo.Orientation = 180;
                                                displayModeInfo.XRes = DevMode.dmPelsWidth;
                                                displayModeInfo.YRes = DevMode.dmPelsHeight;
                                                break;
                                            case User32API.DMDO_270:
                                                displayModeInfo.Orientation = 270;
                                                displayModeInfo.XRes = DevMode.dmPelsHeight;
                                                displayModeInfo.YRes = DevMode.dmPelsWidth;
                                                break;
                                            default:
                                                //would never get in here...
                                                break;
                                        }
                                }
                                else
                                {
                                        displayModeInfo.Orientation = 0;

                                        displayModeInfo.XRes = DevMode.dmPelsWidth;
                                        displayModeInfo.YRes = DevMode.dmPelsHeight;
                                }

                                displayModeInfo.RefreshRate = DevMode.dmDisplayFrequency;
                                displayModeInfo.ColourDepth = DevMode.dmBitsPerPel;

                                // A mode is added only when it passes the floor, so the count
                                // returned can be smaller than the number of modes the driver
                                // lists.
                                displayModeInfoList.Add(displayModeInfo);
                            }

                            modeIndex++;
                            // A fresh DEVMODE with dmSize set again goes into each call, so no
                            // field from the previous mode carries over.
                            DevMode = new User32API.DEVMODE();
                            DevMode.dmSize = (short)System.Runtime.InteropServices.Marshal.SizeOf(DevMode);
                        }
                        // After the matching device's modes are listed, no further devices are
                        // examined.
                        break;
                    }

                    deviceIndex++;
                }

                // The list is copied into an array of exactly its length for the out parameter.
                osModeInfoList_ = new DisplayModeInfoDataStruct[displayModeInfoList.Count];
                displayModeInfoList.CopyTo(osModeInfoList_);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            // The count returned always equals the length of osModeInfoList_ on this path.
            return displayModeInfoList.Count;
        }
    }
}
