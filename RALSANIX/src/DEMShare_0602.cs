/*
 * Reads and changes Windows display settings through user32 calls and answers a few OS questions
 * through WMI and kernel32. OSChangeDisplaySetting is the main path. It refreshes mode enumeration
 * and reads the device's current DEVMODE. GetNewMode then marks only the fields that must change.
 * The primary's registry position is set to 0,0, and the change is tested, stored or applied
 * depending on the purpose code. Afterwards the other attached devices are re-applied. The class
 * keeps no state between calls, so every method queries the OS afresh.
 */
using System;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;

using PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared;
using PRIRETIA.ACE.DEM.Foundation;

namespace PRIRETIA.ACE.DEM.OS
{

    /// <summary>
    /// Passed as a plain int to OSChangeDisplaySetting and GetNewMode, where it decides which
    /// DEVMODE fields are forced and which ChangeDisplaySettingsEx sequence runs.
    /// </summary>
    internal enum PurposeCode : int
	{
		NORMAL						= 0,
		HIDE_MODE_SWITCH			= 1,
		MODE_SWITCH					= 2,
		ATTATCH_DEVICE				= 3,
        DETACH_DEVICE				= 4,
		SETPRIMARY_DEVICE			= 5,
		GDI_ROTATION				= 6,
        PRIRETIA_ROTATION                = 7
	}
	
	/// <summary>
	/// Values returned by GetOsAndBinaryType for both the OS width and the running process width;
	/// OTHERBIT is never assigned there.
	/// </summary>
	internal enum BitConst:int
	{
		OTHERBIT	= -1,
		BIT32		= 0,
		BIT64		= 1
	}
	
	/// <summary>
	/// Ordered so callers can compare codes with &lt; and &gt;=. OTHEROS is -1, so it ranks below
	/// W2K in IsOSTypeBelowXP.
	/// </summary>
	internal enum OSTypeCodeConst:int
	{
		OTHEROS	            = -1,
		W2K		            = 0,
		XP		            = 1,
		LH		            = 2
	}
	
	/// <summary>
	/// Chooses the direction in OSOrientationAndAngleConversion: OSDATATYPE means the input is a
	/// DMDO value and the output is an Angle; NONOSDATATYPE means the reverse.
	/// </summary>
	internal enum OrientationDataType:int
	{
		OSDATATYPE				= 0,
		NONOSDATATYPE			= 1
	}

    public sealed class DemShare
    {
        public DemShare()
        {

        }

		/// <summary>
		/// Returns the last ChangeDisplaySettingsEx result, or DISP_CHANGE_SUCCESSFUL when
		/// GetNewMode marks no field, in which case nothing is tested or applied. The registry
		/// position of the primary is still forced to 0,0 in that case.
		/// </summary>
		public int OSChangeDisplaySetting(string deviceName_, DisplayModeInfoDataStruct modeInfo_, int purpose_, bool angleChanged_)
		{
			int chgRet = Win32Const.DISP_CHANGE_SUCCESSFUL;
			// Enumerating modes on every device first makes the later EnumDisplaySettings and
			// ChangeDisplaySettingsEx calls see the full mode list.
			EnumAllOSMode();
            bool IsPri = false;
			try
			{

				User32API.DEVMODE devMode = new User32API.DEVMODE();
				devMode.dmSize = (short)Marshal.SizeOf(devMode);
				User32API.EnumDisplaySettings(deviceName_,Win32Const.ENUM_CURRENT_SETTINGS, ref devMode); 
				// dmFields is cleared so that GetNewMode can set a bit only for each field that
				// differs or that the purpose forces.
				devMode.dmFields = 0;
				IsPri = this.IsPrimary(deviceName_);
				GetNewMode(ref devMode, modeInfo_, purpose_, IsPri, angleChanged_);
				
				ForcePrimaryDevicePositionInRegToZero();

				if (devMode.dmFields != 0 )
				{
					IntPtr intPtrNull = new IntPtr();
					// This first call uses flag value 2 and its result gates the later calls in
					// both branches.
					chgRet = User32API.ChangeDisplaySettingsEx(deviceName_, ref devMode, intPtrNull, 2, intPtrNull);
							 
					// Attach and detach are written to the registry without a reset and then
					// applied all at once. Other purposes apply the single device directly.
					if ((int)PurposeCode.ATTATCH_DEVICE == purpose_ || (int)PurposeCode.DETACH_DEVICE == purpose_)
					{

                        if ((int)PurposeCode.ATTATCH_DEVICE == purpose_)
						{
							// Runs even when the first call failed, so unattached devices are
							// cleaned whenever an attach is attempted.
							this.CleanAllFailedAttachedDevices();
						}

                        if (Win32Const.DISP_CHANGE_SUCCESSFUL == chgRet)
						{
                            chgRet = User32API.ChangeDisplaySettingsEx(deviceName_, ref devMode, intPtrNull, Win32Const.CDS_UPDATEREGISTRY | Win32Const.CDS_NORESET, intPtrNull);
						}
                        if (Win32Const.DISP_CHANGE_SUCCESSFUL == chgRet)
						{
                            // A null device and null DEVMODE with no flags applies the settings
                            // stored in the registry by the previous calls.
                            chgRet = User32API.ChangeDisplaySettingsEx(null, intPtrNull, intPtrNull, 0, intPtrNull);
						}
					}
					else
					{
                        if (Win32Const.DISP_CHANGE_SUCCESSFUL == chgRet)
						{

                            chgRet = User32API.ChangeDisplaySettingsEx(deviceName_, ref devMode, intPtrNull, 0x40000001, intPtrNull);
						}

                        // BADMODE can come from the first call or from the second one. Either way
                        // the nearest mode the driver lists replaces resolution, frequency and
                        // depth, and one more apply is tried.
                        if (Win32Const.DISP_CHANGE_BADMODE == chgRet)
						{
							if (FindAValidMode(deviceName_, ref devMode))
							{
								chgRet = User32API.ChangeDisplaySettingsEx(deviceName_, ref devMode, intPtrNull, 0x40000001, intPtrNull);
							}

						}

						
					}

					//This should be done after last change is completed.
					this.ForceOtherDevicesDoModeChange(deviceName_, IsPri);

					// Re-enumerates after the change so the mode lists reflect the new layout.
					EnumAllOSMode();

					
				}
                
			}
			catch(Exception e)
			{
				// This assignment is lost because a new exception carrying only the original
				// message is thrown.
				chgRet = Win32Const.DISP_CHANGE_FAILED;
				throw new Exception(e.Message);
			}
			
			return chgRet;	
		}
		
        /// <summary>
        /// Visits every display device and resets those not attached to the desktop whose DeviceID
        /// is non-empty. Devices with an empty DeviceID are left alone.
        /// </summary>
        public void CleanAllFailedAttachedDevices()
		{
			int iDevNum = 0;
			User32API.DISPLAY_DEVICE DisplayDevice = new User32API.DISPLAY_DEVICE();
			DisplayDevice.cb = Marshal.SizeOf(DisplayDevice);
			while(User32API.EnumDisplayDevices(null, iDevNum, ref DisplayDevice, 0))
			{
				if (((DisplayDevice.StateFlags & Win32Const.DISPLAY_DEVICE_ATTACHED_TO_DESKTOP) < 1)
					&& (DisplayDevice.DeviceID.Length > 0))
				{
					CleanOneFailedAttachedDevice(DisplayDevice.DeviceName);
				}
			
				iDevNum ++;
			}
			
		}
		
		/// <summary>
		/// Reads the device's current settings and writes them to the registry without a reset, so
		/// the display does not change now. Returns the ChangeDisplaySettingsEx code.
		/// </summary>
		public int OSUpdateDisplaySettingRegistry(string deviceName_)
		{
            int retVal = 0;
			EnumAllOSMode();
			try
			{

				IntPtr intPtrNull = new IntPtr();
				
				User32API.DEVMODE devMode = new User32API.DEVMODE();
				devMode.dmSize = (short)Marshal.SizeOf(devMode);
				User32API.EnumDisplaySettings(deviceName_, Win32Const.ENUM_CURRENT_SETTINGS, ref devMode);

                retVal = User32API.ChangeDisplaySettingsEx(deviceName_, ref devMode, intPtrNull, Win32Const.CDS_UPDATEREGISTRY | Win32Const.CDS_NORESET, intPtrNull);

				EnumAllOSMode();

				
			}
			catch(Exception ex)
			{
				retVal = Win32Const.DISP_CHANGE_FAILED;
				throw new Exception(ex.Message);
			}

            return retVal;
		}
		

		/// <summary>
		/// Collects up to 10 attached devices other than the named one. It re-applies each with its
		/// current settings, every field marked and display-flag bit 4 flipped. This only happens
		/// when the changed device is primary or at least two other devices are attached. With a
		/// non-primary change and one other device, nothing is done.
		/// </summary>
		private void ForceOtherDevicesDoModeChange(string exclusiveDeviceName_, bool isPrimary_)
		{
            string[] arrayActiveDevice = new string[10];
			User32API.DISPLAY_DEVICE DisplayDevice = new User32API.DISPLAY_DEVICE();
			DisplayDevice.cb = Marshal.SizeOf(DisplayDevice);

			int iDevNum =0;
			int activeDevNum = 0;

			while(User32API.EnumDisplayDevices(null, iDevNum, ref DisplayDevice, 0))
			{
				if (((DisplayDevice.StateFlags & Win32Const.DISPLAY_DEVICE_ATTACHED_TO_DESKTOP) >= 1)
					&& (false == DisplayDevice.DeviceName.Equals(exclusiveDeviceName_)))
				{
					arrayActiveDevice[activeDevNum] = DisplayDevice.DeviceName;
					activeDevNum ++;
					// The array holds 10 names, so collection stops at 10. Any later devices are
					// not re-applied.
					if (activeDevNum >= 10)
					{
						break;
					}
				}

				iDevNum ++;
			}

            if (isPrimary_ || activeDevNum >= 2)
            {

                IntPtr intPtrNull;

                for (int i = 0; i < activeDevNum; i++)
                {
                    string currentDevice = arrayActiveDevice[i];

                    intPtrNull = new IntPtr();

                    User32API.DEVMODE devMode = new User32API.DEVMODE();
                    devMode.dmSize = (short)Marshal.SizeOf(devMode);
                    User32API.EnumDisplaySettings(currentDevice, Win32Const.ENUM_CURRENT_SETTINGS, ref devMode);

                    // Flipping the bit makes the request differ from the current DEVMODE.
                    devMode.dmDisplayFlags = devMode.dmDisplayFlags ^ 4;// here two times inverse results a same value
                    devMode.dmFields = Win32Const.DM_POSITION | Win32Const.DM_PELSWIDTH | Win32Const.DM_PELSHEIGHT | Win32Const.DM_DISPLAYORIENTATION | Win32Const.DM_BITSPERPEL | Win32Const.DM_DISPLAYFREQUENCY | Win32Const.DM_DISPLAYFLAGS;
                    User32API.ChangeDisplaySettingsEx(currentDevice, ref devMode, intPtrNull, 0x40000001, intPtrNull);

                }
            }

			
		}
		
		/// <summary>
		/// For every display device, walks mode indices from 0 until EnumDisplaySettings fails. An
		/// attached device whose index 0 fails is retried at index 0, up to three attempts in
		/// total.
		/// </summary>
		public void EnumAllOSMode()
		{
			User32API.DISPLAY_DEVICE DisplayDevice = new User32API.DISPLAY_DEVICE();
			DisplayDevice.cb = Marshal.SizeOf(DisplayDevice);
			uint iDevNum;
			User32API.DEVMODE devMode;
			for (iDevNum = 0; User32API.EnumDisplayDevices(null, (int)iDevNum, ref DisplayDevice, 0); iDevNum++)
			{
				uint uiModeLoopCnt = 3;
                Int32 x = 0;
				//we need enum a couple of mode to make the general enum available
				while (uiModeLoopCnt > 0)
				{

					devMode = new User32API.DEVMODE();
					devMode.dmSize = (short)Marshal.SizeOf(devMode);
					if (User32API.EnumDisplaySettings(DisplayDevice.DeviceName, x, ref devMode) == 0)
					{
						// Trace: on an attached device, if index 0 fails, x is set to -1 and then
						// incremented back to 0, and the counter drops from 3 to 2. A failure at
						// any later index, or on an unattached device, ends the walk for that
						// device.
						if (((DisplayDevice.StateFlags & Win32Const.DISPLAY_DEVICE_ATTACHED_TO_DESKTOP) <= 0 )
                            || (x != 0)
							|| (uiModeLoopCnt <= 0))
						{// no more mode
							break;
						}
						x = -1;
						uiModeLoopCnt --;
					}
					
					x++;
				}
				
				// EnumDisplayDevices writes into this struct, so it is rebuilt with cb set before
				// the next device is queried.
				DisplayDevice = new User32API.DISPLAY_DEVICE();
				DisplayDevice.cb = Marshal.SizeOf(DisplayDevice);

			}

		}

		
		/// <summary>
		/// Passing null enumerates modes of the current display device. True as soon as one mode
		/// reports a non-default orientation with DM_DISPLAYORIENTATION set.
		/// </summary>
		public bool IsGDIRotationSupport()
		{
			bool isSupport = false;
			User32API.DEVMODE devMode = new User32API.DEVMODE(); 
			devMode.dmSize = (short)Marshal.SizeOf(devMode);

			for (int i = 0; User32API.EnumDisplaySettings(null, i, ref devMode) != 0 ; i++)
			{
				if (devMode.dmDisplayOrientation != 0
					&& (devMode.dmFields & Win32Const.DM_DISPLAYORIENTATION) > 0 )
				{
					isSupport = true;
					break;
				}

			}
			


			return isSupport;
		}
		
		/// <summary>
		/// Each row of rotationSupport_ holds a colour depth in column 0 and a rotation bitmask in
		/// column 1 that is ORed into, not reset. For example, row {32, 0} with 1024x768 modes at
		/// 32 bpp in default and 90 orientation becomes {32, 3}. Any exception, including a null
		/// array, is swallowed and leaves the rows partly filled.
		/// </summary>
		public void Get1KModeRotationSupport(ref int[,] rotationSupport_)
		{
			
			User32API.DEVMODE devMode = new User32API.DEVMODE(); 
			devMode.dmSize = (short)Marshal.SizeOf(devMode);
			int i = 0;
			try
			{
                // The loop continues while EnumDisplaySettingsEx returns a positive value, calling
                // it with flag 4.
                while (User32API.EnumDisplaySettingsEx(null, i, ref devMode, 4) > 0)
				{
					if (((1024 == devMode.dmPelsWidth) && (768 == devMode.dmPelsHeight)) ||
						((768 == devMode.dmPelsWidth) && (1024 == devMode.dmPelsHeight)))
                    {
						for (int j = 0; j < rotationSupport_.GetLength(0); j ++)
						{

							if (rotationSupport_[j, 0] == devMode.dmBitsPerPel)
							{
								switch (devMode.dmDisplayOrientation)
								{
									case (short)RotationAngle.DMDO_DEFAULT:
										rotationSupport_[j, 1] |= 1;
										break;
									case (short)RotationAngle.DMDO_90:
										rotationSupport_[j, 1] |= 2;
										break;
									case (short)RotationAngle.DMDO_180:
										rotationSupport_[j, 1] |= 4;
										break;
									case (short)RotationAngle.DMDO_270:
										rotationSupport_[j, 1] |= 8;
										break;
									default:
										break;
								}
							}
						}

					}
					// The struct is rebuilt each time so fields from the previous mode do not
					// carry into the next query.
					devMode = new User32API.DEVMODE(); 
					devMode.dmSize = (short)Marshal.SizeOf(devMode);
					i++;
				}
			}
			catch
			{
				
			}
			
		}

		/// <summary>
		/// Re-applies the current mode as a HIDE_MODE_SWITCH. Only frequency and display flags are
		/// sent, with bit 4 flipped. Always returns DISP_CHANGE_SUCCESSFUL; the
		/// OSChangeDisplaySetting result is not passed back.
		/// </summary>
		public int DoNormalModeSwitch(string deviceName_)
		{
			int retVal = Win32Const.DISP_CHANGE_SUCCESSFUL;
			User32API.DEVMODE devMode = new User32API.DEVMODE();
			devMode.dmSize = (short)Marshal.SizeOf(devMode);
			User32API.EnumDisplaySettings(deviceName_, Win32Const.ENUM_CURRENT_SETTINGS, ref devMode);
			DisplayModeInfoDataStruct modeInfo = new DisplayModeInfoDataStruct();
			
			modeInfo.XPos = devMode.dmPositionX;
			modeInfo.YPos = devMode.dmPositionY;
			modeInfo.ColourDepth = devMode.dmBitsPerPel;
			modeInfo.RefreshRate = devMode.dmDisplayFrequency;
			switch (devMode.dmDisplayOrientation)
			{
				// For 90 and 270, width and height are swapped into unrotated terms because
				// GetNewMode swaps them back. For example, a rotated 768x1024 mode gives XRes 1024
				// and YRes 768, and GetNewMode turns that back into 768x1024.
				case (short)RotationAngle.DMDO_90:
					modeInfo.XRes = devMode.dmPelsHeight;
					modeInfo.YRes = devMode.dmPelsWidth;
					modeInfo.Orientation = (int)Angle.D90;
					break;
				case (short)RotationAngle.DMDO_180:
					modeInfo.XRes = devMode.dmPelsWidth;
					modeInfo.YRes = devMode.dmPelsHeight;
					modeInfo.Orientation = (int)Angle.D180;
					break;
				case (short)RotationAngle.DMDO_270:
					modeInfo.XRes = devMode.dmPelsHeight;
					modeInfo.YRes = devMode.dmPelsWidth;
					modeInfo.Orientation = (int)Angle.D270;
					break;
				case (short)RotationAngle.DMDO_DEFAULT:
				default:
					modeInfo.XRes = devMode.dmPelsWidth;
					modeInfo.YRes = devMode.dmPelsHeight;
					modeInfo.Orientation = (int)Angle.Unit;
					break;
			
			}
			
			this.OSChangeDisplaySetting(deviceName_, modeInfo, (int)PurposeCode.HIDE_MODE_SWITCH, false);

			return retVal;

			
		}
		
        /// <summary>
        /// Both outputs start as BIT32 and change only on XP or later. oSType_ becomes BIT64 when
        /// the native processor architecture is one of the two 64-bit codes checked. binaryType_
        /// becomes BIT64 when pointers are 8 bytes. Errors are swallowed, leaving the values set so
        /// far.
        /// </summary>
        public void GetOsAndBinaryType(ref int oSType_, ref int binaryType_)
		{
			oSType_ = (int)BitConst.BIT32;
			binaryType_ = (int)BitConst.BIT32;
			try
			{
				if (this.GetOSType() >= (int)OSTypeCodeConst.XP)//XP and LH both support detct 64bit
				{
					Kernel32API.SYSTEM_INFO systemInfo = new Kernel32API.SYSTEM_INFO();
					
					Kernel32API.GetNativeSystemInfo(ref systemInfo);
					
					if (Win32Const.PROCESSOR_ARCHITECTURE_LANLETRA64 == systemInfo.wProcessorArchitecture 
						|| Win32Const.PROCESSOR_ARCHITECTURE_IA64 == systemInfo.wProcessorArchitecture)
					{
						oSType_ = (int)BitConst.BIT64;
					}
					
					// IntPtr.Size reflects the running process, so a 32-bit process on a 64-bit OS
					// gives OS BIT64 and binary BIT32.
					if (IntPtr.Size == 8)
					{
						binaryType_ = (int)BitConst.BIT64;
					}

				}
			}
			catch
			{
				
			}

		}
		
		public bool IsOSTypeXP()
		{
			if ((int)OSTypeCodeConst.XP != this.GetOSType())
			{
				return false;
			}

			return true;
		}
		
		/// <summary>
		/// Maps the WMI OSType and Version to OSTypeCodeConst. Any OSType other than 18 gives
		/// OTHEROS. Version "5.0.x" gives W2K, "5.1.x" or "5.2.x" gives XP, and any "6.x" gives LH.
		/// A version starting with another digit, for example "10.0", stays OTHEROS. Any exception
		/// also yields OTHEROS.
		/// </summary>
		public int GetOSType()
		{
			int osTypeCode = (int)OSTypeCodeConst.OTHEROS;
			int useableOSType = (int)OSTypeCodeConst.OTHEROS;
			string osVersion = "";

			try
			{
				this.GetOSTypeVersion(ref osTypeCode, ref osVersion);
			
				if (18 != osTypeCode)
				{
					//N/A OS or unknown OS
					useableOSType = (int)OSTypeCodeConst.OTHEROS;
				}
				else 
				{
					// If WMI returned no Version, osVersion is still ten spaces, so neither branch
					// matches. Versions shorter than three characters throw in Substring, and the
					// catch below turns that into OTHEROS.
					if(osVersion.Substring(0,1) == "5")
					{
						if(osVersion.Substring(2,1) == "0" )
						{
							useableOSType = (int)OSTypeCodeConst.W2K;
						}
						else
						{
							useableOSType = (int)OSTypeCodeConst.XP;
						}

					}
					else if(osVersion.Substring(0,1) == "6")
					{
						useableOSType = (int)OSTypeCodeConst.LH;
					}
				}			
			}
			catch
			{
				useableOSType = (int)OSTypeCodeConst.OTHEROS;
			}

			return useableOSType;
		
		}

		
		/// <summary>
		/// Joins the current working directory, a backslash and the name. File.Exists returns false
		/// rather than throwing for missing or invalid paths.
		/// </summary>
		public bool CheckIfFileExistInCurrentDir(string fileName_)
		{
			bool retVal = false;
			string path = System.Environment.CurrentDirectory+"\\"+ fileName_;

			if(File.Exists(path))
			{
				retVal = true;
			}
			return retVal;
		}
		
		/// <summary>
		/// True unless building or running the WMI processor query throws. The query result itself
		/// is not examined.
		/// </summary>
		public bool GetOSWMISupport()
		{
			bool wmiSupport = true;
			try
			{
				ConnectionOptions co = new ConnectionOptions();
				ManagementScope ms = new ManagementScope("\\\\localhost",co);
				ObjectQuery query = new ObjectQuery("select CurrentClockSpeed from Win32_Processor");
				ManagementObjectSearcher mosr = new ManagementObjectSearcher(ms,query);
				mosr.Get();//we try to detect whether the wmi service has been installed

			}
			catch
			{
				wmiSupport = false;
			}

			return wmiSupport;
		}
		
		/// <summary>
		/// Compares each wanted value with the current DevMode and overwrites only those that
		/// differ, setting the matching DM_ bit for each. Orientation may be given either as a DMDO
		/// value or as an Angle value for the swap test. Requested XRes and YRes are in unrotated
		/// terms and are swapped for 90 and 270.
		/// </summary>
		private void GetNewMode(ref User32API.DEVMODE DevMode, DisplayModeInfoDataStruct ModeInfo, int purpose, bool isPrimary,
								bool angleChanged)
		{
			int xRes = ModeInfo.XRes;
			int yRes = ModeInfo.YRes;
			if (((int)RotationAngle.DMDO_90 == ModeInfo.Orientation) 
				|| ((int)RotationAngle.DMDO_270 == ModeInfo.Orientation) 
				|| ((int)Angle.D270 == ModeInfo.Orientation) 
				|| ((int)Angle.D90 == ModeInfo.Orientation))

			{
                xRes = ModeInfo.YRes;
                yRes = ModeInfo.XRes;
			}


			// The current OS orientation is converted to an Angle before comparing, then the
			// requested Angle is converted back to a DMDO value for the DEVMODE.
			if (OSOrientationAndAngleConversion(DevMode.dmDisplayOrientation, (int)OrientationDataType.OSDATATYPE) != ModeInfo.Orientation)
			{
				DevMode.dmDisplayOrientation = OSOrientationAndAngleConversion(ModeInfo.Orientation,(int)OrientationDataType.NONOSDATATYPE);
				DevMode.dmFields = DevMode.dmFields | Win32Const.DM_DISPLAYORIENTATION;

			}

			// A primary device is always placed at 0,0 regardless of the requested position.
			if (isPrimary)
			{

				ModeInfo.XPos = 0;
				ModeInfo.YPos = 0;

			}
			
            if (DevMode.dmPositionX != ModeInfo.XPos || DevMode.dmPositionY != ModeInfo.YPos)
			{
				DevMode.dmPositionX = ModeInfo.XPos;
				DevMode.dmPositionY = ModeInfo.YPos;
				DevMode.dmFields = DevMode.dmFields | Win32Const.DM_POSITION;

			}

            if (DevMode.dmPelsWidth != xRes)
			{
                DevMode.dmPelsWidth = xRes;
				DevMode.dmFields = DevMode.dmFields | Win32Const.DM_PELSWIDTH;

			}

            if (DevMode.dmPelsHeight != yRes)
			{
                DevMode.dmPelsHeight = yRes;
				DevMode.dmFields = DevMode.dmFields | Win32Const.DM_PELSHEIGHT;

			}

            if (DevMode.dmDisplayFrequency != ModeInfo.RefreshRate)
            {
                DevMode.dmDisplayFrequency = ModeInfo.RefreshRate;
                DevMode.dmFields = DevMode.dmFields | Win32Const.DM_DISPLAYFREQUENCY;

            }


			if (DevMode.dmBitsPerPel != (short)ModeInfo.ColourDepth)
			{
				DevMode.dmBitsPerPel = (short)ModeInfo.ColourDepth;
				DevMode.dmFields = DevMode.dmFields | Win32Const.DM_BITSPERPEL;

			}

			// These purposes, or any angle change, replace the accumulated bits with every field.
			// HIDE_MODE_SWITCH keeps only frequency and flags. NORMAL keeps only the fields that
			// actually differ.
			if ((int)PurposeCode.ATTATCH_DEVICE == purpose || (int)PurposeCode.DETACH_DEVICE == purpose || (int)PurposeCode.MODE_SWITCH == purpose || angleChanged)
			{
				DevMode.dmFields = Win32Const.DM_POSITION | Win32Const.DM_PELSWIDTH | Win32Const.DM_PELSHEIGHT 
								    | Win32Const.DM_DISPLAYORIENTATION | Win32Const.DM_BITSPERPEL
                                    | Win32Const.DM_DISPLAYFREQUENCY | Win32Const.DM_DISPLAYFLAGS;

			}
			else if ((int)PurposeCode.HIDE_MODE_SWITCH == purpose)
            { 
				DevMode.dmFields = Win32Const.DM_DISPLAYFREQUENCY | Win32Const.DM_DISPLAYFLAGS;

            }

			// Once any field is set, frequency is always included. A NORMAL request with no
			// differences leaves dmFields at 0, so the caller applies nothing.
			if (DevMode.dmFields != 0)
			{
				//In a MS OS it permits change refresh rate when only the refresh rate is changed
				DevMode.dmFields = DevMode.dmFields | Win32Const.DM_DISPLAYFREQUENCY;
			}
				
			
            if ((int)PurposeCode.MODE_SWITCH == purpose || (int)PurposeCode.HIDE_MODE_SWITCH == purpose || angleChanged)
			{
				DevMode.dmDisplayFlags = DevMode.dmDisplayFlags ^ 4;// here two times inverse results a same value

			}


           

		}
		
		/// <summary>
		/// Values outside the three rotated cases map to Angle.Unit or DMDO_DEFAULT, so an unknown
		/// orientation becomes the default one.
		/// </summary>
		private int OSOrientationAndAngleConversion(int orientation, int dataType)
		{
			int retVal = 0;
			if (dataType == (int)OrientationDataType.OSDATATYPE)
			{
				switch (orientation)
				{
					case (short)RotationAngle.DMDO_90:
						retVal = (int)Angle.D90;
						break;
					case (short)RotationAngle.DMDO_180:
						retVal = (int)Angle.D180;
						break;
					case (short)RotationAngle.DMDO_270:
						retVal = (int)Angle.D270;
						break;
					case (short)RotationAngle.DMDO_DEFAULT:
					default:
						retVal = (int)Angle.Unit;
						break;
				}
			}
			else
			{
				switch ((Angle)orientation)
				{
					case Angle.D90:
						retVal = (int)RotationAngle.DMDO_90;
						break;
					case Angle.D180:
						retVal = (int)RotationAngle.DMDO_180;
						break;
					case Angle.D270:
						retVal = (int)RotationAngle.DMDO_270;
						break;
					case Angle.Unit:
					default:
						retVal = (int)RotationAngle.DMDO_DEFAULT;
						break;
				}
				
			}

			return retVal;
			
		}
		
		/// <summary>
		/// True only for an attached device flagged primary whose name matches exactly, using
		/// case-sensitive string equality.
		/// </summary>
		private bool IsPrimary(string deviceName_)
		{
			int iDevNum = 0;
			bool retVal = false;

			try
			{
				User32API.DISPLAY_DEVICE DisplayDevice = new User32API.DISPLAY_DEVICE();
				DisplayDevice.cb = Marshal.SizeOf(DisplayDevice);

				while(User32API.EnumDisplayDevices(null, iDevNum, ref DisplayDevice, 0))
				{
					if (((DisplayDevice.StateFlags & Win32Const.DISPLAY_DEVICE_ATTACHED_TO_DESKTOP) >= 1) 
						&& ((DisplayDevice.StateFlags & Win32Const.DISPLAY_DEVICE_PRIMARY_DEVICE) >= 1)
						&& deviceName_ == DisplayDevice.DeviceName)
					{
						retVal = true;

						break;
					}

					iDevNum ++;
				}
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
			

			return retVal;
			
		}

		/// <summary>
		/// Stops at the first attached primary device. If its registry position is not 0,0, 0,0 is
		/// written to the registry without a reset, to be picked up by the next apply. A position
		/// already at 0,0 is left untouched.
		/// </summary>
		private void ForcePrimaryDevicePositionInRegToZero()
		{
			int iDevNum = 0;
			User32API.DISPLAY_DEVICE DisplayDevice = new User32API.DISPLAY_DEVICE();
			DisplayDevice.cb = Marshal.SizeOf(DisplayDevice);
			while(User32API.EnumDisplayDevices(null, iDevNum, ref DisplayDevice, 0))
			{
				if (((DisplayDevice.StateFlags & Win32Const.DISPLAY_DEVICE_ATTACHED_TO_DESKTOP) >= 1) 
					&& ((DisplayDevice.StateFlags & Win32Const.DISPLAY_DEVICE_PRIMARY_DEVICE) >= 1))
				{

					User32API.DEVMODE devMode = new User32API.DEVMODE();
					devMode.dmSize = (short)Marshal.SizeOf(devMode);
					User32API.EnumDisplaySettings(DisplayDevice.DeviceName, Win32Const.ENUM_REGISTRY_SETTINGS, ref devMode);
					if (0 == devMode.dmPositionX && 0 == devMode.dmPositionY)
					{//if the current position is 0,0 we should't change it
						break;
					}

					devMode.dmPositionX = 0;
					devMode.dmPositionY = 0;
					devMode.dmFields = devMode.dmFields | Win32Const.DM_POSITION;

					IntPtr intPtrNull = IntPtr.Zero;
                    User32API.ChangeDisplaySettingsEx(DisplayDevice.DeviceName, ref devMode, intPtrNull, Win32Const.CDS_UPDATEREGISTRY | Win32Const.CDS_NORESET, intPtrNull);
					break;
				}

				iDevNum ++;
			}

		}
		
		/// <summary>
		/// Zeroes resolution, depth and frequency with every field marked and writes that to the
		/// registry without a reset. Position and orientation keep their current values.
		/// </summary>
		private void CleanOneFailedAttachedDevice(string deviceName_)
		{
			User32API.DEVMODE devMode = new User32API.DEVMODE();
			IntPtr intPtrNull = IntPtr.Zero;
			devMode.dmSize = (short)Marshal.SizeOf(devMode);
			User32API.EnumDisplaySettings(deviceName_, Win32Const.ENUM_CURRENT_SETTINGS, ref devMode);	
			devMode.dmBitsPerPel = 0;
			devMode.dmDisplayFrequency = 0;
			devMode.dmPelsHeight = 0;
			devMode.dmPelsWidth = 0;
			devMode.dmFields = Win32Const.DM_POSITION | Win32Const.DM_PELSWIDTH | Win32Const.DM_PELSHEIGHT 
								| Win32Const.DM_DISPLAYORIENTATION | Win32Const.DM_BITSPERPEL
                                    | Win32Const.DM_DISPLAYFREQUENCY | Win32Const.DM_DISPLAYFLAGS;

            User32API.ChangeDisplaySettingsEx(deviceName_, ref devMode, intPtrNull, Win32Const.CDS_UPDATEREGISTRY | Win32Const.CDS_NORESET, intPtrNull);

		}
		
		/// <summary>
		/// osTypeCode starts at -1 and osVersion as ten spaces, and both keep those values if WMI
		/// gives no property. With several instances, the last one wins. An OSType that does not
		/// fit Int16 throws and is rethrown with its message only.
		/// </summary>
		private void GetOSTypeVersion(ref int osTypeCode, ref string osVersion)
		{
			osTypeCode = -1;
			osVersion = new string(' ',10);
			try
			{
				ConnectionOptions co = new ConnectionOptions();
				ManagementScope ms = new ManagementScope("\\\\localhost",co);
				ObjectQuery query = new ObjectQuery("select OSType,Version from Win32_OperatingSystem");
				ManagementObjectSearcher mosr = new ManagementObjectSearcher(ms,query);
				ManagementObjectCollection moc = mosr.Get();
				foreach (ManagementObject mo in moc)
				{
					if (mo["OSType"] != null)
					{
						osTypeCode = Convert.ToInt16(mo["OSType"].ToString());
					}
					if (mo["Version"] != null)
					{
						osVersion = mo["Version"].ToString();
					}
				}
			}
			catch(Exception e)
			{
				throw new Exception(e.Message); 
			}
		}

		/// <summary>
		/// Scores every listed mode against the requested one and copies the lowest-scoring width,
		/// height, frequency and depth into devMode_. Orientation and position are left unchanged.
		/// Ties keep the earlier mode. Returns false, leaving devMode_ untouched, when the device
		/// lists no modes.
		/// </summary>
		public bool FindAValidMode(string deviceName_, ref User32API.DEVMODE devMode_)
		{
			User32API.DEVMODE devMode = new User32API.DEVMODE(); 
			devMode.dmSize = (short)Marshal.SizeOf(devMode);
			DisplayModeInfoDataStruct validModeInfo = new DisplayModeInfoDataStruct();
			int minRate = System.Int32.MaxValue;
			int iModeNum = 0;
            bool validModeFound = false;
			while (User32API.EnumDisplaySettings(deviceName_, iModeNum, ref devMode) > 0)
			{
                // Resolution differences weigh 100 times more than frequency or depth. For a
                // 1024x768, 60 Hz, 32 bpp request, 1024x768 at 75 Hz scores 15, while 1280x1024 at
                // 60 Hz scores 51200.
                int curRate = Math.Abs(devMode.dmPelsWidth - devMode_.dmPelsWidth) * 100 + 
                                Math.Abs(devMode.dmPelsHeight - devMode_.dmPelsHeight) * 100 + 
                                Math.Abs(devMode.dmDisplayFrequency - devMode_.dmDisplayFrequency) + Math.Abs(devMode.dmBitsPerPel - devMode_.dmBitsPerPel);
				if ( curRate < minRate)
				{
                    validModeFound = true;
					validModeInfo.XRes = devMode.dmPelsWidth;
					validModeInfo.YRes = devMode.dmPelsHeight;
					validModeInfo.RefreshRate = devMode.dmDisplayFrequency;
					validModeInfo.ColourDepth = devMode.dmBitsPerPel;
					minRate = curRate;
				}
				iModeNum ++;
				devMode = new User32API.DEVMODE(); 
				devMode.dmSize = (short)Marshal.SizeOf(devMode);
			}

			if(validModeFound)
			{
				devMode_.dmPelsWidth = validModeInfo.XRes;
				devMode_.dmPelsHeight = validModeInfo.YRes;
				devMode_.dmDisplayFrequency = validModeInfo.RefreshRate;
				devMode_.dmBitsPerPel = (short)validModeInfo.ColourDepth;
			}
			return validModeFound;
		}

    }

}
