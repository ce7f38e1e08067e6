using System;
using System.Runtime.InteropServices;
using PRIRETIA.ACE.DEM.Foundation;
using PRIRETIA.ACE.DEM.Foundation.ErrorHandle;

//Overdrive 3.0 structs

namespace PRIRETIA.ACE.DEM.Graphics
{
    /// <summary>
    /// The flags that come back with the Overdrive 3 clocks and say which changes are permitted.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct Overdrive3StateStruct
    {
        public bool For3DOnly_;
        public bool VPURecovery;
        public bool TheremalProtection;
        /// <summary>
        /// When false, the requested clock arguments of SetOverdrive3AdapterODClock should not be
        /// expected to take effect.
        /// </summary>
        public bool CanChangeMemAndCoreClock;
        public bool For3DOnlyFixed;
    };

    /// <summary>
    /// RequestedClock is expected to lie in MinClock..MaxClock, moving in Step increments; all
    /// values are unsigned.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct Overdrive3ClockInfo
    {
        public uint DefaultClock;
        public uint CurrentClock;
        public uint MaxClock;
        public uint MinClock;
        public uint Step;
        public uint RequestedClock;
    };

    /// <summary>
    /// NOT_SUPPORT is zero, so under [Flags] it cannot be tested with HasFlag-style bit checks.
    /// </summary>
    [Flags]
    public enum OVERDRIVESUPPORT
    {
        NOT_SUPPORT = 0,
        SUPPORT = 1,
        NOT_SURE = 2
    }


    /// <summary>
    /// GetOverDrive3Support returns its answer as an int holding an OVERDRIVESUPPORT value, not as
    /// a bool.
    /// </summary>
    public interface IDEMOverdrive3Settings_0601 : IDEMI
    {
        //Function : Get Overdrive support for OverDrive 3.0
        //Input:
        //      demAdapterIndex_: The adapter index of the applicable display adapter
        //Output:
        //      overdrive3Support: Overdrive is supported or not  
        //
        //      retCode: any failure codes.
        int GetOverDrive3Support(int demAdapterIndex_, ref int overdrive3Support);

        //Function : Get clock settings for OverDrive 3.0
        //Input:
        //      demAdapterIndex_: The adapter index of the applicable display adapter
        //Output:
        //      adapterCoreClock_, adapterMeoryClock_: the core and memory clock info
        //      overdriveMode_: the overdrive state
        //      retCode: any failure codes.
        int GetOverdrive3AdapterODClock(int demAdapterIndex_, ref Overdrive3ClockInfo adapterCoreClock_, ref Overdrive3ClockInfo adapterMeoryClock_, ref Overdrive3StateStruct overdriveMode_);

        /// <summary>
        /// The requested clocks are passed as int while the clock info fields are uint, so a value
        /// must be cast and must not be negative.
        /// </summary>
        int SetOverdrive3AdapterODClock(int demAdapterIndex_, bool For3DOnly_, bool isTestingOverdrive_, int requestedMemoryClock_, int requestedCoreClock_);

        //Function : Get remote temperature and offset reading for OverDrive 3.0
        //Input:
        //      temperature reference pointer
        //      temperatureOffset
        //Output:
        //      retCode: any failure codes.
        int GetRemoteTemperatureAndOffsetForOD(ref int temperature_, ref int temperatureOffset_);
    };
}
