using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using PRIRETIA.ACE.DEM.Foundation;
using PRIRETIA.ACE.ACE.Graphics.DisplaysManager.Shared;
using PRIRETIA.ACE.DEM.OS;

namespace PRIRETIA.ACE.DEM.Graphics
{
	/// <summary>
	/// Low level class for Overdrive3.
	/// </summary>
	public class Overdrive3Settings_0601:DemBase,IDEMOverdrive3Settings_0601
	{
		/// <summary>
		/// Low Level Overdrive3 Settings class constructor.
		/// </summary>
		/// <param name="demDITemp_">DemDriverDI object.</param>
		/// <param name="demCITemp_">DemDriverCI object.</param>
		/// <param name="adapterInformation_">OSAdapterInfo object.</param>
		public Overdrive3Settings_0601(DemDriverDI demDITemp_, DemDriverCI demCITemp_,OSAdapterInfo adapterInformation_):base(demDITemp_, demCITemp_,adapterInformation_)
		{
		}

		/// <summary>
		/// 0601-NT-method. Retrieves overdrive 3 support for an adapter.
		/// </summary>
		/// <param name="demAdapterIndex_">DEM adapter index. </param>
		/// <param name="overdrive3Support_">Overdrive3 support information output. </param>
		/// <returns>Returns 0 for success and any other value for failure.
		/// <br>One of the following values may be returned by the method.</br>
		/// <list type="bullet">
		/// <item>
		/// <description>"0" : Operation succeeded.</description>
		/// </item>
		/// <item>
		/// <description>"1" : GDI call/paramater error.</description>
		/// </item>
		/// <item>
		/// <description>"7" : Call not supported.</description>
		/// </item>
		/// </list>
		/// </returns>
		public int GetOverDrive3Support(int demAdapterIndex_,ref int overdrive3Support_)
		{
			int returnValue=0;
			// Cleared first so every path that returns early, fails or meets an unlisted version
			// reports 0 as the support value.
			overdrive3Support_=0;
			try
			{
				Gdi32APIDI.ADAPTERPOWERCAPS adapterPowerCaps=new Gdi32APIDI.ADAPTERPOWERCAPS();
				adapterPowerCaps.ulSize=(UInt32)Marshal.SizeOf(adapterPowerCaps);
				//ulSize needs to be initialized.
				returnValue=DemDI.DIGetAdapterPowerCaps(this.AdapterInformation.GetDeviceName(demAdapterIndex_),ref adapterPowerCaps);
				// A non-zero driver result is handed back unchanged and the support value stays 0.
				if(returnValue==0)
				{
					if((adapterPowerCaps.ulFlags & 64)>0)
					{
						// Only version 3 counts as clock-setting support. Any other version that
						// is neither 0xFF nor 0 leaves the value at 0.
						if(3==adapterPowerCaps.ucOverdriveVersion)
						{
							overdrive3Support_=(int)Overdrive3Support.OverDrive3ClockSetting_0601;
						}
						//If the value 0xFF is set then the OverDrive Version is not known.
						else if(adapterPowerCaps.ucOverdriveVersion==0xFF)
						{
							overdrive3Support_=(int)Overdrive3Support.Undefined_0601;
						}
						//If the value 0 is set in the ucOverDriveVersion then this adapter does not support OverDrive. Eg this will happen for Integrate systems.
						else if(adapterPowerCaps.ucOverdriveVersion==0)
						{
							overdrive3Support_=(int)Overdrive3Support.UnSupported_0601;
						}
					}
					else if((adapterPowerCaps.ulFlags & 16)>0)
					{
						Gdi32APIDI.DI_ADAPTERCLOCK_INFO diAdapterClockInfo=new Gdi32APIDI.DI_ADAPTERCLOCK_INFO();
						diAdapterClockInfo.ulSize=(UInt32)Marshal.SizeOf(diAdapterClockInfo);
						returnValue=DemDI.DIGetAdapterODClockInfo(this.AdapterInformation.GetDeviceName(demAdapterIndex_),ref diAdapterClockInfo);
						if(returnValue==0)
						{
							overdrive3Support_=(int)Overdrive3Support.OverDrive3ClockSetting_0601;
						}
						else if(7==returnValue)
						{
							overdrive3Support_=(int)Overdrive3Support.Undefined_0601;
							returnValue=0;
						}
						else if(2==returnValue)
						{
							overdrive3Support_=(int)Overdrive3Support.UnSupported_0601;
							returnValue=0;
						}
					}
				}
			}
			catch(Exception ex)
			{
				throw new Exception(ex.Message);
			}
			return returnValue;
		}

		/// <summary>
		/// 0601-NT-method. Retrieves the Overdrive3 properties.
		/// </summary>
		/// <param name="demAdapterIndex_">Adapter index.</param>
		/// <param name="adapterCoreClock_">Core Clock information. </param>
		/// <param name="adapterMeoryClock_">Memory Clock information. </param>
		/// <param name="overdriveMode_">Overdrive Mode. </param>
		/// <returns>Returns 0 for success and any other value for failure.
		/// <br>One of the following values may be returned by the method.</br>
		/// <list type="bullet">
		/// <item>
		/// <description>"0" : Operation succeeded.</description>
		/// </item>
		/// <item>
		/// <description>"1" : GDI call/paramater error.</description>
		/// </item>
		/// </list>
		/// </returns>
		public int GetOverdrive3AdapterODClock(int demAdapterIndex_, ref Overdrive3ClockInfo adapterCoreClock_, ref Overdrive3ClockInfo adapterMeoryClock_,ref Overdrive3StateStruct overdriveMode_)
		{
			int returnValue=0;
			try
			{
				if(returnValue==0)
				{
					Gdi32APIDI.DI_ADAPTERCLOCK_INFO diAdapterClockInfo=new Gdi32APIDI.DI_ADAPTERCLOCK_INFO();
					// The driver reads ulSize to know the layout it is filling, so it must be set
					// before the call.
					diAdapterClockInfo.ulSize=(UInt32)Marshal.SizeOf(diAdapterClockInfo);
					returnValue=DemDI.DIGetAdapterODClockInfo(this.AdapterInformation.GetDeviceName(demAdapterIndex_),ref diAdapterClockInfo);
					// On failure the three output structures are left exactly as the caller passed
					// them.
					if(0==returnValue)
					{
						adapterMeoryClock_.DefaultClock=diAdapterClockInfo.sMemoryClk.ulDefaultClk;
						adapterMeoryClock_.CurrentClock=diAdapterClockInfo.sMemoryClk.ulCurrentClk;
						adapterMeoryClock_.MaxClock=diAdapterClockInfo.sMemoryClk.ulMaxSetClk;
						adapterMeoryClock_.MinClock=diAdapterClockInfo.sMemoryClk.ulMinSetClk;
						adapterMeoryClock_.Step=diAdapterClockInfo.sMemoryClk.ulStepClk;
						adapterMeoryClock_.RequestedClock=diAdapterClockInfo.sMemoryClk.ulRequestedClk;

						adapterCoreClock_.DefaultClock=diAdapterClockInfo.sCoreClk.ulDefaultClk;
						adapterCoreClock_.CurrentClock=diAdapterClockInfo.sCoreClk.ulCurrentClk;
						adapterCoreClock_.MaxClock=diAdapterClockInfo.sCoreClk.ulMaxSetClk;
						adapterCoreClock_.MinClock=diAdapterClockInfo.sCoreClk.ulMinSetClk;
						adapterCoreClock_.Step=diAdapterClockInfo.sCoreClk.ulStepClk;
						adapterCoreClock_.RequestedClock=diAdapterClockInfo.sCoreClk.ulRequestedClk;

						// Bits of ulFlag: 32 is 3D-only, 4 is VPU recovery, 8 is thermal
						// protection, 64 is 3D-only fixed, and either 1 or 2 allows clock changes.
						// For example, ulFlag 33 (32|1) sets For3DOnly_ and
						// CanChangeMemAndCoreClock and clears the rest.
						overdriveMode_.For3DOnly_=((diAdapterClockInfo.ulFlag & 32)>0)?true:false;
						overdriveMode_.VPURecovery=((diAdapterClockInfo.ulFlag & 4)>0)?true:false;
						overdriveMode_.TheremalProtection=((diAdapterClockInfo.ulFlag & 8)>0)?true:false;
						overdriveMode_.CanChangeMemAndCoreClock=((diAdapterClockInfo.ulFlag & 1)>0 || (diAdapterClockInfo.ulFlag & 2)>0)?true:false;
						overdriveMode_.For3DOnlyFixed=((diAdapterClockInfo.ulFlag & 64)>0)?true:false;
					}
				}
			}
			catch(Exception ex)
			{
				throw new Exception(ex.Message);
			}
			return returnValue;
		}

		/// <summary>
		/// 0601-NT-method. Sets the Overdrive3 properties.
		/// </summary>
		/// <param name="demAdapterIndex_">Adapter index.</param>
		/// <param name="for3DOnly_">Overdrive flag.</param>
		/// <param name="isTestingOverdrive_">Test overdrive.</param>
		/// <param name="requestedMemoryClock_">Requested Setting for Memory Clock.</param>
		/// <param name="requestedCoreClock_">Requested Setting for Core Clock.</param>
		/// <returns>Returns 0 for success and any other value for failure.
		/// <br>One of the following values may be returned by the method.</br>
		/// <list type="bullet">
		/// <item>
		/// <description>"0" : Succeeded.</description>
		/// </item>
		/// <item>
		/// <description>"1" : GD call error.</description>
		/// </item>
		/// <item>
		/// <description>"5" : Unable to set overdrive due to overdrive v4.</description>
		/// </item>
		/// <item>
		/// <description>"4" : GFX not available due to ongoing ULPS.</description>
		/// </item>
		/// <item>
		/// <description>"8" : Driver interface error.</description>
		/// </item>
		/// </list>
		/// </returns>
		public int SetOverdrive3AdapterODClock(int demAdapterIndex_, Boolean for3DOnly_, Boolean isTestingOverdrive_, int requestedMemoryClock_, int requestedCoreClock_)
		{
			int returnValue=0;
			try
			{
				if(returnValue==0)
				{
					Gdi32APIDI.DI_ADAPTERCLOCK_CONFIG diAdapterClockConfig=new Gdi32APIDI.DI_ADAPTERCLOCK_CONFIG();
					diAdapterClockConfig.ulSize=(UInt32)Marshal.SizeOf(diAdapterClockConfig);
					
					// The int to uint cast does not check its range, so a negative request wraps;
					// -1 reaches the driver as 4294967295.
					diAdapterClockConfig.ulMemClk=(uint)requestedMemoryClock_;
					diAdapterClockConfig.ulCoreClk=(uint)requestedCoreClock_;
					
					// A new struct starts with ulFlag 0, so assigning 32 loses nothing. The value
					// 32 is the same bit that the get method reads back as For3DOnly_.
					if (true == for3DOnly_)
						diAdapterClockConfig.ulFlag = 32;

					// OR-ed so that testing combines with 3D-only: both true gives 48 (32|16),
					// testing alone gives 16.
					if (true == isTestingOverdrive_)
						diAdapterClockConfig.ulFlag = diAdapterClockConfig.ulFlag | 16;

					returnValue=DemDI.DISetAdapterODClockConfig(this.AdapterInformation.GetDeviceName(demAdapterIndex_),ref diAdapterClockConfig);
				}		
			}
			catch(Exception ex)
			{
				throw new Exception(ex.Message);
			}
			return returnValue;
		}

		/// <summary>
		/// 0601 method for Thunk. Gets Remote Temperature  base and offset from previous result.
		/// </summary>
		/// <param name="temperature_">Base temperature.</param>
		/// <param name="temperatureOffset_">Offset temperature from previous result.</param>
		/// <returns>Returns 0 for success.
		/// <br>One of the following values may be returned by the method.</br>
		/// <list type="bullet">
		/// <item>
		/// <description>"0" : Operation succeeded.</description>
		/// </item>
		/// <item>
		/// <description>"1" : GDI call/paramater error.</description>
		/// </item>
		/// <item>
		/// <description>"7" : Call not supported.</description>
		/// </item>
		/// </list>
		/// </returns>
		public int GetRemoteTemperatureAndOffsetForOD(ref int temperature_, ref int temperatureOffset_)
		{
			int returnValue=0;
			uint base_=0;
			uint offset=0;
			DemShare demShare = new DemShare();
			int osType=0, binaryType=0;
			// The method takes no adapter index, so both paths use adapter 0's device name.
			string devName = this.AdapterInformation.GetDeviceName(0);
			demShare.GetOsAndBinaryType(ref osType, ref binaryType);
			// For a 32-bit build on OS type 1, the readings come from a helper process and the
			// registry instead of direct driver calls.
			if(osType == 1 &&
				binaryType == (int)BinaryType.Bits32)
			{
				try
				{
					// If the helper is absent, both outputs keep the caller's values and the
					// method still returns 0.
					if(demShare.CheckIfFileExistInCurrentDir ("thunk64.exe"))
					{
						Process processex = new Process();
						processex.EnableRaisingEvents=false;
						processex.StartInfo.FileName="thunk64.exe";
						processex.StartInfo.Arguments="t "+devName;
						processex.Start();
						// WaitForExit(1000) returns after at most one second whether or not the
						// helper has exited, so the registry reads below can run before it
						// finishes.
						processex.WaitForExit(1000);
						processex.Close();
						// The registry values are read only after the helper has been started with
						// "t" and the device name.
						DemCI.CIGetRegistryDWordValue(devName, 1,"","ACETempTemperatureBase",ref temperature_);
						DemCI.CIGetRegistryDWordValue(devName, 1,"","ACETempTemperatureOffset",ref temperatureOffset_);
					}
				}
				catch(Exception ex)
				{
					throw new Exception(ex.Message);
				}
			}
			else
			{
				try
				{
					//Get the remote temerature base and offset.
					returnValue = DemDI.DIGetRemoteTemperature(ref base_);
					if(returnValue==0)
					{
						returnValue = DemDI.DIGetTemperatureOffset(ref offset);
					}
					if(returnValue==0)
					{
						temperature_ = (int)base_;
						temperatureOffset_ = (int)offset;
					}
				}
				catch(Exception ex)
				{
					throw new Exception(ex.Message);
				}
			}

			// The helper path returns 0; the driver path returns the first failing call's code.
			return returnValue;
		}
	}//class
}//namespace
