using System;
using System.Runtime.InteropServices;
using PRIRETIA.ACE.DEM.Foundation;
using PRIRETIA.ACE.DEM.Foundation.ErrorHandle;

//Overdrive structs

namespace PRIRETIA.ACE.DEM.Graphics
{
	/// <summary>
	/// Same shape as Overdrive3ClockInfo, except that it has Increment and Mode where that type has
	/// Step and RequestedClock.
	/// </summary>
	[StructLayout(LayoutKind.Sequential), Serializable]
    public struct OverdriveClockInfo
    {
        public uint DefaultClock;
        public uint CurrentClock;
        public uint MaxClock;
        public uint MinClock;
        public uint Increment;
        public uint Mode;
    };

    /// <summary>
    /// The temperature window of one power state; the Next fields name the states to move to when a
    /// limit is crossed.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), Serializable]
        public struct OverdrivePowerStateOverdrive
    {
        /// <summary>
        /// Upper and lower limits are ushort while the other fields are uint; changing a type
        /// shifts the sequential layout.
        /// </summary>
        public ushort UpperTempLimit;
        public ushort LowerTempLimit;
        public uint NextUpperTempState;
        public uint NextLowerTempState;
        public uint Reserved1;
        public uint Reserved2;
    };

    /// <summary>
    /// The fields stay in this order because the power-capability array embeds this layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), Serializable]
        public struct OverdrivePowerState
    {
        public uint Flags;
        public uint MemoryClock;
        public uint CoreClock;
        public uint RefreshRate;
        public OverdrivePowerStateOverdrive OverdriveInfo;
    };

    /// <summary>
    /// A fixed-size struct; both arrays are marshalled by value with constant lengths.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), Serializable]
        public struct OverdriveAdapterPowerCapsStruct
    {
        public uint APIVersion;                      //  Version returned by ADL, indicates Overdrive Structure Defs used to get PowerCaps
        /// <summary>
        /// Only the first NumberOfPowerStates entries of PowerState carry data; the array always
        /// has the constant length.
        /// </summary>
        public uint NumberOfPowerStates;			//         !<   Number of Power States
        /// <summary>
        /// When this struct is built in managed code, the array must be allocated with exactly
        /// SizeConst elements before marshalling.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)Constants.OVERDRIVE_NUMBER_OF_POWER_STATES_EX)]
        public OverdrivePowerState[] PowerState;
        /// <summary>
        /// Test the bits separately: a value of 3 means both features are supported.
        /// </summary>
        public uint Flags;                           // 0x1 - AutoThermalProtectionSupported, 0x2 - PerformanceStateSupported
        public uint OverdriveThermalController;      //
        public uint OverdriveInterruptBitmap;        // different interrupt status bits
        /// <summary>
        /// As with PowerState, Reserved must have exactly SizeConst elements when marshalled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)Constants.ADL_OVERDRIVE8_NUMBER_OF_RESERVED)]
        public uint[] Reserved;                      // [ADL_OVERDRIVE8_NUMBER_OF_RESERVED] for futrure expansion of the structure
    };

    /// <summary>
    /// Clock values returned here use OverdriveClockInfo, not the Overdrive 3 type.
    /// </summary>
    public interface IDEMOverdriveSettings_0601 : IDEMI
	{
		//Function : get overdrive enabled/disabled status
		//Input:
		//		demAdapterIndex_: The adapter index of the applicable display adapter
		//Output:
		//		overdriverEnabled_: TRUE for enabling, FALSE for disabling.
		//
		//		retCode: any failure codes.
		int GetOverdrive(int demAdapterIndex_, ref bool overdriverEnabled_);

		//Function : set overdrive enabled/disabled status
		//Input:
		//		demAdapterIndex_: The adapter index of the applicable display adapter
		//		overdriverEnabled_: TRUE for enabling, FALSE for disabling
		//Output:
		//		retCode: any failure codes.
        int SetOverdrive(int demAdapterIndex_, bool overdriverEnabled_);

		//Function : Get latest support for Overdrive
		//Input:
		//		demAdapterIndex_: The adapter index of the applicable display adapter
		//Output:
		//		overdriveSupport: Overdrive is supported or not.	
		//
		//		retCode: any failure codes.
		int GetOverDriveSupport(int demAdapterIndex_, ref bool overdriveSupport_);

		//Function : get the current power state of the current adpter.
		//Input:
		//		demAdapterIndex_: The adapter index of the applicable display adapter
		//Output:
		//		requestedPowerState: requested power state.
		//		currentPowerState: current power state
		//
		//		retCode: any failure codes.
		int GetOverdrivePowerState(int demAdapterIndex_, ref uint requestedPowerState_, ref uint currentPowerState_);

		//Function : Get power state capabilities of overdrive
		//Input:
		//		demAdapterIndex_: The adapter index of the applicable display adapter
		//Output:
		//		overdriverAdapterPowerCaps_: the power state capabilities
		//
		//		retCode: any failure codes.
		int GetOverdrivePowerCaps(int demAdapterIndex_, ref OverdriveAdapterPowerCapsStruct overdriverAdapterPowerCaps_);

		//Function : Get remote temperature and offset reading
		//Input:
		//		temperature reference pointer
		//		temperatureOffset
		//Output:
		//		retCode: any failure codes.
		int GetRemoteTemperatureAndOffset(ref int temperature_, ref int temperatureOffset_);

		//Function : Get overdrive clock settings	
		//Input:
		//		demAdapterIndex_: The adapter index of the applicable display adapter	
		//		adapterCoreClock_ : A reference to an OverdriveClockInfo structure
		//		adapterMeoryClock_ : A reference to an OverdriveClockInfo structure
		//		
		//Output:
		//		retCode: any failure codes.
		int GetOverdriveAdapterClock(int demAdapterIndex_, ref OverdriveClockInfo adapterCoreClock_, ref OverdriveClockInfo adapterMeoryClock_);
	}
}
